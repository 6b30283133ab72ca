using System;
using Ranorex.Core.Utils.Help;
using Ranorex.Mvvm;

namespace Ranorex.Controls.Instrumentation.ViewModels.Pages
{
    public abstract class WizardPageViewModel : ViewModel
    {
        public bool IsLastPage { get; set; }

        public virtual bool IsMoveNextValid { get; set; }
        public virtual WizardStep CurrentStep { get; set; }
        public virtual string DisplayName { get; set; }
        public virtual string HyperLinkText { get; set; }
        internal virtual HelpKeyword HyperLinkUrl { get; set; }
        public bool ShowBackButton { get; set; } = true;
        public bool ShowNextButton { get; set; } = true;
        public string NextButtonText { get; set; } = Properties.Resources.ButtonTextNext;
        public virtual bool IsMoveBackValid { get; set; } = true;

        public virtual void OnMovedToThisPage()
        {
        }

        public virtual void OnMovedToPreviousPage()
        {
        }

        public virtual void BeforeMoveToNextPage()
        {
            // Certain pages may want to perform some action before the user can move to the next page. 
        }

        public virtual Action BeforeMoveToNextPageCommand { get; set; }
        public virtual Action BeforeMoveBackCommand { get; set; }
        public virtual Action CustomHyperLinkCommand { get; set; }

        //Certain pages may want a programmatic way of opening the current hyperlink.
        //By logic this will be done on the current selected page. Avoids selecting the hyperlink through an event aggregator.
        public virtual void OpenHyperlink()
        {
            HelpService.ShowOnlineHelp(HyperLinkUrl);
        }
    }
}
