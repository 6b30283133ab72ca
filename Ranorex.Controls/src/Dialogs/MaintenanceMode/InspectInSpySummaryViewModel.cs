namespace Ranorex.Controls.Dialogs.MaintenanceMode {
    using System.Windows.Input;
    using Ranorex.Core;

    /// <summary>
    /// Part of MainViewModel but for clarity, its own file.
    /// </summary>
    internal class InspectInSpySummaryViewModel : SummaryViewModel, IInspectInSpySummaryViewModel {
        /// <summary>
        /// For design purpose only.
        /// </summary>
        internal InspectInSpySummaryViewModel()
            : base(MaintModeResources.HelpUnknownErrorText) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InspectInSpySummaryViewModel"/> class.
        /// </summary>
        internal InspectInSpySummaryViewModel(ICommand inspectInSpy, RxPath path)
            : base(MaintModeResources.HelpUnknownErrorText) {
            // Converted to its resolved form once. The read-only text box shows this fixed string.
            ElementPath = path.ToResolvedString();
            // The command comes from the owning view model, which sets the dialog result.
            InspectInSpy = inspectInSpy;
        }

        /// <summary>
        /// Gets the element path.
        /// </summary>
        public string ElementPath { get; }

        /// <summary>
        /// Gets the inspect in spy commad.
        /// </summary>
        public ICommand InspectInSpy { get; }
    }
}
