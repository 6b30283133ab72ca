namespace Ranorex.Controls.Dialogs.MaintenanceMode {
    using System.Windows.Input;

    /// <summary>
    /// Summary with the element's path and the inspect-in-Spy command.
    /// </summary>
    internal interface IInspectInSpySummaryViewModel : ISummaryViewModel {
        string ElementPath { get; }

        ICommand InspectInSpy { get; }
    }
}
