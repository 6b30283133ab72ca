/*
 * Wraps an IRemoteAgentApi and keeps a cached agent snapshot and job list, which UpdateAsync
 * refreshes from the API before raising DataChanged. The constructor starts a RemoteActivityLog
 * that shares the same jobs list. Log entries in the EntityChanged category start a refresh
 * through agentDataUpdate. All other entries go out through NewLogEntries, and pause status
 * changes go out through NewStatus. Job commands pass straight to the API, and Dispose stops and
 * unhooks the log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ranorex.Common;
using Ranorex.Common.Util;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Infrastructure.Threading;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Common.Types;

namespace Ranorex.Dex.Components.Domain
{
    /// <summary>
    /// API wrapper for communication with a remote agent.
    /// </summary>
    internal class RemoteAgent : IRemoteAgent, IDisposable
    {
        private readonly ISystemIO io = BaseServices.SystemIO;
        private readonly RemoteActivityLog remoteLog;
        private readonly IRemoteAgentApi agentApi;
        /// <summary>
        /// Runs UpdateAsync through a ChainOnceExecutionBlock, started from OnNewEntires whenever
        /// system entries arrive.
        /// </summary>
        private ChainOnceExecutionBlock agentDataUpdate;

        /// <summary>
        /// Stays null until the first UpdateAgentData call that gets a non-null result.
        /// </summary>
        protected MutableAgentData data;
        /// <summary>
        /// The same list instance is shared with remoteLog and exposed through Jobs, so
        /// UpdateJobData refills it in place and never replaces it.
        /// </summary>
        protected List<JobData> jobs = new List<JobData>();
        protected TimeSpan maxAge;

        public IRemoteAgentApiErrorState ErrorState => agentApi;

        public Uri Uri => agentApi.Uri;

        /// <summary>
        /// The handlers default to empty lambdas, so they can be invoked without a null check.
        /// </summary>
        public EventHandler<EventArgs> DataChanged { get; set; } = (a, b) => { };

        public EventHandler<ActivityLogEventArgs> NewLogEntries { get; set; } = (a, b) => { };

        public EventHandler<StatusEventArgs> NewStatus { get; set; } = (a, b) => { };

        public AgentData Data => data;

        public List<JobData> Jobs => jobs;

        public TimeSpan MaxJobAge => maxAge;

        public IRemoteFileStorage Files => agentApi.Files;


        internal RemoteAgent(IRemoteAgentApi agentApi, TimeSpan defaultMaxJobAge)
        {
            // Created before remoteLog starts, because entries delivered after Start call
            // agentDataUpdate.StartExecute.
            agentDataUpdate = new ChainOnceExecutionBlock(UpdateAsync);
            maxAge = defaultMaxJobAge;
            this.agentApi = agentApi;
            
            // Gets the jobs list by reference, so it sees every refill made by UpdateJobData.
            remoteLog = new RemoteActivityLog(agentApi, jobs);
            remoteLog.OnNewEntries += OnNewEntires;
            remoteLog.OnNewStatus += OnNewStatus;
            remoteLog.Start();
        }

        public async Task<JobData> IssueJobAsync(JobData j)
        {
            return await agentApi.AssignNewJobAsync(j);
        }

        public async Task CancelJobAsync(JobData job)
        {
            await agentApi.CancelJobAsync(job);
        }

        public async Task PauseJobAsync(JobData job)
        {
            await agentApi.PauseJobAsync(job);
        }

        public async Task ResumeJobAsync(JobData job)
        {
            await agentApi.ResumeJobAsync(job);
        }

        public async Task DeleteJobAsync(JobData job)
        {
            await agentApi.DeleteJobAsync(job);
        }

        public async Task DeleteJobsAsync(IEnumerable<JobData> jobs)
        {
            await agentApi.DeleteJobsAsync(jobs);
        }

        /// <summary>
        /// Only widens the window. With maxAge at 1h, an age of 30min does nothing, while 2h sets
        /// maxAge and refetches jobs with the wider range.
        /// </summary>
        public async Task ChangeMaxJobAge(TimeSpan age)
        {
            if (age > maxAge) {
                maxAge = age;
                await UpdateAsync();
            }
        }

        public void Dispose()
        {
            remoteLog.Stop();
            remoteLog.OnNewEntries -= OnNewEntires;
            remoteLog.OnNewStatus -= OnNewStatus;
            remoteLog.Dispose();
        }

        /// <summary>
        /// Agent data is fetched first, then jobs. DataChanged is raised even when a fetch failed,
        /// because both helpers then return and keep the old values.
        /// </summary>
        public async Task UpdateAsync()
        {
            await UpdateAgentData();
            await UpdateJobData();
            DataChanged(this, EventArgs.Empty);
        }

        async Task UpdateAgentData()
        {
            var data = await agentApi.GetInfoAsync();
            // A null result, which the API returns on failure, keeps the previous snapshot.
            if (data != null) {
                this.data = ((IDto<AgentData, PlainAgentData, MutableAgentData>)data).ToMutable();
            }
        }

        async Task UpdateJobData()
        {
            // The shared list keeps its previous jobs while the fetch is awaited, and a failed
            // fetch (an empty fallback with the API in error state) keeps them as they are.
            var fetched = await agentApi.GetJobsAsync(MaxJobAge);
            // && binds tighter than ||, so an empty result clears the list unless the API is in
            // error state. For example, an empty result with no error leaves 0 jobs.
            if (fetched == null || !fetched.Any() && agentApi.InErrorState)
                return;
            // The result is materialized before the lock, so enumerating it never runs while the
            // list is locked.
            var fetchedList = fetched.ToList();
            lock (jobs) {
                jobs.Clear();
                jobs.AddRange(fetchedList);
            }
        }

        private void OnNewEntires(IList<IRemoteLogEntry> e)
        {
            // System entries trigger a refresh and are never forwarded as log entries.
            if (e.Where(IsSystemMessage).Any())
                agentDataUpdate.StartExecute();

            // This is a deferred filter over e, and event handlers receive it unevaluated.
            var logEntries = e.Where(IsLogMessage);
            
            if (logEntries.Any())
                NewLogEntries(this, new ActivityLogEventArgs() { NewEntries = logEntries });
        }

        private void OnNewStatus(PauseStatus obj)
        {
            NewStatus(this, new StatusEventArgs() { PauseStatus = obj });
        }

        private bool IsLogMessage(IRemoteLogEntry e) => !IsSystemMessage(e);

        private bool IsSystemMessage(IRemoteLogEntry e)
        {
            // An entry is a system message when its Category equals the name of
            // ActivityCategory.EntityChanged.
            return e.Category == ActivityCategory.EntityChanged.ToString();
        }
    }
}
