/*
 * Shows an error page under a caller-given title and offers a command that opens the Ranorex
 * download archive page in the browser through the WebIO service.
 */
using System.Windows.Input;
using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Client.ViewModels;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public sealed class ErrorViewModel : PageViewModel, IErrorViewModel, IHideManageAgentsButton, IHideHomeButton
    {
        public ICommand CommandDownload
        {
            get { return commandDownload; }
        }

        private readonly DelegateCommand commandDownload;
        private IWebIO webIO = BaseServices.WebIO;
        public ErrorViewModel(string title)
        {
            Title = title;

            commandDownload = new DelegateCommand(Download);
        }
        
        /// <summary>
        /// Opens the download archive link through webIO.
        /// </summary>
        private void Download()
        {
            webIO.OpenWebsite(CommonUrls.LinkRanorexDownloadArchive);
        }
    }
}
