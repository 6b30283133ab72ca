/*
 * Wizard page that chooses the mobile platform and builds the matching next page from the shared
 * options.
 */
using System;
using System.Windows.Forms;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.CmdLine;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Core.Repository;


namespace Ranorex.Controls.Instrumentation
{
    partial class MobileSelectionPage : WizardPageControl
    {
        public MobileSelectionPage(CommonOptions props)
            : base(props)
        {
            InitializeComponent();
        }

        public override WizardPageControl NextPage
        {
            get
            {
                // Android is checked first; with neither button checked there is no next page.
                // Each call builds a new page over new options made from Properties.
                if (radioButtonAndroid.Checked)
                {
                    return new AndroidWifiDeploymentPage(new AndroidOptions(Properties));
                }
                if (radioButtonIos.Checked)
                {
                    return new IosActionPage(new IosOptions(Properties));
                }
                return null;
            }
        }

        /// <summary>
        /// Choosing the platform is never the last step, so Finish stays off here.
        /// </summary>
        public override bool CanFinish
        {
            get { return false; }
        }

        private void radioButtonCheckedChanged(object sender, EventArgs e)
        {
            // Both buttons raise this, so checking either one lets the wizard ask for the next page.
            OnStatusChanged(this, EventArgs.Empty);
        }

    }
}
