/*
 * Declares the asynchronous contract for reaching an agent at a Uri. It offers the job operations
 * as Task-returning calls, plus the file listing and transfer inherited from IRemoteFileStorage.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types.Progress;

namespace Ranorex.Dex.Components
{
    public interface IAgentNetworkApi : IRemoteFileStorage
    {
        Uri Uri { get; }

        Task<AgentData> GetInfoAsync();

        Task<IEnumerable<JobData>> GetJobsAsync(TimeSpan maxAge);

        /// <summary>
        /// Unlike AssignNewJob on the controller, this hands back a JobData from the task.
        /// </summary>
        Task<JobData> AssignNewJobAsync(JobData job);

        Task CancelJobAsync(JobData job);

        Task DeleteJobAsync(JobData job);

        Task DeleteJobsAsync(IEnumerable<JobData> jobs);

        Task PauseJobAsync(JobData job);

        Task ResumeJobAsync(JobData job);

        Task<TestExeState> GetStatusAsync(JobData job);

        /// <summary>
        /// The newerThan cutoff lets repeated calls fetch only entries after a given time.
        /// </summary>
        Task<IList<RemoteLogEntry>> GetNewLogEntriesAsync(DateTimeOffset newerThan);
    }
}
