/*
 * Assembles the agent's wizard on the PageNavigationViewModel base. The constructor stores the
 * shared WizardData and config, creates the cancel command, and then builds one of three
 * navigations chosen by PageSelection. Pages after the first are registered as factories keyed by
 * the preceding page type. The last page's next action passes the same data object the pages
 * edited to WizardFinished. NextText labels the next button from the current page's type, and
 * cancel is allowed only in the single-page config edit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using NLog;

using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Client.Common;

using Ranorex.Dex.Client.Agent.Logic.ViewModels;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    internal sealed partial class FirstRunWizardViewModel : PageNavigationViewModel, IFirstRunWizardViewModel
    {
        #region Attributes
        /// <summary>
        /// Maps a page type to the label shown on the next button instead of the default; only the
        /// build methods fill it.
        /// </summary>
        private readonly Dictionary<Type, string> customNextText = new Dictionary<Type, string>();
        #endregion
        #region Constructors
        public FirstRunWizardViewModel(WizardData initialData, IAgentConfig agentConfig, PageSelection pages = PageSelection.Wizard)
        {
            data = initialData;
            config = agentConfig;
            // The can-execute predicate reads allowCancel on each query, so it picks up the value
            // that BuildPageNavigation sets afterwards.
            commandCancel = new DelegateCommand(() => { WizardCanceled(); }, () => allowCancel);
            BuildPageNavigation(pages);
        }

        #endregion

        #region Methods
        private void BuildPageNavigation(PageSelection pages = PageSelection.Wizard)
        {
            switch (pages)
            {
                case PageSelection.ChangeQuota:
                {
                    BuildSelectServerNavigation();
                    break;
                }
                case PageSelection.AgentConfig:
                {
                    BuildChangeAgentConfigNavigation();
                    break;
                }
                // Wizard, and any value not listed above, builds the full first-run sequence.
                default:
                {
                    BuildAllPageNavigation();
                    break;
                }
            }
        }

        /// <summary>
        /// Single-page flow: the config page is the only page, its next button reads Ok and
        /// finishes with the edited data, and cancel is permitted.
        /// </summary>
        private void BuildChangeAgentConfigNavigation()
        {
            allowCancel = true;
            Push(new AgentConfigViewModel(data));
            RegisterNextActionAfter<AgentConfigViewModel>(() => WizardFinished(data));
            customNextText[typeof(AgentConfigViewModel)] = "Ok";
        }
        /// <summary>
        /// Full sequence: welcome, agent config, runtime install, then checklist, with cancel
        /// disabled. The checklist page receives the agent config rather than the wizard data.
        /// </summary>
        private void BuildAllPageNavigation()
        {
            allowCancel = false;
            Push(new AgentWelcomeViewModel());
            RegisterNextPageAfter<AgentWelcomeViewModel>(() => new AgentConfigViewModel(data));
            RegisterNextPageAfter<AgentConfigViewModel>(() => new InstallRuntimeViewModel());
            RegisterNextPageAfter<InstallRuntimeViewModel>(() => new AgentCheckListViewModel(config));
            RegisterNextActionAfter<AgentCheckListViewModel>(() => WizardFinished(data));
            customNextText[typeof(AgentCheckListViewModel)] = "Finish";
        }
        #endregion

        #region Properties
        public string Title => Localization.FirstRunWizard.TitleFirstRun;
        /// <summary>
        /// The no-op defaults make finishing or cancelling harmless before a handler is assigned.
        /// The private getters mean only this class can invoke them.
        /// </summary>
        public Action<WizardData> WizardFinished { private get; set; } = _ => { };
        public Action WizardCanceled { private get; set; } = () => { };
        private bool allowCancel { get; set; }
        public ICommand CommandCancel => commandCancel;
        private readonly ICommand commandCancel;
        private readonly WizardData data;
        private readonly IAgentConfig config;

        public string NextText
        {
            get
            {
                // The lookup uses the current page's runtime type. For example, on the checklist
                // page of the full wizard this returns Finish, and on the welcome page it returns
                // Next.
                if( customNextText.ContainsKey( CurrentPage.GetType() ) )
                {
                    return customNextText[CurrentPage.GetType()];
                }
                return "Next";
            }
        }

        #endregion
    }
}
