// The start: a short stand-in for the client program. It loads Torvoza.Plugin.dll as the client does,
// lists in its menu the reports whose right the signed-in user holds, and opens the chosen one.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PluginManager;
using Torvoza.Eip;
using Torvoza.Plugin.Agent;

namespace Torvoza.Example
{
    public static class Program
    {
        /// <summary>
        /// Each plug-in class whose right the user holds, registered under the module it replaces or,
        /// when that is empty, under its module ID: its caption and the report type it opens.
        /// </summary>
        public static Dictionary<string, KeyValuePair<string, Type>> LoadModules(string pluginFile)
        {
            var modules = new Dictionary<string, KeyValuePair<string, Type>>();
            foreach (var type in Assembly.LoadFrom(pluginFile).GetTypes().Where(t => typeof(IPluginEx).IsAssignableFrom(t)))
            {
                var plugin = (IPluginEx)Activator.CreateInstance(type);
                if (!plugin.IsHaveRight()) continue;
                var mapping = (IPluginEx2)plugin;
                var module = mapping.ReplaceModule();
                if (module == "") module = ((IPluginExModuleID)plugin).GetModuleID();
                modules.Add(module, new KeyValuePair<string, Type>(plugin.GetText(), mapping.MappingType()));
            }
            return modules;
        }

        [STAThread]
        public static void Main()
        {
            var settings = ConfigurationManager.AppSettings;
            AccessRightManager.RightKeys.UnionWith(settings["Rights"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Trim()));
            ApplicationServer.DataFile = settings["DataFile"];

            var modules = LoadModules(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Torvoza.Plugin.dll"));
            var reports = new ToolStripMenuItem("报表");
            foreach (var module in modules.Values)
            {
                var registered = module;
                reports.DropDownItems.Add(registered.Key, null, (sender, e) =>
                {
                    var report = (Form)Activator.CreateInstance(registered.Value);
                    report.Text = registered.Key;
                    report.Show();
                });
            }
            var main = new Form { Text = "Torvoza", Width = 640, Height = 400, MainMenuStrip = new MenuStrip() };
            main.MainMenuStrip.Items.Add(reports);
            main.Controls.Add(main.MainMenuStrip);
            Application.Run(main);
        }
    }
}
