/*
 * Runs a page-supplied worker in the background and mirrors its messages and progress onto the
 * page's labels and progress bar. The constructor wires a BackgroundWorker whose start is tied to
 * the page's Load event. RunWorker subscribes the page to the worker for the run. Messages and
 * progress reports are marshalled back to the UI thread. The completion handler closes the run by
 * setting the final bar state and enabling Finish.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Messaging;

namespace Ranorex.Controls
{
    using Message = Ranorex.Core.Messaging.Message;
    using ProgressBar = System.Windows.Forms.ProgressBar;

    /// <summary>
    /// Last page of an instrumentation: runs the page's worker off the UI thread when the page is
    /// loaded, shows the worker's status, progress and result messages, and allows Finish once the
    /// worker has ended.
    /// </summary>
    internal abstract class WorkerResultPage : WizardPageControl, IMessageSubscriber
    {
        private readonly Label labelStatus;
        private readonly Label labelResult;
        private readonly ProgressBar progressBar;
        private readonly BackgroundWorker backgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Set by any Error message and never cleared, so one error makes the bar end at 0 even if
        /// a Success message follows it.
        /// </summary>
        private bool finished;
        private bool failed;

        protected WorkerResultPage(CommonOptions properties, string caption)
            : base(properties)
        {
            var labelCaption = new Label { Text = caption, AutoSize = true, Location = new Point(12, 12), Font = new Font(Font, FontStyle.Bold) };
            labelStatus = new Label { AutoSize = false, Location = new Point(12, 44), Size = new Size(440, 20) };
            progressBar = new ProgressBar { Location = new Point(12, 70), Size = new Size(440, 18), Style = ProgressBarStyle.Marquee };
            labelResult = new Label { AutoSize = false, Location = new Point(12, 100), Size = new Size(440, 120) };
            Controls.AddRange(new Control[] { labelCaption, labelStatus, progressBar, labelResult });

            backgroundWorker.DoWork += (s, e) => RunWorker();
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
            // RunWorkerAsync is called from Load on the UI thread, so RunWorkerCompleted is raised
            // there too, which lets the completion handler touch controls directly.
            Load += (s, e) => backgroundWorker.RunWorkerAsync();
        }

        /// <summary>Creates the worker that does the page's job; it is run once.</summary>
        internal abstract IWorker CreateWorker();

        public override bool CanFinish
        {
            get { return finished; }
        }

        public void ReceiveMessage(Message msg)
        {
            if (InvokeRequired)
            {
                // Invoke blocks the worker until the UI has applied the message, so messages are
                // shown in the order they were sent.
                Invoke(new MethodInvoker(() => ReceiveMessage(msg)));
                return;
            }

            switch (msg.MessageType)
            {
                case MessageTypes.Error:
                    failed = true;
                    labelResult.ForeColor = Color.FromArgb(192, 0, 0);
                    labelResult.Text = msg.MessageText;
                    break;
                case MessageTypes.Success:
                    labelResult.ForeColor = Color.FromArgb(66, 175, 111);
                    labelResult.Text = msg.MessageText;
                    break;
                default:
                    // Any type other than Error or Success only replaces the status line and
                    // leaves the result text unchanged.
                    labelStatus.Text = msg.MessageText;
                    break;
            }
        }

        private void RunWorker()
        {
            var worker = CreateWorker();
            worker.RegisterSubscriber(this);
            worker.ProgressChanged += worker_ProgressChanged;
            try
            {
                worker.Run();
            }
            finally
            {
                // Unhooking in finally also runs when Run throws; that exception then reaches the
                // completion handler as e.Error.
                worker.ProgressChanged -= worker_ProgressChanged;
                worker.UnregisterSubscriber(this);
            }
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // BeginInvoke does not block the worker. The first report turns the marquee into a
            // real bar, and out-of-range values are clamped, for example 130 shows 100 and -5
            // shows 0.
            BeginInvoke(new MethodInvoker(() =>
            {
                progressBar.Style = ProgressBarStyle.Continuous;
                progressBar.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
            }));
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // Runs on the UI thread, so failed is already set when the bar value is chosen
                // below.
                ReceiveMessage(new Message(MessageTypes.Error, e.Error.Message));
            }

            progressBar.Style = ProgressBarStyle.Continuous;
            progressBar.Value = failed ? 0 : 100;
            finished = true;
            // Tells the wizard that CanFinish has just turned true.
            OnStatusChanged(this, EventArgs.Empty);
        }
    }
}
