/*
 * When the page is entered, it starts browser instrumentation through the browser instrumentation
 * service and exposes a Browsers collection for binding.
 */
using System.Collections.ObjectModel;
using Humanizer;
using Ranorex.Controls.Instrumentation.Interfaces;
using Ranorex.Controls.Instrumentation.Models;
using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.RecordItems;
using Ranorex.Mvvm;

namespace Ranorex.Controls.Instrumentation.ViewModels.Pages
{
	public class InstrumentBrowserFinalPageViewModel : WizardPageViewModel
    {
        private readonly IBrowsersInstrumentationService _instrumentationService;

        public override void OnMovedToThisPage()
        {
            // Runs on every entry into the page, so going back and forward again runs the
            // instrumentation again.
            _instrumentationService.RunInstrumentation();
        }

        public ObservableCollection<BrowserInfo> Browsers { get; }
	}
}
