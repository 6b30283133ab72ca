namespace Ranorex.Controls.Dialogs.MaintenanceMode {
    using System.Windows.Input;
    using Ranorex.Core;
    using Ranorex.Core.Controls.MaintenanceMode;
    using Ranorex.Controls.Infrastructure.Extensions;
    using Ranorex.Libs;
    using Ranorex.Mvvm;
    using Ranorex.Mvvm.Commands;
    using Ranorex.Common.Validation;

    /// <summary>
    /// View Model for the main window of MM.
    /// </summary>
    internal sealed class MainViewModel : ViewModel, IMainViewModel {
        /// <summary>
        /// Stays Unknown until one of the commands below sets it.
        /// </summary>
        private MaintenanceModeResult dialogResult;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainViewModel"/> class.
        /// Used for validation exceptions.
        /// </summary>
        /// <param name="ex">Exception containing validation error information.</param>
        /// <param name="attributeValidation">Information about the property that was validated.</param>
        public MainViewModel(RanorexException ex, IAttributeValidation attributeValidation)
            : this(ex) {
            // no retry when validation in MM
            RetryCommand = new DelegateCommand(() => { }, () => false);

            // SummaryViewModel is assigned only here on the validation path. The chained
            // constructor leaves it unset.
            SummaryViewModel = new ValidationSummaryViewModel(
                inspectInSpyCommand: new DelegateCommand(
                    () => {
                        DialogResult = MaintenanceModeResult.InspectInSpy;
                    }),
                applyAndRetryCommand: new DelegateCommand(
                    () => {
                        // The cast holds because this lambda runs only after the assignment above
                        // has completed, and that assignment is always a
                        // ValidationSummaryViewModel.
                        var newValue = ((ValidationSummaryViewModel)SummaryViewModel).SelectedMatchValue;

                        // A RegEx match stores a Regex object, not the pattern text. The
                        // SelectedMatchValue setter turns away patterns that do not compile for
                        // this type.
                        if (attributeValidation.Match.Type == MatchType.RegEx) {
                            attributeValidation.Match.Value = new System.Text.RegularExpressions.Regex(newValue);
                        }
                        else {
                            attributeValidation.Match.Value = newValue;
                        }

                        // Set last so the match is already updated when the result changes.
                        DialogResult = MaintenanceModeResult.EditAndRetry;
                    }),
                   attributeValidation: attributeValidation);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MainViewModel"/> class.
        /// </summary>This constructor is used for all exceptions except validation exceptions.
        /// <param name="ex">Exception containing error information.</param>
        /// <param name="canRetry">is retry possible.</param>
        /// <param name="path">Resolved full path to the element.</param>
        public MainViewModel(RanorexException ex, bool canRetry, RxPath path)
            : this(ex) {
            // Setup retry command
            RetryCommand = new DelegateCommand(() => {
                                                   // Runs only when canRetry is true. Otherwise
                                                   // CanExecute keeps the command disabled.
                                                   DialogResult = MaintenanceModeResult.Retry;
                                               }, () => canRetry);

            //Add correct summaryViewModel
            if (canRetry && path != null) {
                // canRetry wins over the path checks below, so a retryable error with a known
                // path always gets edit and retry.
                SummaryViewModel = new EditAndRetrySummaryViewModel(new DelegateCommand(() => DialogResult = MaintenanceModeResult.EditAndRetry), path);
            }
            else if (path == null || path == RxPath.Parse(string.Empty)) {
                SummaryViewModel = new OpenSpySummaryViewModel(new DelegateCommand(() => { DialogResult = MaintenanceModeResult.OpenSpy; }));
            }
            else {
                // A known path with no retry lets the tester inspect that element.
                SummaryViewModel = new InspectInSpySummaryViewModel(new DelegateCommand(() => DialogResult = MaintenanceModeResult.InspectInSpy), path);
            }
        }

        /// <summary>
        /// Constructor with specialized parameters for Maintenance Mode.
        /// </summary>
        /// <param name="ex">Exception containing error information.</param>
        private MainViewModel(RanorexException ex) {
            // Checked first because ex.GetType() below needs a non-null exception.
            ex.CheckNotNull(nameof(ex));
            dialogResult = MaintenanceModeResult.Unknown;
            AbortTestRun = new DelegateCommand(() => { DialogResult = MaintenanceModeResult.Abort; });
            IgnoreErrorAndContinue = new DelegateCommand(() => { DialogResult = MaintenanceModeResult.Ignore; });
            OpenReport = new DelegateCommand(() => { DialogResult = MaintenanceModeResult.Report; });
            // Retry is disabled by default. The public constructors replace this command.
            RetryCommand = new DelegateCommand(() => { }, () => false);

            // Matches on the simple type name only. Any "ValidationException", whatever its
            // namespace, gets the validation text. A subclass such as "MyValidationException"
            // falls back to the general text.
            ExceptionTypeDescription = GetExceptionTypeDescription(ex.GetType().Name);
            // Message lines are joined with "\r\n".
            ExceptionFullMessage = ExceptionHelper.GetExceptionFullMessage(ex, "\r\n");
        }

        /// <summary>
        /// Gets the IgnoreErrorAndContinue Command.
        /// </summary>
        public ICommand IgnoreErrorAndContinue { get; }

        /// <summary>
        /// Gets the AbortTestRun Command.
        /// </summary>
        public ICommand AbortTestRun { get; }

        /// <summary>
        /// Gets the OpenReport Command.
        /// </summary>
        public ICommand OpenReport { get; }

        /// <summary>
        /// Gets the Retry Command. For validation exceptions this command is not displayed.
        /// </summary>
        public ICommand RetryCommand { get; }

        /// <summary>
        /// Gets the IconSource.
        /// </summary>
        public System.Windows.Media.ImageSource IconSource { get; } = Images.MaintenanceMode_IconElementNotFound48.ToBitmapSource();

        /// <summary>
        /// Gets or sets the DialogResult.
        /// </summary>
        public MaintenanceModeResult DialogResult {
            get => dialogResult;
            set => SetProperty(ref dialogResult, value);
        }

        /// <summary>
        /// Gets the summaryViewModel.
        /// </summary>
        public ISummaryViewModel SummaryViewModel { get; }

        /// <summary>
        /// Gets the ExceptionTypeDescription.
        /// </summary>
        public string ExceptionTypeDescription { get; }

        /// <summary>
        /// Gets the ExceptionFullMessage.
        /// </summary>
        public string ExceptionFullMessage { get; }

        /// <summary>
        /// Gets human friendly description of the type of the exception.
        /// </summary>
        /// <param name="exceptionTypeName">The type name of the exception.</param>
        /// <returns>String with description of exception type.</returns>
        private static string GetExceptionTypeDescription(string exceptionTypeName) {
            // Any name not listed here, including the empty string, maps to the generic
            // description.
            return exceptionTypeName switch {
                "ElementNotFoundException" => MaintModeResources.ElementNotFoundExceptionTypeDescription,
                "ValidationException" => MaintModeResources.ValidationExceptionTypeDescription,
                _ => MaintModeResources.GeneralExceptionTypeDescription,
            };
        }
    }
}
