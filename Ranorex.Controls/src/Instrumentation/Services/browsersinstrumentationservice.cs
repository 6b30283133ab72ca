/*
 * Detects which of four browsers (Chromium, Firefox, Chrome and Edge) are present and carry the
 * extension, and runs install or uninstall workers for them. Reading Browsers builds the entries
 * once, and each entry sets its BrowserInfo status by probing. Callers then mark entries
 * ToBeInstalled or ToBeUninstalled on the returned objects, which are the same instances held
 * here, and call RunInstrumentation. Each worker gets its entry registered as a message subscriber
 * before it runs, so Error and Success messages update that entry's status. Browsers must be read
 * before RunInstrumentation, because until then the list is empty and nothing runs.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Controls.Instrumentation.Enums;
using Ranorex.Controls.Instrumentation.Interfaces;
using Ranorex.Controls.Instrumentation.Models;
using Ranorex.Controls.Instrumentation.Workers;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Messaging;

namespace Ranorex.Controls.Instrumentation.Services
{
    public class BrowsersInstrumentationService : IBrowsersInstrumentationService
    {
        /// <summary>
        /// Filled only by CreateBrowsers, in the order Chromium, Firefox, Chrome, Edge, and never
        /// cleared afterwards.
        /// </summary>
        private readonly List<BrowserData> _browsers;

        public BrowsersInstrumentationService()
        {
            _browsers = new List<BrowserData>();
        }

        public List<BrowserInfo> Browsers
        {
            get
            {
                // Every read calls CreateBrowsers, but probing happens only on the first read, so
                // later reads do not refresh detection results.
                CreateBrowsers();
                // Returns a new list each time, but of the same BrowserInfo references
                // (BrowserInfo must be a reference type, since its properties are assigned through
                // a getter), so status changes made by the caller are what Run later sees.
                return _browsers.Select(x => x.BrowserDescription).ToList();
            }
        }

        public void RunInstrumentation()
        {
            // Iterates the stored entries in list order; each entry decides for itself whether it
            // has work to do.
            foreach (var browser in _browsers)
                browser.Run();
        }

        private void CreateBrowsers()
        {
            // Guard that makes browser creation and probing one-time for the life of the service.
            if (_browsers.Any())
                return;

            var browserChromium = new BrowserDataChromium();
            var browserFireFox = new BrowserDataFireFox();
            var browserChrome = new BrowserDataChrome();
            var browserEdge = new BrowserDataEdge();

            _browsers.Add(browserChromium);
            _browsers.Add(browserFireFox);
            _browsers.Add(browserChrome);
            _browsers.Add(browserEdge);

            // Probing runs only after all four entries are added; each call sets CurrentStatus and
            // Selected.
            foreach (var browser in _browsers)
                browser.UpdateBrowserStatus();
        }
    }

    /// <summary>
    /// Pairs one browser's BrowserInfo with the worker that changes it; subclasses supply detection
    /// and the installer.
    /// </summary>
    internal abstract class BrowserData : IMessageSubscriber
    {
        public IWorker BrowserWorker { get; protected set; }

        public BrowserInfo BrowserDescription { get; private set; }

        public abstract void UpdateBrowserStatus();

        public void ReceiveMessage(Message msg)
        {
            // On Error only InstrumentationStatus changes; CurrentStatus stays ToBeInstalled or
            // ToBeUninstalled, so a later Run repeats the same action.
            if (msg.MessageType == MessageTypes.Error)
            {
                BrowserDescription.InstrumentationStatus = InstrumentationStatus.Fail;
                return;
            }

            if (msg.MessageType == MessageTypes.Success)
            {
                // Success completes the pending transition: ToBeInstalled becomes
                // AlreadyInstrumented with Success, and ToBeUninstalled becomes NotInstalled with
                // Removed; any other status or message type is left as is.
                if (BrowserDescription.CurrentStatus == BrowserStatus.ToBeInstalled)
                {
                    BrowserDescription.InstrumentationStatus = InstrumentationStatus.Success;
                    BrowserDescription.CurrentStatus = BrowserStatus.AlreadyInstrumented;
                }

                else if (BrowserDescription.CurrentStatus == BrowserStatus.ToBeUninstalled)
                {
                    BrowserDescription.InstrumentationStatus = InstrumentationStatus.Removed;
                    BrowserDescription.CurrentStatus = BrowserStatus.NotInstalled;
                }
            }
        }


        public BrowserData()
        {
            // Stays null until RunInstaller creates a worker.
            BrowserWorker = null;
            BrowserDescription = new BrowserInfo();
        }

        public void Run()
        {
            // Only the two pending states trigger work; NotDetected, NotInstalled and
            // AlreadyInstrumented entries are skipped.
            if (BrowserDescription.CurrentStatus == BrowserStatus.ToBeInstalled ||
                BrowserDescription.CurrentStatus == BrowserStatus.ToBeUninstalled)
            {
                RunInstaller();
            }
        }

        /// <summary>
        /// Implementations build a worker from options derived from CurrentStatus, register this
        /// entry with it, and then run it.
        /// </summary>
        protected abstract void RunInstaller();
    }

    internal class BrowserDataFireFox : BrowserData
    {
        public override void UpdateBrowserStatus()
        {
            // Firefox is probed through static checks, not through a worker instance.
            if (!FirefoxWorker.IsAnySupportedFirefoxInstalled())
            {
                BrowserDescription.CurrentStatus = BrowserStatus.NotDetected;
            }
            else
            {
                BrowserDescription.CurrentStatus = FirefoxWorker.IsExtensionInstalled()
                                                       ? BrowserStatus.AlreadyInstrumented
                                                       : BrowserStatus.NotInstalled;
            }
            // Selected reflects whether the extension is already there, so NotDetected and
            // NotInstalled both give false.
            BrowserDescription.Selected = (BrowserDescription.CurrentStatus == BrowserStatus.AlreadyInstrumented);
        }


        protected override void RunInstaller()
        {
            var worker = new FireFoxOptions();
            // For uninstall the option is left at its default, which is what separates the two
            // actions.
            if (BrowserDescription.CurrentStatus == BrowserStatus.ToBeInstalled)
            {
                worker.ActivateAddonNew = true;
            }
            // The cast throws if the worker is not an IMessagePublisher; registration comes before
            // Run so messages raised during Run reach ReceiveMessage.
            BrowserWorker = new FirefoxWorker(worker);
            ((IMessagePublisher)BrowserWorker).RegisterSubscriber(this);
            BrowserWorker.Run();
        }
    }


    internal class BrowserDataEdge : BrowserData
    {
        public override void UpdateBrowserStatus()
        {
            // A worker with default options is built here only to query installation state.
            var worker = new EdgeChromiumWorker(new EdgeChromiumOptions(), true);

            if (!worker.IsInstalled())
            {
                BrowserDescription.CurrentStatus = BrowserStatus.NotDetected;
            }
            else
            {
                BrowserDescription.CurrentStatus = worker.IsExtensionInstalled()
                                                       ? BrowserStatus.AlreadyInstrumented
                                                       : BrowserStatus.NotInstalled;
            }
            BrowserDescription.Selected = (BrowserDescription.CurrentStatus == BrowserStatus.AlreadyInstrumented);
        }


        protected override void RunInstaller()
        {
            var opts = new EdgeChromiumOptions();
            // ToBeInstalled selects MessageHostAndExtension; any other status, which in practice
            // is ToBeUninstalled because Run filters the rest, selects UninstallAll.
            opts.InstallMode = BrowserDescription.CurrentStatus == BrowserStatus.ToBeInstalled ?
                EdgeChromiumOptions.InstallModes.MessageHostAndExtension : EdgeChromiumOptions.InstallModes.UninstallAll;

            BrowserWorker = new EdgeChromiumWorker(opts, true);
            ((IMessagePublisher)BrowserWorker).RegisterSubscriber(this);
            BrowserWorker.Run();
        }
    }

    internal class BrowserDataChromium : BrowserData
    {
        public override void UpdateBrowserStatus()
        {
            // Detection uses a throwaway worker with default options.
            var worker = new ChromiumWorker(new ChromiumOptions(), false);

            if (!worker.IsInstalled())
            {
                BrowserDescription.CurrentStatus = BrowserStatus.NotDetected;
            }
            else
            {
                BrowserDescription.CurrentStatus = worker.IsExtensionInstalled()
                                                       ? BrowserStatus.AlreadyInstrumented
                                                       : BrowserStatus.NotInstalled;
            }
            BrowserDescription.Selected = (BrowserDescription.CurrentStatus == BrowserStatus.AlreadyInstrumented);
        }


        protected override void RunInstaller()
        {
            var opts = new ChromiumOptions();
            // ActivateAddon is set only on install; an uninstall keeps the default options.
            if (BrowserDescription.CurrentStatus == BrowserStatus.ToBeInstalled)
            {
                opts.ActivateAddon = true;
            }
           
            BrowserWorker = new ChromiumWorker(opts, false);
            ((IMessagePublisher)BrowserWorker).RegisterSubscriber(this);
            BrowserWorker.Run();
        }
    }

    internal class BrowserDataChrome : BrowserData
    {
        public override void UpdateBrowserStatus()
        {
            var worker = new ChromeWorker(new ChromeOptions(), false);

            if (!worker.IsInstalled())
            {
                BrowserDescription.CurrentStatus = BrowserStatus.NotDetected;
            }
            else
            {
                BrowserDescription.CurrentStatus = worker.IsExtensionInstalled()
                                                       ? BrowserStatus.AlreadyInstrumented
                                                       : BrowserStatus.NotInstalled;
            }
            BrowserDescription.Selected = (BrowserDescription.CurrentStatus == BrowserStatus.AlreadyInstrumented);
        }

        protected override void RunInstaller()
        {
            var worker = new ChromeOptions();
            // The same install-only flag pattern as Chromium, applied to Chrome options.
            if (BrowserDescription.CurrentStatus == BrowserStatus.ToBeInstalled)
            {
                worker.ActivateAddon = true;
            }
            BrowserWorker = new ChromeWorker(worker, false);
            ((IMessagePublisher)BrowserWorker).RegisterSubscriber(this);
            BrowserWorker.Run();
        }
    }
}
