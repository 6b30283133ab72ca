/*
 * Wizard page for choosing whether to install or uninstall the Firefox add-on. The choice is
 * written into the shared FireFoxOptions on each read of FireFoxProperties, and NextPage passes
 * that same object to the result page.
 */
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;

namespace Ranorex.Controls
{
    internal partial class FirefoxConfigPage : WizardPageControl
    {
        public FirefoxConfigPage(FireFoxOptions properties):
            base(properties)
        {
            InitializeComponent();
            // This goes through the getter, so the flag is first synced to the install button,
            // checked by default, and then set true.
            FireFoxProperties.ActivateAddonNew = true;
        }

        /// <summary><see cref="WizardPageControl.NextPage" /></summary>
        public override WizardPageControl NextPage
        {
            get { return new FirefoxResultPage(FireFoxProperties); }
        }

        /// <summary><see cref="WizardPageControl.CanFinish" /></summary>
        public override bool CanFinish
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the firefox properties.
        /// </summary>
        /// <value>The firefox properties.</value>
        public FireFoxOptions FireFoxProperties
        {
            get
            {
                var options = ((FireFoxOptions)Properties);
                options.ActivateAddonNew = rbInstall.Checked;
                return options;
            }
        }
    }
}
