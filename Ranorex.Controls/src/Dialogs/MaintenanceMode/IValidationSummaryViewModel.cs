namespace Ranorex.Controls.Dialogs.MaintenanceMode {
    using System.Windows.Input;

    /// <summary>
    /// Summary of a failed attribute validation: the match value to pick and the commands.
    /// </summary>
    internal interface IValidationSummaryViewModel : ISummaryViewModel {
        string SelectedMatchValue { get; set; }

        ICommand InspectInSpyCommand { get; }

        ICommand ApplyAndRetryCommand { get; }
    }
}
