/*
 * Page view model whose one command opens the agent download archive page in the browser. The
 * shared web IO service is used for this.
 */
using System.Windows.Input;

using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common.Util;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public sealed class DownloadAgentViewModel : PageViewModel, IDownloadAgentViewModel, IHideManageAgentsButton, IHideHomeButton
    {
        private readonly DelegateCommand commandDownloadAgent;

        /// <summary>
        /// Download the remote agent installation
        /// </summary>
        public ICommand CommandDownloadAgent
        {
            get { return commandDownloadAgent; }
        }

        /// <summary>
        /// The field is initialized from the shared service before the constructor body runs.
        /// </summary>
        private IWebIO webIO = BaseServices.WebIO;

        public DownloadAgentViewModel()
        {
            this.Title = Localization.Panel.AgentsTitle;
            commandDownloadAgent = new DelegateCommand(DownloadAgent);
        }

        /// <summary>
        /// Invoked by command DownloadAgent
        /// </summary>
        private void DownloadAgent()
        {
            webIO.OpenWebsite(CommonUrls.LinkRanorexDownloadArchive);
        }
    }
}
