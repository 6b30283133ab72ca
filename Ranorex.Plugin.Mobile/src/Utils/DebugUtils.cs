/*
 * Holds UI-tree debugging helpers for GenericUiElement; as shown, PrintUiTree does nothing and
 * GetUiTreeString returns an empty string for any element.
 */
using NLog;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;

namespace Ranorex.Plugin.Mobile.Utils
{
    internal static class DebugUtils
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public static void PrintUiTree(GenericUiElement uiElement)
        {
        }

        public static string GetUiTreeString(GenericUiElement uiElement)
        {
            return string.Empty;
        }

        private static void GetUiTreeString(GenericUiElement uiElement, int indent, ref string currentString)
        {
        }
    }
}
