/*
 * Starts the local Agent in the background and exposes its state to the page: IsInitializing, the
 * Agent view model once ready, or a localized error message. Init starts the work on the thread
 * pool without awaiting it. On success the Agent's display name is aligned with the config, Agent
 * is set, the hosting container is kept for disposal, and OnInitialized runs. A port already in
 * use gets its own message; any other failure gets a general one.
 */
using Ranorex.Dex.Client.Agent.Logic.ViewModels;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Localization;
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    internal sealed class LocalAgentContainerViewModel : PageViewModel, ILocalAgentContainerViewModel
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        #region Relationships & DI
        private readonly IAgentConfig config;

        #endregion

        #region Properties
        private bool isInitializing;
        private string lastErrorMessage = string.Empty;
        private ILocalAgentViewModel agent;

        public bool IsInitializing
        {
            get => isInitializing;
            set => SetProperty(ref isInitializing, value);
        }

        public string LastErrorMessage
        {
            get => lastErrorMessage;
            set => SetProperty(ref lastErrorMessage, value);
        }

        public ILocalAgentViewModel Agent
        {
            get => agent;
            set => SetProperty(ref agent, value);
        }
        #endregion

        #region Lifecycle
        public LocalAgentContainerViewModel(IAgentConfig config)
        {
            // True from construction, so the page shows progress before Init has started.
            IsInitializing = true;
            this.config = config;
        }

        IDisposable agentHttpEndpoint;
        internal Action OnInitialized { get; set; } = () => { };

        internal void Init(IAgentFactory agentFactory)
        {
            #pragma warning disable 4014
            // Not awaited; InitializeAgent catches every exception itself, and its property
            // setters run on the pool thread.
            Task.Run(async () => { await InitializeAgent(agentFactory); });
            #pragma warning restore 4014
        }

        private async Task InitializeAgent(IAgentFactory agentFactory)
        {
            try
            {
                IsInitializing = true;

                var container = await agentFactory.CreateAsync(
                    new AgentHostingInformation
                    {
                        ApiPort = config.ApiPort,
                        DiscoveryPort = config.DiscoveryPort,
                        Protocol = config.Protocol,
                        IncludeErrorDetails = config.DebugMode
                    });

                // The name from config wins over whatever the created Agent reports.
                FixAgentDisplayNameMismatch(container.Agent);

                this.Agent = new LocalAgentViewModel(container.Agent, config);
                // Kept only for disposal; Dispose called before this point does nothing.
                agentHttpEndpoint = container;

                OnInitialized();

            }
            catch (IOException ex) when (HasSocketError(ex, SocketError.AddressAlreadyInUse))
            {
                // Chosen when any inner exception down the chain is a SocketException with
                // AddressAlreadyInUse.
                var msg = AgentExc.PortAlreadyInUseInfo;
                logger.Fatal(ex, msg);
                LastErrorMessage = msg;
            }
            catch (Exception ex)
            {
                var msg = AgentExc.FatalInitError;
                logger.Fatal(ex, msg);
                LastErrorMessage = msg;
            }
            finally
            {
                // Runs on success and failure alike, so the progress state always ends.
                IsInitializing = false;
            }
        }

        private void FixAgentDisplayNameMismatch(IAgent agent)
        {
            if (agent.Info.DisplayName != config.Name)
            {
                agent.ChangeDisplayName(config.Name.Value);
            }
        }

        public void Dispose() => agentHttpEndpoint?.Dispose();

        /// <summary>
        /// Checks inner exceptions only, not ex itself, walking down until one matches or the chain
        /// ends.
        /// </summary>
        private static bool HasSocketError(Exception ex, SocketError errorCode)
        {
            while (ex.InnerException != null)
            {
                if (ex.InnerException is SocketException socketEx && socketEx.SocketErrorCode == errorCode)
                {
                    return true;
                }
                ex = ex.InnerException;
            }
            return false;
        }
        #endregion
    }
}
