/*
 * Wraps an IRemoteAgent so its DataChanged, NewLogEntries and NewStatus events are raised again
 * through a given SynchronizationContext. A timer triggers UpdateAsync once a minute. Every other
 * member forwards to the inner agent. Because the events are exposed as properties, += on them
 * reads the current delegate, combines it, and writes it back into the SyncEvent.
 */
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.Domain;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Ranorex.Dex.Client.Panel.Logic
{
    internal sealed class SyncRemoteAgent : Wrapper<IRemoteAgent>, IRemoteAgent
    {
        /// <summary>
        /// 60 * 1000 ms = 60 s, used as both the first due time and the period, so the first forced
        /// update comes one minute after construction.
        /// </summary>
        private const int ForcedUpdateInterval = 60 * 1000;

        /// <summary>
        /// The inner handlers forward only the event arguments; the inner sender is not passed on.
        /// </summary>
        public SyncRemoteAgent(IRemoteAgent i, SynchronizationContext ctx) : base(i)
        {
            dataChangedSync = new SyncEvent(ctx);
            Inner.DataChanged += (s, a) => this.dataChangedSync.Raise(a);


            newLogEntriesSync = new SyncEvent<ActivityLogEventArgs>(ctx);
            Inner.NewLogEntries += (s, a) => this.newLogEntriesSync.Raise(a);

            newStatusSync = new SyncEvent<StatusEventArgs>(ctx);
            Inner.NewStatus += (s, a) => this.newStatusSync.Raise(a);

            // System.Threading.Timer calls TimerUpdate on a thread-pool thread, not on ctx.
            timer = new Timer(TimerUpdate, null, ForcedUpdateInterval, ForcedUpdateInterval);
        }

        public EventHandler<ActivityLogEventArgs> NewLogEntries
        {
            get { return this.newLogEntriesSync.Event; }
            set { this.newLogEntriesSync.Event = value; }
        }

        public EventHandler<StatusEventArgs> NewStatus
        {
            get { return this.newStatusSync.Event; }
            set { this.newStatusSync.Event = value; }
        }
        public Uri Uri { get { return Inner.Uri; } }

        public AgentData Data { get { return Inner.Data; } }


        public IRemoteAgentApiErrorState ErrorState
        {
            get { return Inner.ErrorState; }
        }

        public List<JobData> Jobs { get { return Inner.Jobs; } }

        public TimeSpan MaxJobAge { get { return Inner.MaxJobAge; } }

        public Task CancelJobAsync(JobData job)
        {
            return Inner.CancelJobAsync(job);
        }

        public Task ChangeMaxJobAge(TimeSpan age)
        {
            return Inner.ChangeMaxJobAge(age);
        }

        /// <summary>
        /// Stops the timer before disposing the inner agent.
        /// </summary>
        public void Dispose()
        {
            timer.Dispose();
            Inner.Dispose();
        }

        public Task<JobData> IssueJobAsync(JobData j)
        {
            return Inner.IssueJobAsync(j);
        }

        public Task DeleteJobAsync(JobData job)
        {
            return Inner.DeleteJobAsync(job);
        }

        public Task DeleteJobsAsync(IEnumerable<JobData> jobs)
        {
            return Inner.DeleteJobsAsync(jobs);
        }

        public Task UpdateAsync()
        {
            return Inner.UpdateAsync();
        }

        public Task PauseJobAsync(JobData job)
        {
            return Inner.PauseJobAsync(job);
        }

        public Task ResumeJobAsync(JobData job)
        {
            return Inner.ResumeJobAsync(job);
        }

        #region IRemoteAgent

        public EventHandler<EventArgs> DataChanged
        {
            get { return dataChangedSync.Event; }
            set { dataChangedSync.Event = value; }
        }

        public Ranorex.Dex.Components.IRemoteFileStorage Files { get { return Inner.Files; } }


        #endregion IRemoteAgent

        private readonly SyncEvent dataChangedSync;
        private readonly SyncEvent<ActivityLogEventArgs> newLogEntriesSync;
        private readonly SyncEvent<StatusEventArgs> newStatusSync;

        private readonly Timer timer;

        /// <summary>
        /// The task returned by UpdateAsync is not awaited, so the callback returns at once and any
        /// failure stays inside that task.
        /// </summary>
        private void TimerUpdate(object state)
        {
            UpdateAsync();
        }
    }
}
