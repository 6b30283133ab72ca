/*
 * Provides the first wizard step, where the user picks a technology. The constructor disables the
 * Firefox, Chrome, Chromium and Edge Chromium choices when their worker reports no installation.
 * NextPage maps the checked radio button to a configuration page for that technology, built from
 * the shared Properties. The CheckedChanged handler unchecks the other choices and raises
 * StatusChanged so the hosting wizard recomputes its buttons. This page can never finish.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ranorex.Controls.Instrumentation.Workers;
using Ranorex.Core.Instrumentation;

namespace Ranorex.Controls
{
    using RadioButton = System.Windows.Forms.RadioButton;
    partial class SelectionPage: WizardPageControl
    {
        /// <summary>
        /// These are the seven choices the CheckedChanged handler unchecks when another one becomes
        /// checked; a button missing from this list would stay checked alongside the new choice.
        /// </summary>
        readonly List<RadioButton> buttonGroup = new List<RadioButton>();

        public SelectionPage( CommonOptions properties )
            : base( properties )
        {
            InitializeComponent();

            //enable or disable installed modules
            radioButtonFirefox.Enabled = FirefoxWorker.IsAnySupportedFirefoxInstalled();
            // Each worker is created only to query IsInstalled, and its result enables or disables
            // the matching button; Flex, Android and iOS are left enabled.
            radioButtonChrome.Enabled = new ChromeWorker(new ChromeOptions(), false).IsInstalled();
            radioButtonChromium.Enabled = new ChromiumWorker(new ChromiumOptions(), false).IsInstalled();
            radioButtonEdgeChromium.Enabled = new EdgeChromiumWorker( new EdgeChromiumOptions(), installAddonWithUiInteraction: true ).IsInstalled();

            buttonGroup.AddRange( new [] { radioButtonFlex, radioButtonFirefox, radioButtonChrome, radioButtonChromium, radioButtonEdgeChromium, radioButtonAndroid, radioButtonIos } );
        }

        public override WizardPageControl NextPage
        {
            // Every read builds a new page and a new options object, so two reads return different
            // instances. The first checked button in this order wins. With none checked the result
            // is null, which leaves Next disabled; the designer starts with Flex checked.
            get
            {
                if( radioButtonFlex.Checked )
                {
                    return new FlexConfigPage( new FlexOptions( Properties ) );
                }

                if( radioButtonFirefox.Checked )
                {
                    return new FirefoxConfigPage( new FireFoxOptions( Properties ) );
                }

                if( radioButtonChrome.Checked )
                {
                    return new ChromeConfigPage( new ChromeOptions( Properties ) );
                }
                if( radioButtonChromium.Checked )
                {
                    return new ChromiumConfigPage( new ChromiumOptions( Properties ) );
                }
                if (radioButtonEdgeChromium.Checked)
                {
                    return new EdgeChromiumConfigPage(new EdgeChromiumOptions(Properties));
                }

                if( radioButtonAndroid.Checked )
                {
                    return new AndroidWifiDeploymentPage( new AndroidOptions( Properties ) );
                }

                if( radioButtonIos.Checked )
                {
                    return new Instrumentation.IosActionPage( new IosOptions( Properties ) );
                }

                return null;
            }
        }

        /// <summary>
        /// A constant false keeps Finish disabled while this page is shown.
        /// </summary>
        public override bool CanFinish
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Unchecking the other buttons raises their CheckedChanged again, but those calls see
        /// Checked false and do nothing, so only the newly checked button reports the status
        /// change.
        /// </summary>
        private void radioButton_CheckedChanged( object sender, EventArgs e )
        {
            var radio = (RadioButton)sender;
            if( radio.Checked )
            {
                foreach( var button in buttonGroup )
                {
                    if( button != radio )
                    {
                        button.Checked = false;
                    }
                }

                OnStatusChanged( this, EventArgs.Empty );
            }
        }
    }

}
