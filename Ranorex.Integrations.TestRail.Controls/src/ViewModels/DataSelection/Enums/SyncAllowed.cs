namespace Ranorex.Integrations.TestRail.Controls.ViewModels.DataSelection.Enums
{
    /// <summary>
    /// Whether a solution may be synchronized with a TestRail project of the given suite mode.
    /// </summary>
    internal enum SyncAllowed
    {
        Yes,
        YesSingleSuiteWarning,
        NoSingleSuiteError
    }
}
