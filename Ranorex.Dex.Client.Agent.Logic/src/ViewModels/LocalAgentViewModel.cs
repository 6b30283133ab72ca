/*
 * Presents one local IAgent to the UI and edits its tags in the shared config. The constructor
 * hooks the agent's callbacks so that agent or job changes notify the private Agent property.
 * RegisterPropertyNotifications then fans that out to the status, names, progress flag and
 * queued-job list. Progress updates are copied into two properties. Job cancellations run on a
 * background task and then refresh QueuedJobs. The class also replaces the application's exit
 * command with one that warns while work is pending.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using NLog;

using Ranorex.Common;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components;
using Ranorex.Dex.Components.Domain;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    internal sealed class LocalAgentViewModel : ViewModel, ILocalAgentViewModel
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private IAgent agent;
        private readonly IAgentConfig config;
        private Client.ViewModels.StatusViewModel status;
        private int executionProgress;

        private string executionProgressMessage = String.Empty;
        private string errorMessage;

        /// <summary>
        /// The backing collection is replaced in the constructor by a copy of the config's tags.
        /// </summary>
        private ObservableCollection<string> tags = new ObservableCollection<string>();
        private readonly DelegateCommand commandStopCurrentJob;

        #region Construction
        public LocalAgentViewModel( IAgent agent, IAgentConfig agentConfig )
        {
            this.agent = agent.CheckNotNull( nameof( agent ) );
            config = agentConfig.CheckNotNull( nameof( agentConfig ) );

            this.agent.AgentChanged = _ => OnPropertyChanged( nameof( Agent ) );
            this.agent.JobChanged = _ => OnPropertyChanged( nameof( Agent ) );
            // The progress value and message are stored separately, and each raises its own change
            // notification through SetProperty.
            this.agent.ExecutionProgressChanged = (c, v) =>
            {
                ExecutionProgress = c.Value;
                ExecutionProgressMessage = v;
            };

            // CurrentJob is optional; Map runs the cancellation only when a job is present, and
            // otherwise the command does nothing.
            commandStopCurrentJob = new DelegateCommand( () => this.agent.CurrentJob
                                                                 .Map( j => CancelJobAsync( j ) ) );

            // Overwrites the application-wide exit command, so every exit request goes through
            // this instance's running-job check.
            AppCommands.TryExit = new DelegateCommand( ShowWarningIfJobsAreRunning );

            // A copy is taken, so changing the collection leaves config.Tags untouched until a new
            // list is written back.
            Tags = new ObservableCollection<string>(config.Tags);
            // Can-execute rejects null, empty and whitespace-only text.
            CommandAddTag = new DelegateCommand<string>(AddTag, t => !string.IsNullOrWhiteSpace(t) && t.Length > 0);
            CommandDeleteTag = new DelegateCommand<string>(DeleteTag);
        }
        #endregion

        #region Methods
        private void AddTag(string tag)
        {
            if (string.IsNullOrWhiteSpace(tag))
                return;

            // Trimming before the comparison means that " Dev " and "dev" count as the same tag.
            tag = tag.Trim();
            // A case-insensitive duplicate is removed and the new spelling is appended at the end.
            // For example, an existing "Linux" followed by input "linux" leaves a single entry
            // "linux" in last place.
            var existing = tags.FirstOrDefault(i => i.Equals(tag, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
            {
                tags.Remove(existing);
            }

            Tags.Add(tag);
            // A fresh list is written back to the config after every change.
            config.Tags = Tags.ToList();
        }
        
        private void DeleteTag(string tag)
        {
            // Removes every case-insensitive match. ToList takes a snapshot of the matches first,
            // so removing them does not modify the sequence being enumerated.
            tags.Where(t => string.Compare(t, tag, true) == 0).ToList().ForEach(f => Tags.Remove(f));
            config.Tags = Tags.ToList();
        }
        protected override void RegisterPropertyNotifications( IDefineChainSource notify )
        {
            // Any change to Agent fans out to the dependent display properties, and a change to
            // Status in turn notifies LongStatus.
            notify.WhenChanges( nameof( Agent ) )
                  .ThenAlsoNotify( nameof( Status ) )
                  .ThenAlsoNotify( nameof( AgentName ) )
                  .ThenAlsoNotify( nameof( AgentDisplayName ) )
                  .ThenAlsoNotify( nameof( ShowProgress ) )
                  .ThenAlsoNotify( nameof( QueuedJobs ) );
            notify.WhenChanges( nameof( Status ) ).ThenAlsoNotify( nameof( LongStatus ) );

            // Periodic QueuedJobs notifications rebuild the job view models, so their minutes-ago
            // text can advance without any agent event.
            notify.WithInterval( nameof( QueuedJobs ), TimeSpan.FromSeconds( 10 ) );

            base.RegisterPropertyNotifications( notify );
        }

        private JobViewModel CreateJobViewModel( JobData job )
        {
            // Each job view model routes its stop command to this agent's background cancellation.
            return new JobViewModel( job ) { OnCancel = j => CancelJobAsync( j ) }; // use CancelJobAsync
        }

        private void ShowWarningIfJobsAreRunning()
        {
            // Exiting asks for confirmation when any job is queued or a test suite is executing;
            // otherwise the application exits directly.
            if( agent.QueuedJobs.Count() > 0 || Agent.State == AgentState.ExecutingTestSuite )
            {
                AppCommands.ShowExitWarning.Execute();
            }
            else
            {
                AppCommands.ExitApplication.Execute();
            }
        }

        private void CancelJobAsync( JobData j )
        {
            // CancelJob runs off the calling thread. ContinueWith runs on any completion, so
            // QueuedJobs is refreshed whether the cancellation succeeded or threw.
            Task.Run( () => agent.CancelJob( j ) ).ContinueWith( _ => OnPropertyChanged( nameof( QueuedJobs ) ) );
        }
        #endregion

        #region Properties
        /// <summary>
        /// Reads agent.Info on every access, so the properties below reflect the agent's current
        /// data rather than a cached copy.
        /// </summary>
        private AgentData Agent => agent.Info;
        public string AgentName => this.Agent.Name.Value;
        public string AgentDisplayName
        {
            get => this.Agent.DisplayName.Value;
            // A rejected name is not thrown to the binding; its exception message is surfaced
            // through ErrorMessage instead.
            set
            {
                try
                {
                    agent.ChangeDisplayName( value );
                }
                catch( Exception ex )
                {
                    ErrorMessage = ex.Message;
                }
            }
        }
        public string LongStatus
        {
            get
            {
                // The localized executing text with the current job's description is used only
                // while a suite is executing and a job is present; every other case shows the
                // state's enum name.
                return agent.Info.State == AgentState.ExecutingTestSuite && agent.CurrentJob.HasValue
                           ? String.Format(Localization.CommonViews.LocalAgentViewModelLongStatusExecuting1A, 
                                           CreateJobViewModel( agent.CurrentJob.Value ).DisplayText )
                           : agent.Info.State.ToString();
            }
        }
        /// <summary>
        /// Relies on the declared order of AgentState: any state whose value is greater than Idle
        /// shows progress.
        /// </summary>
        public bool ShowProgress => Agent.State > AgentState.Idle;
        public Client.ViewModels.StatusViewModel Status
        {
            get => status;
            set => SetProperty( ref status, value );
        }
        /// <summary>
        /// Every read builds a new list of new job view models from the agent's current queue.
        /// </summary>
        public List<IJobViewModel> QueuedJobs =>
            agent.QueuedJobs.Select( j => CreateJobViewModel( j ) ).ToList<IJobViewModel>();
        public int ExecutionProgress
        {
            get => executionProgress;
            private set => SetProperty( ref executionProgress, value );
        }

        public string ExecutionProgressMessage
        {
            get => executionProgressMessage;
            private set => SetProperty( ref executionProgressMessage, value );
        }

        public  string ErrorMessage
        {
            get => errorMessage;
            set => SetProperty( ref errorMessage, value);
        }

        public ObservableCollection<string> Tags
        {
            get => tags;
            set => SetProperty(ref tags, value);
        }

        public ICommand CommandStopCurrentJob => commandStopCurrentJob;
        public ICommand CommandAddTag { get; }
        public ICommand CommandDeleteTag { get; }

        #endregion
    }
}
