namespace Ranorex.Controls.Dialogs.MaintenanceMode {
    using System.Windows.Input;

    /// <summary>
    /// Part of MainViewModel but for clarity, its own file.
    /// </summary>
    internal class OpenSpySummaryViewModel : SummaryViewModel, IOpenSpySummaryViewModel {
        /// <summary>
        /// For design purpose only.
        /// </summary>
        internal OpenSpySummaryViewModel()
            : base(MaintModeResources.HelpUnknownErrorText) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenSpySummaryViewModel"/> class.
        /// </summary>
        internal OpenSpySummaryViewModel(ICommand openSpyCommand)
            : base(MaintModeResources.HelpUnknownErrorText) {
            // No path is kept here. This view model serves errors whose path is null or empty.
            OpenSpy = openSpyCommand;
        }

        /// <summary>
        /// Gets the Openin spy commad.
        /// </summary>
        public ICommand OpenSpy { get; }
    }
}
