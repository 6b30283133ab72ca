namespace Ranorex.Controls.Dialogs.MaintenanceMode {
    using System.Windows.Input;

    /// <summary>
    /// Summary of an element not found: its path and the edit-and-retry command.
    /// </summary>
    internal interface IEditAndRetrySummaryViewModel : ISummaryViewModel {
        string ElementPath { get; }

        ICommand EditAndRetry { get; }
    }
}
