/*
 * Drives test execution on one remote agent. It tracks the selected project and configuration to
 * enable queueing, builds the IDE solution, uploads and issues a job, and offers stop and
 * pause/resume commands. State arrives from agent events (DataChanged, NewLogEntries, NewStatus)
 * and from the global ProjectAndConfigurationSelectedEvent. Each change updates properties and
 * re-evaluates command availability through UpdateCommands. The lastExecutionFailed field links
 * the execution path to UpdateUiState so an error message survives the later UI refresh.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Common.Prism;
using Ranorex.Dex.Client.Common.Mvvm;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Client.Panel.Logic.Internal.Events;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Infrastructure;
using Ranorex.Dex.Localization;
using IJobFactoryViewModel = Ranorex.Dex.Client.Domain.Environment.IJobFactoryViewModel;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels {
	sealed class TestExecutionViewModel : ViewModel, ITestExecutionViewModel {
		
		public IAsyncCommand CommandStopTestSuite {
			get { return commandStopTestSuite; }
		}

		public IAsyncCommand CommandPauseResumeTestSuite {
			get { return commandPauseResumeTestSuite; }
		}

		public IAsyncCommand CommandQueueTestSuite {
			get { return commandQueueTestSuite; }
		}

		public String PrepareMessage {
			get { return prepareMessage; }
			private set { SetProperty(ref prepareMessage, value); }
		}

		public Percentage PrepareProgress {
			get { return prepareProgress; }
			private set { SetProperty(ref prepareProgress, value); }
		}
		
		public PauseStatus PauseStatus {
			get {
				return pauseStatus;
			}
			set {
				SetProperty(ref pauseStatus, value);
			}
		}
		
		public bool ShowProgress {
			get { return showProgress; }
			set { SetProperty(ref showProgress, value); }
		}

		public String DisplayMessage {
			get { return displayMessage; }
			private set { SetProperty(ref displayMessage, value); }
		}

		public bool IsExecuting {
			get { return isExecuting; }
			set { SetProperty(ref isExecuting, value); }
		}

		public int QueuedCount {
			get { return queuedCount; }
			set { SetProperty(ref queuedCount, value); }
		}

		public bool CanPlayTest {
			get { return canPlayTest; }
			set { SetProperty(ref canPlayTest, value); }
		}

		public String RunHelpText {
			get { return runHelpText; }
			private set { SetProperty(ref runHelpText, value); }
		}

		/// <summary>
		/// Stays None until a project with a configuration to run is selected.
		/// </summary>
		Opt<TestProjectInfo> currentProject = Opt<TestProjectInfo>.None;

		internal TestExecutionViewModel(IJobFactoryViewModel jobFactoryVm, IRemoteAgent agent, IIDEService ideService) {
			this.agent = agent.CheckNotNull(nameof(agent));
			this.ideService = ideService.CheckNotNull(nameof(ideService));
			this.jobFactoryVm = jobFactoryVm.CheckNotNull(nameof(jobFactoryVm));

			// Stop and pause/resume are enabled only while the agent state is ExecutingTestSuite;
			// Data?. makes them disabled when agent data is null.
			commandStopTestSuite = new AsyncDelegateCommand(async () => {
				await StopTestSuiteAsync().ConfigureAwait(false);
			}, () => this.agent.Data?.State == AgentState.ExecutingTestSuite);
			commandPauseResumeTestSuite = new AsyncDelegateCommand(async () => {
				await PauseTestSuiteAsync().ConfigureAwait(false);
			}, () => this.agent.Data?.State == AgentState.ExecutingTestSuite);
			// Build and execution run on the thread pool via Task.Run, and the command's
			// availability follows CanPlayTest.
			commandQueueTestSuite = new AsyncDelegateCommand(() => Task.Run(BuildAndExecuteTestSuite), () => CanPlayTest);

			// A change in PrepareProgress re-evaluates all three commands.
			PropertyChanged += ProgressChangedHandler;

			this.agent.DataChanged += AgentDataChanged;
			this.agent.NewLogEntries += NewLogData;
			this.agent.NewStatus += NewStatus;

			GlobalEventAggregator.Instance.GetEvent<ProjectAndConfigurationSelectedEvent>()
				.Subscribe(SelectedConfigurationChanged);
			// The latest published selection is applied at once so a choice made before
			// construction is reflected.
			SelectedConfigurationChanged(ProjectAndConfigurationSelectedEvent.Latest);
		}

		/// <summary>
		/// A missing project or a null ConfigToRun disables play and shows the no-run help.
		/// Otherwise the help text is formatted with the project name, the configuration and the
		/// agent name.
		/// </summary>
		void SelectedConfigurationChanged(Opt<TestProjectInfo> selectedProject) {
			var projectInfo = Opt<TestProjectInfo>.None;

			if (!selectedProject.HasValue || selectedProject.Value.ConfigToRun == null) {
				CanPlayTest = false;
				RunHelpText = Ranorex.Dex.Localization.Panel.RunHelpTextNoRun;
			} else {
				projectInfo = selectedProject;
				CanPlayTest = true;
				RunHelpText = string.Format(Ranorex.Dex.Localization.Panel.RunHelpText3A, projectInfo.Value.Name, projectInfo.Value.ConfigToRun,
					agent.Data.Name);
			}

			currentProject = projectInfo;
			UpdateUiState();
		}

		/// <summary>
		/// CanPlayTest is recomputed from currentProject, which re-enables play after
		/// BuildAndExecuteTestSuite disabled it.
		/// </summary>
		void UpdateUiState() {
			var project = currentProject;
			if (!project.HasValue || project.Value.ConfigToRun == null)
				CanPlayTest = false;
			else
				CanPlayTest = true;

			// keep error message
			if ((jobFactoryVm.LastResult == null) && !lastExecutionFailed && agent.Data.State != AgentState.ExecutingTestSuite)
				DisplayMessage = string.Empty;
			UpdateCommands();
		}

		/// <summary>
		/// Any QueuedCount change also notifies CanPlayTest.
		/// </summary>
		protected override void RegisterPropertyNotifications(IDefineChainSource notify) {
			notify.WhenChanges(nameof(QueuedCount))
				.ThenAlsoNotify(nameof(CanPlayTest));
			base.RegisterPropertyNotifications(notify);
		}

		void AgentDataChanged(object sender, EventArgs e) {
			if (agent.Data.State == AgentState.Idle) {
				DisplayMessage = string.Empty;
			}

			// This counts jobs whose state orders at or before Executing, so it depends on the
			// JobState enum order. One job is subtracted for the running job and the result is
			// clamped at zero. For example, 3 such jobs give QueuedCount 2, and 0 jobs give 0.
			var queueLen = agent.Jobs.Count(j => j.State <= JobState.Executing);
			IsExecuting = agent.Data.State == AgentState.ExecutingTestSuite;
			QueuedCount = Math.Max(0, queueLen - 1);
			UpdateCommands();
		}

		void NewLogData(object sender, ActivityLogEventArgs e) {
			// Assumes each event carries at least one entry, since Last throws on an empty
			// sequence; the newest message is shown.
			DisplayMessage = e.NewEntries.Last().Message;
		}

		void NewStatus(object sender, StatusEventArgs e) {
			PauseStatus = e.PauseStatus;
		}

		void UpdateCommands() {
			commandQueueTestSuite.RaiseCanExecuteChanged();
			commandStopTestSuite.RaiseCanExecuteChanged();
			commandPauseResumeTestSuite.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Play is disabled first so the command cannot be queued twice while building. The finally
		/// block calls UpdateUiState, which re-enables play if the selection is still valid.
		/// </summary>
		async Task BuildAndExecuteTestSuite() {
			CanPlayTest = false;
			DisplayMessage = "Building...";
			try {
				if (await ideService.BuildSolution()) {
					await ExecuteTestSuiteAsync();
					// Cleared only after the job is issued, and only when ExecuteTestSuiteAsync
					// reported no error, so upload errors set there stay visible.
					if (!lastExecutionFailed)
						DisplayMessage = null;
				} else {
					DisplayMessage = "Build failed.";
				}
			} finally {
				UpdateUiState();
			}
		}

		/// <summary>
		/// lastExecutionFailed is reset at the start. An empty upload result marks failure and
		/// shows the factory's LastResult, and an exception marks failure and shows its message.
		/// The finally block reports zero progress with an empty message and hides the progress
		/// display.
		/// </summary>
		async Task ExecuteTestSuiteAsync() {
			Progress = CreateNewProgressHandler();
			ShowProgress = true;
			try {
				lastExecutionFailed = false;
				var jobData = await jobFactoryVm.UploadAndCreateJobAsync(agent, currentProject, Progress);
				if (jobData.HasValue) {
					await agent.IssueJobAsync(jobData.Value);
				} else {
					lastExecutionFailed = true;
					DisplayMessage = jobFactoryVm.LastResult;
				}
			} catch (Exception e) {
				lastExecutionFailed = true;
				DisplayMessage = e.Message;
			} finally {
				Progress.Report(JobProgress.From(string.Empty, 0));
				ShowProgress = false;
			}
		}

		public Ranorex.Dex.Common.Types.Progress<JobProgress> Progress { get; set; }

		/// <summary>
		/// The first callback mirrors progress into PrepareProgress and PrepareMessage. The second
		/// flags failure and formats the error text.
		/// </summary>
		Ranorex.Dex.Common.Types.Progress<JobProgress> CreateNewProgressHandler() {
			return new Ranorex.Dex.Common.Types.Progress<JobProgress>(
				p => {
					PrepareProgress = p.MsgProgress.Progress;
					PrepareMessage = p.MsgProgress.Message;
				},
				(msg, e) => {
					lastExecutionFailed = true;
					SetErrorMessage(msg, e);
				});
		}

		/// <summary>
		/// Each inner exception of an AggregateException goes on its own line; any other exception
		/// contributes just its own message. For example, "Upload failed" with inner messages a and
		/// b gives "Upload failed a", then "b" on the next line.
		/// </summary>
		void SetErrorMessage(string msg, Exception e) {
			var innerMessage = new StringBuilder();
			if (e is AggregateException) {
				(e as AggregateException).InnerExceptions.ToList().ForEach(ie => { innerMessage.AppendLine(ie.Message); });
			} else {
				innerMessage.AppendLine(e.Message);
			}

			DisplayMessage =
				$"{msg} {innerMessage.ToString()}";
		}

		/// <summary>
		/// Only the first executing job is cancelled, and nothing happens when no job is executing.
		/// </summary>
		async Task StopTestSuiteAsync() {
			var job = agent.Jobs.FirstOrDefault(j => j.State == JobState.Executing);
			if (job != null) {
				await agent.CancelJobAsync(job);
			}
		}
		/// <summary>
		/// Pause or resume is chosen from the last PauseStatus received through NewStatus events.
		/// </summary>
		async Task PauseTestSuiteAsync() {
			var job = agent.Jobs.FirstOrDefault(j => j.State == JobState.Executing);
			if (job != null) {
				if (PauseStatus == PauseStatus.NotPaused) {
					await agent.PauseJobAsync(job);
				} else {
					await agent.ResumeJobAsync(job);
				}
			}
		}

		void ProgressChangedHandler(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName == nameof(PrepareProgress)) {
				UpdateCommands();
			}
		}

		readonly IIDEService ideService;
		readonly IRemoteAgent agent;
		readonly IJobFactoryViewModel jobFactoryVm;
		
		bool lastExecutionFailed = false;
	
		readonly AsyncDelegateCommand commandStopTestSuite;
		readonly AsyncDelegateCommand commandPauseResumeTestSuite;
		readonly AsyncDelegateCommand commandQueueTestSuite;

		String prepareMessage;
		Percentage prepareProgress;
		bool showProgress;
		String displayMessage;
		bool isExecuting;
		int queuedCount;
		bool canPlayTest;
		String runHelpText;
		PauseStatus pauseStatus;
	}
}
