namespace Ranorex.Controls.Dialogs.MaintenanceMode {
    using System.Collections.ObjectModel;
    using System.Text.RegularExpressions;
    using System.Windows.Input;
    using Ranorex.Core.Controls.MaintenanceMode;
    using Ranorex.Controls.Infrastructure.Extensions;
    using Ranorex.Libs;

    /// <summary>
    /// Part of MainViewModel but for clarity, its own file.
    /// </summary>
    internal sealed class ValidationSummaryViewModel : SummaryViewModel, IValidationSummaryViewModel {
        /// <summary>
        /// Null until the constructor assigns the first selection.
        /// </summary>
        private string _selectedMatchValue;
        private ObservableCollection<string> _matchValueSource;

        /// <summary>
        /// Gets the InformationIcon.
        /// </summary>
        public System.Windows.Media.ImageSource InformationIcon { get; } = Images.Info16.ToBitmapSource();

        /// <summary>
        /// For design purpose.
        /// </summary>
        internal ValidationSummaryViewModel()
            : base(MaintModeResources.HelpResolvableValidationErrorText) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationSummaryViewModel" /> class.
        /// </summary>
        internal ValidationSummaryViewModel(ICommand inspectInSpyCommand, ICommand applyAndRetryCommand, IAttributeValidation attributeValidation)
            : base(MaintModeResources.HelpResolvableValidationErrorText) {
            // The element's current value of the matched attribute, which is the value that failed
            // validation.
            var sysAttributeValue = attributeValidation.Element.GetAttributeValueText(attributeValidation.Match.Name);
            // For a RegEx match Value is a Regex, and ToString gives its pattern, for example
            // "^OK.*$".
            var originalMatchValue = attributeValidation.Match.Value.ToString();
            // Kept so the view can compare it with the current selection.
            OriginalMatchValue = originalMatchValue;

            // The original value is always the first entry.
            MatchValueSource = new ObservableCollection<string> { originalMatchValue };

            // Every type except these three offers the element's actual value as a second choice. If both
            // are equal, the list holds the same text twice.
            if (attributeValidation.Match.Type is not (MatchType.CommandResult or MatchType.FileExists or MatchType.RegEx)) {
                MatchValueSource.Add(sysAttributeValue);
            }

            // Goes through the setter. ValidationType is still null at this point, so the regex
            // check is skipped for this initial value.
            SelectedMatchValue = MatchValueSource[0];

            InspectInSpyCommand = inspectInSpyCommand;
            ApplyAndRetryCommand = applyAndRetryCommand;
            MatchName = attributeValidation.Match.Name;
            // Without a repository item, the element's own text is shown instead.
            ElementOrItemInfoName = attributeValidation.RepoItemInfo?.Name ?? attributeValidation.Element.ToString();
            // Null when there is no repository item.
            ItemInfoFullName = attributeValidation.RepoItemInfo?.FullName;
            // Assigned after the initial selection. Moving it above that line would run the regex
            // check on the original value.
            ValidationType = attributeValidation.Match.Type.ToString();
            Path = attributeValidation.Path.ToResolvedString();
        }

        /// <summary>
        /// Gets the ValidationType.
        /// </summary>
        public string ValidationType { get; }

        /// <summary>
        /// Gets the Path.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Gets the name of the repository item or the element.
        /// </summary>
        public string ElementOrItemInfoName { get; }

        /// <summary>
        /// Gets the full name of the repository item.
        /// </summary>
        public string ItemInfoFullName { get; }

        /// <summary>
        /// Gets the MatchName.
        /// </summary>
        public string MatchName { get; }

        /// <summary>
        /// Gets the OriginalMatchValue.
        /// </summary>
        public string OriginalMatchValue { get; }

        /// <summary>
        /// Gets or sets the selected match value.
        /// </summary>
        public string SelectedMatchValue {
            get => _selectedMatchValue;
            set {
                // A rejected value leaves the previous selection in place and raises no change
                // notification.
                if (CheckMatchValue(value) == false) {
                    return;
                }

                _selectedMatchValue = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only RegEx validations are checked. Every other type accepts any value, null included.
        /// </summary>
        private bool CheckMatchValue(string value) {
            // Compares against the enum name text held in ValidationType.
            if (ValidationType == MatchType.RegEx.ToString()) {
                try {
                    //Using the constructor instead of Regex.IsMatch(), because this way we get a better error message
                    _ = new Regex(value);
                }
                catch {
                    // Any failure to build the Regex lands here, for example "(" or null. The
                    // warning box blocks until it is closed.
                    System.Windows.Forms.MessageBox.Show(
                        string.Format(MaintModeResources.InvalidRegexExpression1A, value),
                        MaintModeResources.InvalidRegexTitle,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Warning);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the MatchValueSource.
        /// </summary>
        public ObservableCollection<string> MatchValueSource {
            get => _matchValueSource;
            set {
                // Replaces the whole collection and notifies once. It does not merge with the old
                // entries.
                _matchValueSource = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the InspectInSpy command.
        /// </summary>
        public ICommand InspectInSpyCommand { get; }

        /// <summary>
        /// Gets the ApplyAndRetry command.
        /// </summary>
        public ICommand ApplyAndRetryCommand { get; }
    }
}
