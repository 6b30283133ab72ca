using System;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Messaging;
using Ranorex.Controls.Instrumentation.Workers;

namespace Ranorex.Controls
{
    internal partial class EdgeChromiumResultPage : WizardPageControl, IMessageSubscriber
    {
        /// Initializes a new instance of the <see cref="EdgeChromiumResultPage"/> wizard page.
        /// <param name="properties">The wizard properties.</param>
        public EdgeChromiumResultPage(EdgeChromiumOptions properties)
            : base(properties)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the properties of this wizard.
        /// </summary>
        /// <value>The properties of this wizard.</value>
        public EdgeChromiumOptions EdgeChromiumProperties
        {
            get { return (EdgeChromiumOptions)this.Properties; }
        }

        /// <summary><see cref="WizardPageControl.NextPage" /></summary>
        public override WizardPageControl NextPage
        {
            get
            {
                // This is the final page: there is no next page, and Finish is allowed.
                return null;
            }
        }

        /// <summary><see cref="WizardPageControl.CanFinish" /></summary>
        public override bool CanFinish
        {
            get { return true; }
        }

        /// <summary>
        ///  Receive message for result status of install or uninstall
        /// </summary>
        public void ReceiveMessage(Ranorex.Core.Messaging.Message msg)
        {
            // A worker thread may deliver messages; Invoke replays this call on the UI thread and
            // blocks the caller until it completes.
            if (this.InvokeRequired)
            {
                // Recall this method specifying the invoking thread.
                this.Invoke(new MethodInvoker(delegate { ReceiveMessage(msg); } ));
                return;
            }

            // A panel is shown only for Info or Error; other types hide both, while their text
            // still reaches the success label.
            panelSuccess.Visible = msg.MessageType == MessageTypes.Info;
            panelError.Visible = msg.MessageType == MessageTypes.Error;
            (msg.MessageType == MessageTypes.Error ? labelResultError : labelResultSuccess).Text = msg.MessageText;
        }

        private void ChromeResultPage_Load(object sender, EventArgs e)
        {
            // Passes true where the Chrome and Chromium result pages pass false. Subscribe before
            // Run so that no message is lost.
            var worker = new EdgeChromiumWorker(EdgeChromiumProperties, true);
            worker.RegisterSubscriber(this);
            worker.Run();
        }
    }
}
