/*
 * Drives the Agent's main window. On construction it shows either the first-run wizard or the main
 * page, and it installs the ShowPage and minimize-to-tray app commands. The wizard works on a
 * WizardData copy of name and port: finishing it writes them to config and turns the wizard off,
 * while cancelling discards them. Either way navigation is cleared and one cached main page is
 * pushed, so the running Agent survives later wizard visits.
 */
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Components.Domain;
using Ranorex.Dex.Common.Util;
using System;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    /// <summary>
    /// A viewmodel for the Agents main window.
    /// </summary>
    internal sealed class AgentMainWindowViewModel : PageNavigationViewModel, IAgentMainWindowViewModel
    {
        #region Fields, properties

        private readonly IAgentFactory factory;
        private readonly IAgentConfig config;
        private readonly IPathService pathService;

        
        #endregion
        
        #region Commands
        private System.Windows.Input.ICommand showMinimizeWarning;
        #endregion

        #region Relationships
        private AgentMainPageViewModel mainPage;
        #endregion

        public string Title => base.CurrentPage.Title;

        #region Lifecycle
        public AgentMainWindowViewModel(
                IAgentFactory agentFactory,
                IAgentConfig config,
                IPathService pathService)
        {
            this.pathService = pathService.CheckNotNull(nameof(pathService));
            this.factory = agentFactory.CheckNotNull(nameof(agentFactory));
            this.config = config.CheckNotNull(nameof(config));

            // Replaces the global ShowPage command, so the main page's change-config command opens
            // a wizard here.
            AppCommands.ShowPage = new DelegateCommand<PageSelection>(ShowPage);
            showMinimizeWarning = new DelegateCommand(showMinimizeWarningArg =>
            {
                if (this.config.ShowMinimizeDialog)
                    AppCommands.ShowMinimizeWarning.Execute(this.config);
            });
            AppCommands.OnMinimizeToTray.RegisterCommand(showMinimizeWarning);

            PushFirstRunWizard();
        }

        void ShowPage(PageSelection page)
        {
            PushWizard(page);
        }

        void PushFirstRunWizard()
        {
            if (IsFirstStart)
            {
                PushWizard(PageSelection.Wizard);
            }
            else
            {
                PushAgentUI();
            }
        }

        /// <summary>
        /// Each call creates a fresh wizard seeded from the current config name and port.
        /// </summary>
        void PushWizard(PageSelection pages = PageSelection.Wizard)
        {
            var wizard = new FirstRunWizardViewModel(new WizardData
            {
                AgentName = config.Name.Value,
                AgentApiPort = config.ApiPort.Value,
            },
            config,
            pages);

            wizard.WizardFinished = (WizardData data) =>
            {
                SaveWizardDataToConfig(data);
                PushAgentUI();
            };
            wizard.WizardCanceled = () => PushAgentUI();

            Push(wizard);
        }

        void SaveWizardDataToConfig(WizardData data)
        {
            config.Name = new Name(data.AgentName);
            config.ApiPort = new Port(data.AgentApiPort);
            // Clearing ShowWizard makes IsFirstStart false from here on.
            config.ShowWizard = false;
        }

        /// <summary>
        /// Env var is here for E2E tests.
        /// </summary>
        bool IsFirstStart => config.ShowWizard &&
                             Environment.GetEnvironmentVariable("RANOREX_NO_WIZARD") != "1";

        void PushAgentUI()
        {
            ClearNavigationStack();
            Push(GetMainPage());
        }

        /// <summary>
        /// The main page and its Agent are created once; later calls only push the config name into
        /// it, which also renames the running Agent.
        /// </summary>
        private AgentMainPageViewModel GetMainPage()
        {
            if (mainPage is null)
            {
                mainPage = new AgentMainPageViewModel(config, factory, pathService);
            }
            else
            {
                mainPage.AgentDisplayName = config.Name.Value;
            }
            return mainPage;
        }

        void Push(IPageViewModel model)
        {
            // ClearHistoryAndPush replaces the history, and Title is re-raised because it follows
            // CurrentPage.
            base.Push(model, ViewPopMode.ClearHistoryAndPush);
            OnPropertyChanged(nameof(Title));
        }
        #endregion
    }
}
