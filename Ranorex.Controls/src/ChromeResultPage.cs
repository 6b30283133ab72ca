using System;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Messaging;
using Ranorex.Controls.Instrumentation.Workers;

namespace Ranorex.Controls
{
    internal partial class ChromeResultPage : WizardPageControl, IMessageSubscriber
    {
        /// Initializes a new instance of the <see cref="ChromeResultPage"/> wizard page.
        /// <param name="properties">The wizard properties.</param>
        public ChromeResultPage(ChromeOptions properties)
            : base(properties)
        {
            // InitializeComponent must run first, because the Load handler it wires up starts the
            // worker that reports to this page.
            InitializeComponent();
        }

        /// <summary>
        /// Gets the properties of this wizard.
        /// </summary>
        /// <value>The properties of this wizard.</value>
        public ChromeOptions ChromeProperties
        {
            get { return (ChromeOptions)this.Properties; }
        }

        /// <summary><see cref="WizardPageControl.NextPage" /></summary>
        public override WizardPageControl NextPage
        {
            get
            {
                // This is the last page: there is no next page, and Finish stays enabled.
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
            // Worker messages can arrive off the UI thread; Invoke reruns this call on the page's
            // thread and blocks the sender until it returns.
            if (this.InvokeRequired)
            {
                // Recall this method specifying the invoking thread.
                this.Invoke(new MethodInvoker(delegate { ReceiveMessage(msg); } ));
                return;
            }

            // Info shows only the success panel and Error only the error panel; any other type
            // hides both, though its text still goes to the success label.
            panelSuccess.Visible = msg.MessageType == MessageTypes.Info;
            panelError.Visible = msg.MessageType == MessageTypes.Error;
            (msg.MessageType == MessageTypes.Error ? labelResultError : labelResultSuccess).Text = msg.MessageText;
        }

        private void ChromeResultPage_Load(object sender, EventArgs e)
        {
            var worker = new ChromeWorker(ChromeProperties, false);
            // Subscribe before Run so that messages sent during the run reach this page.
            worker.RegisterSubscriber(this);
            worker.Run();
        }
    }
}
