namespace Ranorex.Core.Data
{
    /// <summary>
    /// Display helpers for data binding items.
    /// </summary>
    internal static class DataUtil
    {
        /// <summary>
        /// The display name of a module variable: "Name (Module)" when <paramref name="showModuleName"/> is set,
        /// otherwise only the variable name.
        /// </summary>
        public static string GetModuleVarName(ModuleVarItem item, bool showModuleName)
        {
            if (item == null)
                return string.Empty;
            return showModuleName ? item.ToString() : (string)item.Name ?? string.Empty;
        }
    }
}
