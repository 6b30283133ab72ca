/*
 * Wizard page that lets the user install or uninstall Edge Chromium support and hands the shared
 * options to the result page.
 */
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;

namespace Ranorex.Controls
{
    internal partial class EdgeChromiumConfigPage : WizardPageControl
    {
        public EdgeChromiumConfigPage(EdgeChromiumOptions properties):
            base(properties)
        {
            InitializeComponent();
        }

        /// <summary><see cref="WizardPageControl.NextPage" /></summary>
        public override WizardPageControl NextPage
        {
            get { return new EdgeChromiumResultPage(ChromiumOptions); }
        }

        /// <summary><see cref="WizardPageControl.CanFinish" /></summary>
        public override bool CanFinish
        {
            // The wizard cannot finish here; finishing is offered only on the result page.
            get { return false; }
        }

        /// <summary>
        /// Gets the chromium properties.
        /// </summary>
        /// <value>The chromium properties.</value>
        public EdgeChromiumOptions ChromiumOptions
        {
            get
            {
                var rv = ((EdgeChromiumOptions)Properties);
                // A checked install button gives MessageHostAndExtension, otherwise UninstallAll.
                // The constructor sets no mode, so the mode is written only when this getter runs,
                // as it does in NextPage.
                rv.InstallMode = rbInstall.Checked ? EdgeChromiumOptions.InstallModes.MessageHostAndExtension : EdgeChromiumOptions.InstallModes.UninstallAll;
                return rv;
            }
        }

    }
}
