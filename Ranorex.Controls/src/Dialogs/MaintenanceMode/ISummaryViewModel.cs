namespace Ranorex.Controls.Dialogs.MaintenanceMode {
    /// <summary>
    /// The summary part of the maintenance-mode dialog.
    /// </summary>
    internal interface ISummaryViewModel {
        string Help { get; }
    }
}
