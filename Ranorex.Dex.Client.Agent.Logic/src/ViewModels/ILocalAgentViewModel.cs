/*
 * Contract for the local agent display: its names, status, progress, queued jobs, a command to
 * stop the current job, and an error message. Only the display name, the error message and the
 * status can be set from outside.
 */
using System.Collections.Generic;
using System.Windows.Input;

using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    public interface ILocalAgentViewModel
    {
        string AgentDisplayName { get; set; }
        string AgentName { get; }
        ICommand CommandStopCurrentJob { get; }
        string ErrorMessage{ get; set; }
        int ExecutionProgress { get; }
        string ExecutionProgressMessage { get; }
        string LongStatus { get; }
        List<IJobViewModel> QueuedJobs { get; }
        bool ShowProgress { get; }
        StatusViewModel Status { get; set; }
    }
}
