using System;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Messaging;
using Ranorex.Controls.Instrumentation.Workers;

namespace Ranorex.Controls
{
    internal partial class ChromiumResultPage : WizardPageControl, IMessageSubscriber
    {
        /// Initializes a new instance of the <see cref="ChromiumResultPage"/> wizard page.
        /// <param name="properties">The wizard properties.</param>
        public ChromiumResultPage(ChromiumOptions properties)
            : base(properties)
        {
            // InitializeComponent wires the Load handler that starts the worker, so it must run
            // before the page is shown.
            InitializeComponent();
        }

        /// <summary>
        /// Gets the properties of this wizard.
        /// </summary>
        /// <value>The properties of this wizard.</value>
        public ChromiumOptions ChromiumProperties
        {
            get { return (ChromiumOptions)this.Properties; }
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
            // Messages may come from a worker thread; Invoke marshals this call onto the UI thread
            // and waits for it to finish.
            if (this.InvokeRequired)
            {
                // Recall this method specifying the invoking thread.
                this.Invoke(new MethodInvoker(delegate { ReceiveMessage(msg); } ));
                return;
            }

            // Only Info or Error shows a panel; any other type hides both, yet its text is written
            // to the success label.
            panelSuccess.Visible = msg.MessageType == MessageTypes.Info;
            panelError.Visible = msg.MessageType == MessageTypes.Error;
            (msg.MessageType == MessageTypes.Error ? labelResultError : labelResultSuccess).Text = msg.MessageText;
        }

        private void ChromeResultPage_Load(object sender, EventArgs e)
        {
            var worker = new ChromiumWorker(ChromiumProperties, false);
            // Register before Run so that no message sent by the run is missed.
            worker.RegisterSubscriber(this);
            worker.Run();
        }
    }
}
