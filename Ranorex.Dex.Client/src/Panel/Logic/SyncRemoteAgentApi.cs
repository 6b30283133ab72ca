/*
 * Wraps an IRemoteAgentApi and also implements its error-state interface. The error callback and
 * the reset event of the inner API are therefore delivered through the given
 * SynchronizationContext. Job, status, log and file members forward to the inner object unchanged.
 * The inner object must also implement IRemoteAgentApiErrorState: the constructor and the error
 * members cast to it, and a failed cast throws InvalidCastException.
 */
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components;
using Ranorex.Dex.Components.Domain;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Ranorex.Dex.Client.Panel.Logic
{
    internal sealed class SyncRemoteAgentApi : Wrapper<IRemoteAgentApi>, IRemoteAgentApi, IRemoteAgentApiErrorState
    {
        /// <summary>
        /// Holds a single action, set through the write-only OnError property; raising it goes
        /// through the context.
        /// </summary>
        private SyncAction<Exception> onErrorSync;
        private SyncEvent<EventArgs> onErrorResetSync;

        /// <summary>
        /// Replaces whatever OnError the inner API had with a forwarder, but adds to its
        /// OnErrorReset with +=.
        /// </summary>
        public SyncRemoteAgentApi(IRemoteAgentApi i, SynchronizationContext ctx) : base(i)
        {
            onErrorSync = new SyncAction<Exception>(ctx);
            onErrorResetSync = new SyncEvent<EventArgs>(ctx);
            ((IRemoteAgentApiErrorState)Inner).OnError = (e) => onErrorSync.Raise(e);
            ((IRemoteAgentApiErrorState)Inner).OnErrorReset += (s, e) => onErrorResetSync.Raise(e);
        }

        /// <summary>
        /// Write-only. A second assignment replaces the earlier action instead of adding to it.
        /// </summary>
        public Action<Exception> OnError
        {
            set { onErrorSync.Action = value; }
        }

        /// <summary>
        /// Uses the same read-combine-write pattern as the agent events, so += from callers works
        /// on this property.
        /// </summary>
        public EventHandler<EventArgs> OnErrorReset
        {
            get { return onErrorResetSync.Event; }
            set { onErrorResetSync.Event = value; }
        }
        /// <summary>
        /// Forwards straight to the inner error state; nothing is marshalled here.
        /// </summary>
        public void ClearErrorState()
        {
            ((IRemoteAgentApiErrorState)Inner).ClearErrorState();
        }

        public Uri Uri { get { return Inner.Uri; } }

        public List<Exception> Errors
        {
            get
            {
                return ((IRemoteAgentApiErrorState)Inner).Errors;
            }
        }

        public bool InErrorState
        {
            get
            {
                return ((IRemoteAgentApiErrorState)Inner).InErrorState;
            }
        }

        public Opt<string> LastError
        {
            get
            {
                return ((IRemoteAgentApiErrorState)Inner).LastError;
            }
        }

        public Task<JobData> AssignNewJobAsync(JobData job)
        {
            return Inner.AssignNewJobAsync(job);
        }

        public Task CancelJobAsync(JobData job)
        {
            return Inner.CancelJobAsync(job);
        }

        public Task<AgentData> GetInfoAsync()
        {
            return Inner.GetInfoAsync();
        }

        public Task<IEnumerable<JobData>> GetJobsAsync(TimeSpan maxAge)
        {
            return Inner.GetJobsAsync(maxAge);
        }

        public Task<TestExeState> GetStatusAsync(JobData job)
        {
            return Inner.GetStatusAsync(job);
        }

        public Task<IList<RemoteLogEntry>> GetNewLogEntriesAsync(DateTimeOffset newerThan)
        {
            return Inner.GetNewLogEntriesAsync(newerThan);
        }

        public Task DeleteJobAsync(JobData job)
        {
            return Inner.DeleteJobAsync(job);
        }

        public Task DeleteJobsAsync(IEnumerable<JobData> jobs)
        {
            return Inner.DeleteJobsAsync(jobs);
        }

        public Task PauseJobAsync(JobData job)
        {
            return Inner.PauseJobAsync(job);
        }

        public Task ResumeJobAsync(JobData job)
        {
            return Inner.ResumeJobAsync(job);
        }

        public IRemoteFileStorage Files { get { return Inner.Files; } }

        
    }
}
