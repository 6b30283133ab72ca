/*
 * Two-stage job creation for a remote agent. Update takes the agent and project, and UploadAsync
 * reports progress and yields the object whose CreateJobForProject builds the JobData, so a job
 * can only be created after an upload.
 */
using System.Threading.Tasks;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Client.Panel.Logic.Environment;

namespace Ranorex.Dex.Client.Domain.Environment
{
    public interface IJobFactory
    {
        bool Update(IRemoteAgent agent, TestProjectInfo project);
        Task<IJobFactoryUploaded> UploadAsync(ITaskProgress<JobProgress> progress);
    }

    public interface IJobFactoryUploaded
    {
        JobData CreateJobForProject();
    }
}
