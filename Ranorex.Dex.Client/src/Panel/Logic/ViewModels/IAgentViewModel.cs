/*
 * Disposable contract for one agent's view model: display texts for title, details, tags and
 * state, the raw AgentData, the API error state, child view models for test execution and results,
 * and a user-interaction flag with its prompt.
 */
using System;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Components.Domain;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public interface IAgentViewModel : IDisposable
    {
        string Title { get; }
        string DetailedInformation { get; }
        string Tags { get; }

        AgentData Data { get; }
        IRemoteAgentApiErrorState ApiState { get; }
        ITestExecutionViewModel TestExecution { get; }
        IResultsViewModel TestResults { get; }

        bool UserInteractionNeeded { get; }
        string UserInteractionText { get; }

        string StateText { get; }
    }
}
