namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    /// <summary>
    /// State of an import or export page: idle, running, finished.
    /// </summary>
    internal enum TestRailOperationStatus
    {
        Ready,
        Operating,
        Done
    }
}
