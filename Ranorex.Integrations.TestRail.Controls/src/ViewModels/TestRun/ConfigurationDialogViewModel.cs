/*
 * Drives the dialog that sets up a test run reported to TestRail. The constructor pairs every
 * synched test suite of the open solution's synchronized projects into ProjSuiteTuple entries and
 * selects one. Selecting an entry switches to the new-run option, which generates a run title; the
 * existing-run option fetches the suite's runs through the refresh command instead. Project,
 * suite, run id or name and credentials are combined into TestRunParameters. These are shown
 * masked and copied to the clipboard unmasked. The close command becomes executable only once the
 * chosen option has its run id or name.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels.TestRun
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Common.Extensions;
    using Contracts.Credential;
    using Contracts.Integrations;
    using Contracts.Integrations.Studio;
    using Libs.IO;
    using Libs.LightInject;
    using static Libs.Services;
    using Mvvm;
    using Mvvm.Commands;
    using Resources;
    using Core.Resources;
    using Core.RestApi.Model;
    using Core.Synchronization;
    using Core.Synchronization.Metadata;
    using Utils;

    internal sealed class ConfigurationDialogViewModel : ViewModel, IConfigurationDialogViewModel
    {
        /// <summary>
        /// Credentials passed to the constructor. Only Username and Password are read, both when
        /// TestRunParameters is built.
        /// </summary>
        private readonly Credentials                      credential;
        /// <summary>
        /// Commands are kept in their concrete types so that property setters can call
        /// RaiseCanExecuteChanged and Execute on them.
        /// </summary>
        private readonly AsyncDelegateCommand             refreshExistingTestRunsCommand;
        private readonly DelegateCommand                  copyToClipboardCommand;
        private readonly DelegateCommand                  closeDialogCommand;
        private          ProjSuiteTuple                   selectedStartableProject;
        /// <summary>
        /// Null until the constructor's selection sets it. The value 0 means report to an existing
        /// run, and 1 means create a new run.
        /// </summary>
        private          int?                             selectedTestRunOptionIndex;
        private          string                           selectedTestRunItem;
        private          IDictionary<TestRailRunId, string> testRuns;
        private          string                           testRunName;

        /// <summary>
        /// Throws InvalidOperationException when no solution is open or when no suite qualifies.
        /// Otherwise the instance ends with a selected entry, option 1 and a generated run title.
        /// </summary>
        public ConfigurationDialogViewModel(ISynchronizationService synchronizationLogic, Credentials credential)
        {
            this.credential = credential;
            // Services are resolved from the locator, and the stored sync data is loaded once
            // here. The refresh command below reuses this same snapshot every time it runs.
            var studioService = Locator.GetInstance<IIntegrationStudioService>();
            var accessor      = Locator.GetInstance<IDataStore<SyncData>>();
            var syncData      = accessor.Load();

            var rxSolutionOpt = studioService.GetCurrentlyOpenRxSolution();
            if (!rxSolutionOpt.HasValue) throw new InvalidOperationException(ExceptionLocalization.NoOpenSolutionFound);

            var rxSolution = rxSolutionOpt.Value;

            // Keeps only projects whose StudioIdentifier appears among the sync data's projects,
            // sorted by name. For example, projects B and A that are both in the sync data come
            // out as A, B.
            var projects = rxSolution.RxProjects
                                     .Where(project =>
                                                syncData.Projects.Any(sdp =>
                                                                          sdp.Ranorex.StudioIdentifier
                                                                          == project.StudioIdentifier))
                                     .OrderBy(p => p.Name);

            var startableProject = new List<ProjSuiteTuple>();

            // One tuple per synched suite. A project with three synched suites yields three
            // entries, and a project with none yields no entry.
            foreach (var project in projects)
            foreach (var ts in project.TestSuites.Where(ts => synchronizationLogic.IsSynched(ts)))
                startableProject.Add(new ProjSuiteTuple(project, ts));

            this.StartableProjects = startableProject;

            // An empty list would leave nothing to select, so the error reports the sync data's
            // project count, the solution's project count and the solution path.
            if (!this.StartableProjects.Any())
            {
                throw new InvalidOperationException(string.Format(ExceptionLocalization.FailedToGetSyncData3A,
                                                                  syncData.Projects.Count(),
                                                                  rxSolution.RxProjects.Count(),
                                                                  rxSolution.FilePath));
            }

            // Looks up the TestRail suite id of the selected suite in the sync data and loads that
            // suite's runs into TestRuns. The enabled flag is cleared during the call and set
            // again in finally, whatever the outcome.
            this.refreshExistingTestRunsCommand = new AsyncDelegateCommand(async () =>
                                                                           {
                                                                               this.IsRefreshingExistingTestRunsEnabled
                                                                                   = false;
                                                                               try
                                                                               {
                                                                                   // SingleOrDefault with null-conditional access gives
                                                                                   // null when the suite is not in the sync data. A
                                                                                   // suite listed twice makes SingleOrDefault throw,
                                                                                   // and the catch block turns that into the error
                                                                                   // message.
                                                                                   var testSuiteId = syncData
                                                                                                    .TestSuites.SingleOrDefault(ts =>
                                                                                                                    ts
                                                                                                                        .Ranorex
                                                                                                                        .StudioIdentifier
                                                                                                                    == this
                                                                                                                        .selectedStartableProject
                                                                                                                        .Suite
                                                                                                                        .StudioIdentifier)
                                                                                                    ?.TestRail
                                                                                                    ?.Id;

                                                                                   // Runs are requested for the sync data's TestRail
                                                                                   // project, and testSuiteId may be null at this
                                                                                   // point.
                                                                                   this.TestRuns = await synchronizationLogic
                                                                                                      .GetTestRunsAsync(
                                                                                                           syncData
                                                                                                              .TestRailProject,
                                                                                                           testSuiteId);

                                                                                   // Any earlier message is cleared first. An empty
                                                                                   // result then replaces it with the no-runs message.
                                                                                   this.ErrorMessage = string.Empty;

                                                                                   if (!this.testRuns.Any())
                                                                                       this.ErrorMessage
                                                                                           = TestRunResources
                                                                                              .NoExistingTestRunsErrorMessage;
                                                                               }
                                                                               catch (Exception ex)
                                                                               {
                                                                                   // Any failure of the lookup or the request is shown
                                                                                   // as its message instead of leaving the command as
                                                                                   // an exception.
                                                                                   this.ErrorMessage = ex.Message;
                                                                               }
                                                                               finally
                                                                               {
                                                                                   // ErrorMessage and
                                                                                   // IsRefreshingExistingTestRunsEnabled have private
                                                                                   // auto setters that raise nothing, so both changes
                                                                                   // are announced here. The clearing of the flag at
                                                                                   // the start of the command is not announced
                                                                                   // separately.
                                                                                   this.IsRefreshingExistingTestRunsEnabled
                                                                                       = true;
                                                                                   this.OnPropertyChanged(
                                                                                        nameof(this
                                                                                                  .IsRefreshingExistingTestRunsEnabled));
                                                                                   this.OnPropertyChanged(
                                                                                        nameof(this.ErrorMessage));
                                                                               }
                                                                           });

            // Copies the unmasked argument string, while CommandLineArgs shows the masked one.
            this.copyToClipboardCommand = new DelegateCommand(() =>
                                                              {
                                                                  ClipboardUtil.TryClipboardSetText(this
                                                                                                       .UnmaskedCommandLineArgs());
                                                              });

            // The can-execute check is false when no option is set. It is true only for option 1
            // with a non-empty TestRunName, or for option 0 with a non-empty SelectedTestRunItem.
            // The setters of those three properties call RaiseCanExecuteChanged so the check runs
            // again.
            this.closeDialogCommand = new DelegateCommand(() => { this.RequestClose(this, EventArgs.Empty); },
                                                          () =>
                                                          {
                                                              if (this.SelectedTestRunOptionIndex is null) return false;

                                                              // Create a new run           
                                                              if (this.SelectedTestRunOptionIndex.Value == 1 &&
                                                                  !string.IsNullOrEmpty(this.TestRunName)) return true;

                                                              // Use existing test run
                                                              return this.SelectedTestRunOptionIndex.Value == 0 &&
                                                                     !string.IsNullOrEmpty(this.SelectedTestRunItem);
                                                          });

            // Assigned last because its setter runs through SelectedTestRunOptionIndex, which uses
            // closeDialogCommand and may use refreshExistingTestRunsCommand, so both commands must
            // exist first. The first tuple of the startup project is chosen; otherwise the first
            // entry of the name-sorted list.
            this.SelectedStartableProject = this.StartableProjects.FirstOrDefault(p => p.Project.IsStartup)
                                          ?? this.StartableProjects.FirstOrDefault();
        }

        /// <summary>
        /// Built once in the constructor. It is never empty after construction, because an empty
        /// list throws there.
        /// </summary>
        public IEnumerable<ProjSuiteTuple> StartableProjects { get; }

        /// <summary>
        /// Selecting an entry always resets the option to 1, a new run, which regenerates
        /// TestRunName from the newly selected suite.
        /// </summary>
        public ProjSuiteTuple SelectedStartableProject
        {
            get => this.selectedStartableProject;
            set
            {
                this.SetProperty(ref this.selectedStartableProject, value, nameof(this.SelectedStartableProject));
                this.SelectedTestRunOptionIndex = 1;
            }
        }

        public string Username => this.credential.Username;

        /// <summary>
        /// Only option 0 yields a value: the selected existing-run item. With option 1 or no option
        /// set, the result is null.
        /// </summary>
        public string TestRunId
        {
            get
            {
                var index = this.SelectedTestRunOptionIndex;
                return index.HasValue && index.Value == 0 ? this.SelectedTestRunItem : null;
            }
        }

        public IAsyncCommand RefreshExistingTestRunsCommand => this.refreshExistingTestRunsCommand;

        public ICommand CopyToClipboardCommand => this.copyToClipboardCommand;

        public ICommand CloseDialogCommand => this.closeDialogCommand;

        /// <summary>
        /// Built afresh on every read from the current selections, so CommandLineArgs and the
        /// clipboard text follow the latest state. The suite file is the suite name plus .rxtst;
        /// for example, suite Smoke gives Smoke.rxtst. SelectedStartableProject is dereferenced
        /// here, so reading this requires a selected entry.
        /// </summary>
        public TestRunParameters TestRunParams => new TestRunParameters(
                                                                        this.SelectedExecutableFilePath,
                                                                        this.Username,
                                                                        this.credential.Password,
                                                                        this.SelectedStartableProject.Suite.Name
                                                                      + ".rxtst",
                                                                        this.TestRunId.ToOpt(),
                                                                        this.TestRunName.ToOpt(),
                                                                        true,
                                                                        true);

        public string TestRunName
        {
            get => this.testRunName;
            set
            {
                // Titles longer than TestRunTitleGenerator.MaxRunTitleLength are cut to that
                // length. A value five characters over the limit keeps only its first
                // MaxRunTitleLength characters, and null passes through unchanged.
                if (value != null && value.Length > TestRunTitleGenerator.MaxRunTitleLength) value = value.Substring(0, TestRunTitleGenerator.MaxRunTitleLength);

                this.SetProperty(ref this.testRunName, value, nameof(this.TestRunName));
                // CommandLineArgs is computed, so its change is raised by hand whenever one of its
                // inputs changes.
                this.OnPropertyChanged(nameof(this.CommandLineArgs));
                this.closeDialogCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The masked form of the parameters, used for display. The clipboard receives the unmasked
        /// form through UnmaskedCommandLineArgs.
        /// </summary>
        public string CommandLineArgs => this.TestRunParams.MaskedValue;

        public int? SelectedTestRunOptionIndex
        {
            get => this.selectedTestRunOptionIndex;
            set
            {
                this.SetProperty(ref this.selectedTestRunOptionIndex, value, nameof(this.SelectedTestRunOptionIndex));
                // Option 1 gets a title generated from the suite name and its selected run
                // configuration name. Any other value, including 0 and null, clears the title.
                // Assigning through the TestRunName setter also applies the length limit and
                // refreshes CommandLineArgs and the close check.
                this.TestRunName = this.IsReportToNewRunSelected
                                       ? TestRunTitleGenerator.GenerateStandardizedRunTitle(this.SelectedStartableProject
                                                                                              .Suite?.Name,
                                                                                            this.SelectedStartableProject
                                                                                              .Suite
                                                                                              ?.SelectedRunConfigName)
                                       : null;
                this.OnPropertyChanged(nameof(this.TestRunName));

                // Switching options clears any error left from an earlier refresh. The setter is
                // private and raises nothing, so the change is announced here.
                this.ErrorMessage = string.Empty;
                this.OnPropertyChanged(nameof(this.ErrorMessage));

                // Choosing option 0 fetches the existing runs of the selected suite through the
                // refresh command.
                if (this.IsReportToExistingRunSelected)
                    this.refreshExistingTestRunsCommand.Execute(null);

                this.closeDialogCommand.RaiseCanExecuteChanged();
            }
        }

        public IDictionary<TestRailRunId, string> TestRuns
        {
            get => this.testRuns;
            set
            {
                // A new run list also raises SelectedTestRunItem, so a bound selector reads its
                // selection again against the new entries.
                this.SetProperty(ref this.testRuns, value, nameof(this.TestRuns));
                this.OnPropertyChanged(nameof(this.SelectedTestRunItem));
            }
        }

        /// <summary>
        /// Holds the chosen existing run as a string. With option 0 selected, this is what
        /// TestRunId returns.
        /// </summary>
        public string SelectedTestRunItem
        {
            get => this.selectedTestRunItem;
            set
            {
                this.SetProperty(ref this.selectedTestRunItem, value, nameof(this.SelectedTestRunItem));
                this.OnPropertyChanged(nameof(this.CommandLineArgs));
                this.closeDialogCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Starts false. Only the refresh command changes it, and only its finally block announces
        /// the change.
        /// </summary>
        public bool IsRefreshingExistingTestRunsEnabled { get; private set; }

        /// <summary>
        /// Null until an option is chosen or a refresh runs. Changes are announced by the code that
        /// assigns it, not by the setter.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Reads Value from the selected project's OutputAssemblyFullPath. This is the first
        /// argument passed to TestRunParameters.
        /// </summary>
        internal string SelectedExecutableFilePath => this.SelectedStartableProject.Project.OutputAssemblyFullPath.Value;

        private string UnmaskedCommandLineArgs()
        {
            return this.TestRunParams.UnmaskedValue;
        }


        /// <summary>
        /// Raised when CloseDialogCommand executes.
        /// </summary>
        public event EventHandler RequestClose;

        /// <summary>
        /// Lifted comparison: a null index is not equal to 0, so having no option set does not
        /// count as the existing-run option.
        /// </summary>
        private bool IsReportToExistingRunSelected => this.selectedTestRunOptionIndex == 0;

        /// <summary>
        /// A null index counts as 0 here, which is not 1, so having no option set does not count as
        /// the new-run option.
        /// </summary>
        private bool IsReportToNewRunSelected => this.selectedTestRunOptionIndex.GetValueOrDefault() == 1;
    }

    /// <summary>
    /// Pairs a project with one of its synched test suites. There is one instance per entry of
    /// StartableProjects.
    /// </summary>
    internal class ProjSuiteTuple
    {
        public ProjSuiteTuple(Contracts.Integrations.Studio.Types.RxProject project,
                              Contracts.Integrations.Studio.Types.RxTestSuite suite)
        {
            this.Project = project;
            this.Suite   = suite;
        }

        public Contracts.Integrations.Studio.Types.RxProject Project { get; }

        public Contracts.Integrations.Studio.Types.RxTestSuite Suite { get; }
    }
}
