namespace Ranorex.Controls
{
    /// <summary>
    /// What the module selection dialog lets the user pick.
    /// </summary>
    public enum ModuleBrowserSelectionMode
    {
        SelectModules,
        SelectFolder
    }
}
