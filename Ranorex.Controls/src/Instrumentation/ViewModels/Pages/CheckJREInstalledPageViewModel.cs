/*
 * A wizard page that checks for a Java runtime on a BackgroundWorker. StartJRESearch runs
 * CheckIfJREInstalled off the calling thread. The service's callback then publishes a
 * GoToPageEvent, either to the JRE-not-found page or, through SearchCompleted, to the Android
 * settings page. IsSearching is set when the page is entered and cleared only on success.
 * Exceptions from the check are logged and swallowed.
 */
using System;
using System.ComponentModel;
using Ranorex.Controls.Instrumentation.Events;
using Ranorex.Controls.Instrumentation.Interfaces.Mobile;
using Ranorex.Mvvm.Commands;
using Ranorex.Libs.LightInject;
using Ranorex.Core.Repository;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using System.ComponentModel.Design;
using NLog;

namespace Ranorex.Controls.Instrumentation.ViewModels.Pages
{
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3260: \"non-derived \"private\" classes and records should be \"sealed\"\"", Justification = ".NET WinForms code.")]
  public class CheckJREInstalledPageViewModel : WizardPageViewModel
	{
        /// <summary>
        /// A plain auto-property raises no change notification, so SearchCompleted raises it by
        /// hand and OnMovedToThisPage sets it silently.
        /// </summary>
        public bool IsSearching { get; set; }
        #region Private Members
        private readonly IAndroidInstrumentationService _androidPrerequisitesService;
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        #endregion
        #region Worker
        private BackgroundWorker Worker { get; set; }
        #endregion

        public CheckJREInstalledPageViewModel()
        {
            _androidPrerequisitesService = Libs.Services.Locator.GetInstance<IAndroidInstrumentationService>();
            // Only DoWork is wired; all navigation happens inside the service callback rather than
            // in a completion handler.
            Worker = new BackgroundWorker();
            Worker.DoWork += Worker_DoWork;
            ShowBackButton = false;
            CurrentStep = WizardStep.ConfigurationStepTwo;
            DisplayName = Properties.Resources.InstrumentMobileDeviceHeaderText;
            HyperLinkText = Properties.Resources.InstrumentAndroidDevicesHyperLinkText;
            HyperLinkUrl = Core.Utils.Help.HelpKeywords.InstrumentationWizardAndroidLatest;
        }

        public override void OnMovedToThisPage()
        {
            IsSearching = true;
        }

        public void StartJRESearch()
        {
            // BackgroundWorker throws InvalidOperationException if this is called again while a
            // search is still running.
            Worker.RunWorkerAsync();
        }

        private void SearchCompleted()
        {
            IsSearching = false;
            OnPropertyChanged("IsSearching");
            // Passing false keeps the current page in the wizard's list, so moving back returns to
            // it.
            EventAggregator.GetEvent<GoToPageEvent>().Publish(new GoToPageEvent.GoToPageEventArgs(new InstrumentAndroidSettingsPageViewModel(), false));
        } 
        #region Background Worker

        void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            CheckIfJREInstalled();
        }
        #endregion

        #region Private Methods
        private void CheckIfJREInstalled() 
        {
            try
            {
                _androidPrerequisitesService.CheckJRE(() =>
                {
                    if (!_androidPrerequisitesService.JREInstalled)
                    {
                        // On this branch IsSearching stays true, because SearchCompleted is not
                        // called.
                        var page = new JRENotFoundPageViewModel();
                        EventAggregator.GetEvent<GoToPageEvent>().Publish(new GoToPageEvent.GoToPageEventArgs(page, false));
                    }
                    else
                    {
                        SearchCompleted();
                    }
                });
            }
            catch(Exception ex)
            {
                // No page change happens after an exception, so the wizard stays on this page.
                logger.Error(ex);
            }
        }    
        #endregion

    }
}
