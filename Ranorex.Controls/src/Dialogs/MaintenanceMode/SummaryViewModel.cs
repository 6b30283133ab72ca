namespace Ranorex.Controls.Dialogs.MaintenanceMode {
    using Ranorex.Mvvm;

    /// <summary>
    /// Part of MainViewModel but for clarity, its own file.
    /// </summary>
    internal abstract class SummaryViewModel : ViewModel, ISummaryViewModel {
        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryViewModel" /> class.
        /// </summary>
        protected SummaryViewModel(string helpErrorText) {
            // Fixed at construction. Each subclass passes its own text from MaintModeResources.
            Help = helpErrorText;
        }

        /// <summary>
        /// Gets the help text.
        /// </summary>
        /// <inheritdoc />
        public string Help { get; }
    }
}
