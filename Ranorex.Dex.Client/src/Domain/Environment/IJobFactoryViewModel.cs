/*
 * View-model contract that uploads a project to an agent and creates a job in one asynchronous
 * call. It yields an optional JobData and exposes a LastResult text.
 */
using System.Threading.Tasks;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Common.Types;

namespace Ranorex.Dex.Client.Domain.Environment
{
    internal interface IJobFactoryViewModel
    {
        string LastResult { get; }
        Task<Opt<JobData>> UploadAndCreateJobAsync(
            IRemoteAgent agent, Opt<TestProjectInfo> project, ITaskProgress<JobProgress> progress);
    }
}
