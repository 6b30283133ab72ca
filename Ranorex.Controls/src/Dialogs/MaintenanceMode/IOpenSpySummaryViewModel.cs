namespace Ranorex.Controls.Dialogs.MaintenanceMode {
    using System.Windows.Input;

    /// <summary>
    /// Summary with the open-Spy command.
    /// </summary>
    internal interface IOpenSpySummaryViewModel : ISummaryViewModel {
        ICommand OpenSpy { get; }
    }
}
