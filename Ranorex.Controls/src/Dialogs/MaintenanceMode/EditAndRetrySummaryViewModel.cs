namespace Ranorex.Controls.Dialogs.MaintenanceMode {
    using System.Windows.Input;
    using Ranorex.Core;

    /// <summary>
    /// Part of MainViewModel but for clarity, its own file.
    /// </summary>
    internal sealed class EditAndRetrySummaryViewModel : SummaryViewModel, IEditAndRetrySummaryViewModel {
        /// <summary>
        /// For design purpose only.
        /// </summary>
        public EditAndRetrySummaryViewModel()
            : base(MaintModeResources.HelpResolvableErrorText) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditAndRetrySummaryViewModel"/> class.
        /// </summary>
        /// <param name="editAndRetry">Command to edit and retry.</param>
        /// <param name="elementPath">The resolved element path.</param>
        public EditAndRetrySummaryViewModel(ICommand editAndRetry, RxPath elementPath)
            : base(MaintModeResources.HelpResolvableErrorText) {
            // The command is passed in, so the owning view model decides the result it sets.
            EditAndRetry = editAndRetry;
            // Resolved to a string once, here. The view binds OneWay to this snapshot, so later
            // changes to the RxPath are not shown.
            ElementPath = elementPath.ToResolvedString();
        }

        /// <summary>
        /// Gets the element path.
        /// </summary>
        public string ElementPath { get; }

        /// <summary>
        /// Gets the edit and retry command.
        /// </summary>
        public ICommand EditAndRetry { get; }
    }
}
