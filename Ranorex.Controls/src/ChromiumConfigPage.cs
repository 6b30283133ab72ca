/*
 * Wizard page that asks whether to install or uninstall the Chromium add-on and hands the shared
 * options to the result page. Each read of ChromiumOptions copies the install button's state into
 * that options object, so the read in NextPage is what captures the user's choice.
 */
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;

namespace Ranorex.Controls
{
    internal partial class ChromiumConfigPage : WizardPageControl
    {
        public ChromiumConfigPage(ChromiumOptions properties):
            base(properties)
        {
            InitializeComponent();
            // Activation starts on, matching the install button that the designer checks by
            // default.
            this.ChromiumOptions.ActivateAddon = true;
        }

        /// <summary><see cref="WizardPageControl.NextPage" /></summary>
        public override WizardPageControl NextPage
        {
            get { return new ChromiumResultPage(ChromiumOptions); }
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
        public ChromiumOptions ChromiumOptions
        {
            get
            {
                var rv = ((ChromiumOptions)Properties);
                rv.ActivateAddon = rbInstall.Checked;
                return rv;
            }
        }

    }
}
