/*
 * Builds the remote panel view model and gives it a function that creates, for each agent URI, the
 * API, agent and view model chain. CreateRemotePanelViewModel must run first, on the thread whose
 * SynchronizationContext should receive agent events. It stores that context and one job factory
 * view model in static fields that CreateAgent reads later. A failure during agent creation
 * disposes the agent built so far and rethrows.
 */
using Ranorex.Dex.Client.Common.Mvvm;
using Ranorex.Dex.Client.Domain.Environment;
using Ranorex.Dex.Client.Panel.Logic;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Client.Panel.Logic.ViewModels;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Components.Network;
using Ranorex.Dex.Components.TestExecution;
using Ranorex.Dex.Infrastructure;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Ranorex.Dex.Client.ViewModels
{
    public class ViewModelsFactory
    {
        #region Creation

        /// <summary>
        /// If a FileLoadException occurs, a panel built with "Error" is returned; fields assigned
        /// before the exception keep their values.
        /// </summary>
        public static IRemotePanelViewModel CreateRemotePanelViewModel(IIDEService ideService)
        {
            try
            {
                // SynchronizationContext.Current is null when the calling thread has none
                // installed; that null is then stored and passed to every wrapper.
                ctx = SynchronizationContext.Current;
                var testExecutionFactory = new TestExecutionFactory();

                AsyncDelegateSynchronizationContext.Default = ctx;
                // One instance is shared by every agent, so its busy switch allows only one upload
                // at a time across all agents.
                jobFactoryVm = new JobFactoryViewModel(new JobFactory(testExecutionFactory));
            }
            catch (FileLoadException)
            {
                return new RemotePanelViewModel("Error");
            }

            return new RemotePanelViewModel(uri => CreateAgent(uri, ideService), ideService);
        }

        private static async Task<IAgentViewModel> CreateAgent(
                                  Uri uri, IIDEService ideService)
        {
            IRemoteAgentApi api = null;
            IRemoteAgent remoteAgent = null;
            try
            {
                var raf = new RemoteAgentFactory();

                // The user id comes from the IDE's configured format; the agent's URI goes into
                // the options for the created API.
                var an = ApiFactory.Create(new UserId(BaseServices.Network, ideService.UIConfig.UserIdFormat)).CreateAgentApi(new CreateAgentApiOptions(uri));
                    api = raf.CreateAgentApi(an);

                // Wrapped before CreateAgentAsync, so the agent talks to the context-bound
                // wrapper.
                api = new SyncRemoteAgentApi(api, ctx);
                remoteAgent = await raf.CreateAgentAsync(api);

                remoteAgent = new SyncRemoteAgent(remoteAgent, ctx);

                // Null agent data is treated as a failed connection; the exception is handled by
                // the catch below, which disposes the agent.
                if (remoteAgent.Data == null)
                {
                    throw new Exception(string.Format("Could not connect to {0}.", uri));
                }

                var exe = new TestExecutionViewModel(jobFactoryVm, remoteAgent, ideService);
                var res = new ResultsViewModel(remoteAgent, ideService);

                return new AgentViewModel(remoteAgent, exe, res);
            }
            catch (Exception)
            {
                // Only the agent is disposed. Disposing a SyncRemoteAgent also stops its timer and
                // disposes the inner agent. Disposal errors are logged here, so the original
                // exception still reaches the caller through the rethrow.
                TryDispose(api, remoteAgent);
                throw;
            }
        }

        private static void TryDispose(IRemoteAgentApi api, IRemoteAgent remoteAgent)
        {
            try
            {
                remoteAgent?.Dispose();
            }
            catch (Exception ex)
            {
                RanorexLog.BackgroundTasks.Failed(ex, "CreateAgent.Dispose");
            }
        }
        #endregion Creation

        private static SynchronizationContext ctx;
        private static IJobFactoryViewModel jobFactoryVm;
    }
}
