// Stand-in for the client's sign-in service: the rights of the signed-in user, one list of right keys
// that the client sets from its settings. Nothing else grants a right.
using System.Collections.Generic;
using Torvoza.Eip;

namespace Torvoza.Eip
{
    public static class AccessRightManager
    {
        public static readonly HashSet<string> RightKeys = new HashSet<string>();

        public static bool IsHaveRight(string rightKey)
        {
            return RightKeys.Contains(rightKey);
        }
    }
}

namespace Dorvitec.Generic
{
    public static class RightAddList
    {
        public static bool IsHaveModuleRightStatic(string moduleKey)
        {
            return AccessRightManager.IsHaveRight(moduleKey);
        }
    }
}
