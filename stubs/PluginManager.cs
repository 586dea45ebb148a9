// Stand-in for the client's PluginManager library: the interfaces that the client asks of each plug-in class.
using System;

namespace PluginManager
{
    public interface IPluginEx
    {
        string GetText();
        bool IsHaveRight();
    }

    public interface IPluginEx2
    {
        string ReplaceModule();
        Type MappingType();
    }

    public interface IPluginExModuleID
    {
        string GetModuleID();
    }
}
