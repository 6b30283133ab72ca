/*
 * Backs the Agent's main page. It shows the host name as its title, writes settings straight to
 * the shared IAgentConfig, and hosts a LocalAgentContainerViewModel that starts the local Agent in
 * the background. Once the container reports startup, the display name is synced from the config
 * and the file and config commands re-evaluate whether they can run; interval notifications keep
 * those commands current afterwards. The Exit app command disposes both the notifications and the
 * container.
 */
using Ranorex.Common.Flow;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Infrastructure;
using System;
using System.Windows.Input;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    internal sealed class AgentMainPageViewModel : PageNavigationViewModel, IAgentMainPageViewModel, IPageViewModel
    {
        #region Fields, properties

        private readonly IAgentConfig config;
        /// <summary>
        /// Local copy of the LaunchOnLogon bit of config.Launcher, kept in step by the setter.
        /// </summary>
        private bool lauchOnLogon;
        private readonly DelegateCommand commandShowFiles;
        private readonly DelegateCommand commandShowConfig;
        private readonly ICommand shutdownAgent;
        private readonly LocalAgentContainerViewModel container;
        private readonly IPathService pathService;
        private IDisposable commandUpdateTimer;

        public string Title => BaseServices.Network.HostName.ToString();
        #endregion


        #region Relationships
        /// <summary>
        /// Null until the container finishes starting the Agent, and stays null if startup fails.
        /// </summary>
        private ILocalAgentViewModel Agent => container?.Agent;

        public string AgentDisplayName
        {
            get => Agent != null ? Agent.AgentDisplayName : string.Empty;
            set
            {
                // Renaming is ignored while no Agent exists; otherwise it updates the running
                // Agent and the config together.
                if (Agent == null)
                    return;

                Agent.AgentDisplayName = value;
                config.Name = new Name(value);
                OnPropertyChanged(nameof(AgentDisplayName));
            }
        }

        public bool LaunchOnLogon
        {
            get => lauchOnLogon;
            set
            {
                SetProperty(ref lauchOnLogon, value);
                // Changes only the LaunchOnLogon bit; other flags such as RecentAgentExited are
                // kept.
                config.Launcher = config.Launcher.WithLaunchOnLogonSetTo(value);
            }
        }

        public bool KeepSessionConnected
        {
            get => config.KeepSessionConnected;
            set => config.KeepSessionConnected = value;
        }

        public TimeSpan SessionReconnectTimeout
        {
            get => config.SessionReconnectTimeout;
            set => config.SessionReconnectTimeout = value;
        }

        public bool AlwaysOnTop
        {
            get => config.StayOnTop;
            set
            {
                config.StayOnTop = value;
                // Stored in config and also pushed to the window through the StayOnTop app
                // command.
                AppCommands.StayOnTop.Execute(value);
            }
        }

        public ICommand CommandChangeAgentConfig { get; }

        public ICommand CommandShowFiles => commandShowFiles;
        public ICommand CommandShowConfig => commandShowConfig;
        #endregion


        

        #region Lifecycle
        public AgentMainPageViewModel(IAgentConfig config,
                                      IAgentFactory agentFactory,
                                      IPathService pathService)
        {
            this.config = config.CheckNotNull(nameof(config));
            this.pathService = pathService.CheckNotNull(nameof(pathService));
            // These go through the setters, so constructing the page writes the values back into
            // config and executes the StayOnTop command once.
            LaunchOnLogon = this.config.Launcher.ShouldLaunch(LaunchReason.Logon);
            KeepSessionConnected = this.config.KeepSessionConnected;
            AlwaysOnTop = this.config.StayOnTop;

            shutdownAgent = new DelegateCommand(() => Dispose());

            CommandChangeAgentConfig = new DelegateCommand(() => AppCommands.ShowPage.Execute(PageSelection.AgentConfig));

            // Enabled only while the folder or file exists; the check is re-run when
            // UpdateDisplayName raises CanExecuteChanged.
            commandShowFiles = new DelegateCommand(ShowFiles,
                () => BaseServices.FileSystem.Directory.Exists(pathService.AppDataStore));
            commandShowConfig = new DelegateCommand(ShowConfig,
                () => BaseServices.FileSystem.File.Exists(pathService.ConfigFile));

            // Exit runs Dispose, which stops the interval notifications and the local Agent
            // endpoint.
            AppCommands.Exit.RegisterCommand(shutdownAgent);

            // OnInitialized is wired and the container pushed before Init, so the callback is in
            // place before background startup can finish, and the page is visible while startup
            // runs.
            ClearNavigationStack();
            container = new LocalAgentContainerViewModel(config);
            container.OnInitialized = UpdateDisplayName;
            Push(container);

            container.Init(agentFactory);
        }

        protected override void RegisterPropertyNotifications(IDefineChainSource notify)
        {
            // Both 10-second notifications are bundled into one disposable so Dispose can stop
            // them together.
            commandUpdateTimer = Disposable.From(new IDisposable[]
            {
                notify.WithInterval(() => this.commandShowConfig, TimeSpan.FromSeconds(10)),
                notify.WithInterval(() => this.commandShowFiles, TimeSpan.FromSeconds(10))
            });
            base.RegisterPropertyNotifications(notify);
        }

        void ShowConfig()
        {
            Try(
                () => System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(pathService.ConfigFile.Value) { UseShellExecute = true }),
                "OpenTestExecutionConfig");
        }

        void ShowFiles()
        {
            Try(
                () =>
                {
                    var path = pathService.AppDataStore.Value;
                    // Opens the folder in Explorer; the path is quoted so spaces in it survive.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                    {
                        FileName = "explorer.exe",
                        Arguments = $"\"{path}\"",
                        UseShellExecute = true
                    });
                },
                "OpenAgentFilesFolder");
        }

        /// <summary>
        /// Failures are logged under the given key and never reach the caller.
        /// </summary>
        static void Try(Action a, string errorMsg)
        {
            try { a(); }
            catch(Exception ex) { RanorexLog.BackgroundTasks.Failed(ex, errorMsg); }
        }

        /// <summary>
        /// Called from the container's background startup task after Agent has been set, so Agent
        /// is non-null here; the config name wins over the Agent's.
        /// </summary>
        void UpdateDisplayName()
        {
            if (config.Name.Value != Agent.AgentDisplayName)
            {
                Agent.AgentDisplayName = config.Name.Value;
            }
            OnPropertyChanged(nameof(AgentDisplayName));
            commandShowFiles.RaiseCanExecuteChanged();
            commandShowConfig.RaiseCanExecuteChanged();
        }

        public void Dispose()
        {
            commandUpdateTimer.Dispose();
            container.Dispose();
        }
        #endregion
    }
}
