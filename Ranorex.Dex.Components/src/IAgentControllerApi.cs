/*
 * Declares the synchronous contract for a local agent: its info, job lookup and lifecycle (assign,
 * cancel, delete, pause, resume), execution state queries, activity log and file storage.
 */
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types.Progress;

namespace Ranorex.Dex.Components
{
    public interface IAgentControllerApi
    {
        AgentData Info { get; }

        IEnumerable<JobData> GetJobs(System.TimeSpan maxAge);

        /// <summary>
        /// The result is an Opt, so callers must handle the case where no job has the id.
        /// </summary>
        Opt<JobData> GetJobFromId(int id);

        void AssignNewJob(JobData job);

        void CancelJob(JobData job);

        void DeleteJob(JobData job);

        void DeleteJobs(int[] ids);

        Opt<TestExeState> GetExeState(JobData job);

        Opt<TestExeState> PauseJob(JobData job);

        Opt<TestExeState> ResumeJob(JobData job);

        IEnumerable<IRemoteLogEntry> ActivityLog { get; }

        IFileStorage Files { get; }
    }
}
