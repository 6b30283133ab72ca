/*
 * Forwards each agent and file call to IAgentNetworkApi or IRemoteFileStorage through
 * HandleApiErrorsAsync. That helper catches failures, stores the latest one, sets InErrorState,
 * calls OnError and returns a per-call fallback value. A successful call clears the error state
 * through ClearErrorState, unless the last error was a VersionIncompatibleException. Log polling
 * runs through a SingleExecutionBlock, and GetInfoAsync also checks the version the agent reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ranorex.Common;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Infrastructure.Threading;

namespace Ranorex.Dex.Components.Domain
{
    internal sealed class RemoteAgentApi : IRemoteAgentApi, IRemoteAgentApiErrorState
    {
        private readonly IAgentNetworkApi api;

        public List<Exception> Errors { get; private set; } = new List<Exception>();
        public Opt<string> LastError => Opt.From(Errors.FirstOrDefault()?.Message);
        public bool InErrorState { get; private set; }
        /// <summary>
        /// Can only be set from outside the class. HandleError calls it once for each recorded
        /// error.
        /// </summary>
        public Action<Exception> OnError { private get; set; } = _ => { };
        public EventHandler<EventArgs> OnErrorReset { get; set; } = (a, b) => { };
        public Uri Uri => api.Uri;
        public IRemoteFileStorage Files { get; }

        private SingleExecutionBlock<IList<RemoteLogEntry>, DateTimeOffset> pollLogBlock;
        /// <summary>
        /// Is false after a VersionIncompatibleException, which makes ClearErrorState do nothing
        /// until HandleError records an error of another type.
        /// </summary>
        private bool CanBeReseted = true;

        public RemoteAgentApi(IAgentNetworkApi agentApi, IRemoteFileStorage filesApi)
        {
            api = agentApi.CheckNotNull(nameof(agentApi));
            Files = filesApi.CheckNotNull(nameof(filesApi));
            // Log polling runs through this block, which applies the same error handling with an
            // empty list as fallback.
            pollLogBlock = new SingleExecutionBlock<IList<RemoteLogEntry>, DateTimeOffset>(
                newerThan => this.HandleApiErrorsAsync<IList<RemoteLogEntry>>(() => api.GetNewLogEntriesAsync(newerThan), new List<RemoteLogEntry>()));
        }

        /// <summary>
        /// Raises OnErrorReset after every successful call while a reset is allowed, even when no
        /// error was set.
        /// </summary>
        public void ClearErrorState()
        {
            if (CanBeReseted) {
                InErrorState = false;
                OnErrorReset(this, EventArgs.Empty);
            }
        }

        public async Task ResumeJobAsync(JobData job) => await this.HandleApiErrorsAsync(() => api.ResumeJobAsync(job));
        public async Task<TestExeState> GetStatusAsync(JobData job) => await this.HandleApiErrorsAsync(() => api.GetStatusAsync(job),new TestExeState());
        public async Task<IList<RemoteLogEntry>> GetNewLogEntriesAsync(DateTimeOffset newerThan) => await pollLogBlock.ExecuteAsync(newerThan, new List<RemoteLogEntry>());
        /// <summary>
        /// On failure, returns the job that was passed in.
        /// </summary>
        public async Task<JobData> AssignNewJobAsync(JobData job) => await this.HandleApiErrorsAsync(() => api.AssignNewJobAsync(job), job);
        public async Task CancelJobAsync(JobData job) => await this.HandleApiErrorsAsync(() => api.CancelJobAsync(job));
        public async Task DeleteJobAsync(JobData job) => await this.HandleApiErrorsAsync(() => api.DeleteJobAsync(job));
        public async Task DeleteJobsAsync(IEnumerable<JobData> jobs) => await this.HandleApiErrorsAsync(() => api.DeleteJobsAsync(jobs));
        public async Task PauseJobAsync(JobData job) => await this.HandleApiErrorsAsync(() => api.PauseJobAsync(job));
        /// <summary>
        /// Returns null on failure, and HandleVersionIncompatiple then skips the version check.
        /// </summary>
        public async Task<AgentData> GetInfoAsync() => await this.HandleVersionIncompatiple(this.HandleApiErrorsAsync(() => api.GetInfoAsync(),(AgentData)null));
        /// <summary>
        /// Returns an empty list on failure, and callers tell it apart from a real empty list
        /// through InErrorState.
        /// </summary>
        public async Task<IEnumerable<JobData>> GetJobsAsync(TimeSpan maxAge) => await this.HandleApiErrorsAsync<IEnumerable<JobData>>(() => api.GetJobsAsync(maxAge), new List<JobData>());

        public async Task DownloadFileAsync(AbsoluteFilePath destination, string fileId, Action<int> progressCallback) => await this.HandleApiErrorsAsync(() => Files.DownloadFileAsync(destination, fileId, progressCallback));
        public async Task<List<string>> GetAvailableFilesAsync() => await this.HandleApiErrorsAsync(() => Files.GetAvailableFilesAsync(), new List<string>());
        public async Task<string> UploadFileAsync(AbsoluteFilePath source, Action<int> progressCallback) => await this.HandleApiErrorsAsync(() => Files.UploadFileAsync(source, progressCallback), (string)null);

        private async Task<AgentData> HandleVersionIncompatiple(Task<AgentData> getAgentData)
        {
            var versionKey = "Version";
            Version fallbackVersion = new Version(0, 0, 0);
            AgentData data = await getAgentData;
            if (data != null) {
                // Reads Metadata["Version"], using 0.0.0 when the key is missing or the text does
                // not parse. For example, "abc" or "1" (Version.TryParse needs major.minor) gives
                // 0.0.0. Any exception returned is recorded, after the success path has already
                // cleared the error state.
                Versioning.GetIncompatibleVersionException(data.Metadata.ContainsKey(versionKey) ? ParseOrFallback(data.Metadata[versionKey], fallbackVersion) : fallbackVersion)
                    .Map(HandleError);
            }
            // The data is returned even when the version is incompatible.
            return data;
        }
 
        private static Version ParseOrFallback(string s, Version f) => Version.TryParse(s, out Version r) ? r : f;

        /// <summary>
        /// Catches exceptions from both starting and awaiting the action, and returns def in their
        /// place.
        /// </summary>
        private async Task<T> HandleApiErrorsAsync<T>(Func<Task<T>> action, T def)
        {
            try {
                var ret = await action();
                ClearErrorState();
                return ret;
            }
            catch (Exception e) {
                HandleError(e);
                return def;
            }
        }

        /// <summary>
        /// Does not await, so ClearErrorState runs as soon as the call starts. A later fault is
        /// recorded by the continuation as the task's AggregateException, and the returned task
        /// completes without rethrowing.
        /// </summary>
        private Task HandleApiErrorsAsync(Func<Task> action)
        {
            try {
                var c = action().ContinueWith(t => { if (t.IsFaulted) { HandleError(t.Exception); } } );
                ClearErrorState();
                return c;
            }
            catch (Exception e) {
                HandleError(e);
                return Task.FromResult<object>(null);
            }
        }

        private void HandleError(Exception error)
        {
            // Recomputed on every error, so any error of another type lets the state be reset
            // again.
            CanBeReseted = !(error is VersionIncompatibleException);
            InErrorState = true;
            // Errors holds only the most recent error, which LastError reports.
            Errors.Clear();
            Errors.Add(error);
            OnError(error);
        }
    }
}
