namespace Ranorex.Controls.Dialogs.MaintenanceMode {
    using Ranorex.Core.Controls.MaintenanceMode;

    /// <summary>
    /// The main view of the maintenance-mode dialog.
    /// </summary>
    internal interface IMainViewModel {
        MaintenanceModeResult DialogResult { get; set; }

        ISummaryViewModel SummaryViewModel { get; }
    }
}
