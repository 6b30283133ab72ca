/*
 * Wraps one remote agent for the panel, exposing its data, title, state text, metadata summary,
 * tags and a user-interaction flag. The constructor subscribes to the agent's DataChanged and
 * NewLogEntries events. A data change re-raises Data, which the notification chain extends to
 * Title and StateText, and rebuilds metadata and tags. Log batches are scanned for two known
 * messages that set the interaction flag and text. Disposing this view model disposes the wrapped
 * agent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Infrastructure;
using Ranorex.Dex.Localization;
using Humanizer;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels {
	class AgentViewModel : ViewModel, IAgentViewModel, IDisposable {
		public string Title { get { return agent.Data.DisplayName.Value; } }

		public String DetailedInformation
		{
			get { return detailedInformation; }
			set { SetProperty(ref detailedInformation, value); }
		}

		public String Tags {
			get { return tags; }
			set { SetProperty(ref tags, value); }
		}

		public ITestExecutionViewModel TestExecution { get; private set; }
		public IResultsViewModel TestResults { get; private set; }

		public AgentData Data {
			get { return agent.Data; }
		}

		public IRemoteAgentApiErrorState ApiState {
			get { return agent.ErrorState; }
		}

		public bool UserInteractionNeeded {
			get { return userInteractionNeeded; }
			set { SetProperty(ref userInteractionNeeded, value); }
		}
		public string UserInteractionText {
			get { return userInteractionText; }
			set { SetProperty(ref userInteractionText, value); }
		}

		/// <summary>
		/// When TestExecution reports executing, this relies on at least one agent job being in
		/// Executing state, since First throws if none matches. Otherwise the agent state is mapped
		/// through Humanize.
		/// </summary>
		public string StateText {
			get {
				if (TestExecution.IsExecuting) {
					var jobName = agent.Jobs.First(j => j.State == JobState.Executing).DisplayName;
					return "Executing " + jobName;
				} else {
					return Humanize(agent.Data.State);
				}
			}
		}

		

		internal AgentViewModel(IRemoteAgent agent, ITestExecutionViewModel testExecutionVm, IResultsViewModel resultsVm) {
			this.agent = agent.CheckNotNull(nameof(agent));

			DetailedInformation = GetMetadata();
			// The out argument writes the field directly and bypasses SetProperty, so no Tags
			// notification is raised here. A missing key leaves tags null.
			this.agent.Data.Metadata.TryGetValue(MetadataKeys.TagsKey, out tags);
			this.TestExecution = testExecutionVm;
			this.TestResults = resultsVm;

			// Order matters. Data is raised first so Title and StateText refresh, then the
			// interaction flag may be cleared, then the metadata and tags are rebuilt. Tags needs
			// an explicit notification because TryGetValue wrote the field directly.
			this.agent.DataChanged += (_, __) => {
				OnPropertyChanged(nameof(Data));
				ResetUserInteraction();
				DetailedInformation = GetMetadata();
				this.agent.Data.Metadata.TryGetValue(MetadataKeys.TagsKey, out tags);
				OnPropertyChanged(nameof(Tags));
			};

			this.agent.NewLogEntries += (_, args) => { ProcessActivityLog(args.NewEntries); };
		}

		public void Dispose() {
			agent.Dispose();
		}

		/// <summary>
		/// Title and StateText are computed from agent data, so any Data notification must also
		/// refresh them.
		/// </summary>
		protected override void RegisterPropertyNotifications(IDefineChainSource notify) {
			notify.WhenChanges(nameof(Data))
			      .ThenAlsoNotify(nameof(Title))
			      .ThenAlsoNotify(nameof(StateText));
			base.RegisterPropertyNotifications(notify);
		}

		void ProcessActivityLog(IEnumerable<IRemoteLogEntry> entries) {
			ProcessMessages(entries.Select(e => e.Message));
		}

		/// <summary>
		/// The trial-license message wins over the no-session message when both appear in a batch.
		/// Any other non-empty batch clears the text and flag, and an empty batch leaves them
		/// unchanged. For example, ["x", "User interaction: No active session"] sets the no-session
		/// text. Exceptions are logged rather than rethrown because this runs inside an event
		/// handler.
		/// </summary>
		void ProcessMessages(IEnumerable<string> messages) {
			try {
				if (messages.Any(m => m == "User interaction: Trial License Popup.")) {
					UserInteractionText =
						$"User interaction needed on '{Data.DisplayName}' due to trial license.";
					UserInteractionNeeded = true;
				} else if (messages.Any(m => m == "User interaction: No active session")) {
					UserInteractionText =
						$"User interaction needed on '{Data.DisplayName}' because there is no windows session active.";
					UserInteractionNeeded = true;
				} else if (messages.Any()) {
					UserInteractionText = string.Empty;
					UserInteractionNeeded = false;
				}
			} catch (Exception ex) {
				RanorexLog.BackgroundTasks.Failed(ex, nameof(ProcessActivityLog));
			}
		}

		/// <summary>
		/// Only the flag is cleared, and only when no test is executing; the interaction text is
		/// kept.
		/// </summary>
		private void ResetUserInteraction() {
			if (!TestExecution.IsExecuting) {
				UserInteractionNeeded = false;
			}
		}

		/// <summary>
		/// The metadata is copied into a new dictionary and DisplayName is added with Add. If the
		/// metadata already holds a "DisplayName" key, Add throws, and the catch logs the error and
		/// returns an empty string.
		/// </summary>
		private string GetMetadata() {
			try {
				return new Dictionary<string, string>(agent.Data.Metadata) {
					{ "DisplayName", Data.DisplayName.Value }
				}.ToReadableString(kv => kv.Key, " : ");
			}
			catch (Exception ex) {
				RanorexLog.BackgroundTasks.Failed(ex, nameof(GetMetadata));
				return string.Empty;
			}
			
		}

		/// <summary>
		/// Five known states map to localized strings; any other value falls back to Humanizer's
		/// enum text.
		/// </summary>
		static string Humanize(AgentState aS) {
			switch (aS) {
				case AgentState.CancelPending:
					return AgentViews.AgentStateTextCancelPending;
				case AgentState.Unknown:
					return AgentViews.AgentStateTextUnknown;
				case AgentState.Offline:
					return AgentViews.AgentStateTextOffline;
				case AgentState.Idle:
					return AgentViews.AgentStateTextIdle;
				case AgentState.ExecutingTestSuite:
					return AgentViews.AgentStateTextExecutingTestSuite;
				default:
					return aS.Humanize();
			}
		}

		String detailedInformation = string.Empty;
	    private string tags;
	    private readonly IRemoteAgent agent;
	    private bool userInteractionNeeded;
		private string userInteractionText;
	}
}
