/*
 * Shows a header, a progress bar and a status line while a task reports progress, then hands
 * control back through OnFinished. Init styles the page and stores the confirmation text.
 * OnProgressChanged then updates the bar and the text, and at 100 it either calls OnFinished
 * directly or shows the confirmation with a Continue button whose click calls OnFinished.
 * ShowFailure instead shows the message in red and reveals Continue, plus an optional error icon
 * that opens the exception details. Progress and failure updates run on the UI thread through
 * Invoke, so callers may report from a worker thread.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Ranorex.Controls.Components;
using Ranorex.Controls.Infrastructure;

namespace Ranorex.Controls.Views.NewRecording.Pages
{
    using Button = System.Windows.Forms.Button;
    using ProgressBar = System.Windows.Forms.ProgressBar;
    using ToolTip = System.Windows.Forms.ToolTip;
    class ProgressPage : UserControl
    {
        public ProgressPage()
        {
            // No-op default so progress and Continue can call it before a handler is assigned.
            OnFinished = () => { };
            InitializeComponent();
        }

        public Action OnFinished { get; set; }

        /// <summary>
        /// Applies styling and resets the status text. A null or empty confirmation makes reaching
        /// 100 finish at once, with no Continue step.
        /// </summary>
        public void Init(string text, string confirmation, 
                        ILayoutStyle style)
        {
            // The header takes its look from the style itself, while the status label reads its
            // colour and font by key; errorColor stays an empty Color until this runs.
            style.Apply(lHeader);
            lText.ForeColor = style.Resolve<Color>("HintTextColor");
            lText.Font = style.Resolve<Font>("HintTextFont");
            errorColor = style.Resolve<Color>("RanorexRed");

            lHeader.Text = text;
            // Clears the status text so no message from an earlier run shows before the first
            // progress update.
            lText.Text = string.Empty;
            this.confirmation = confirmation;
        }

        public void ShowLink(string link)
        {
            lLink.Visible = true;
            lLink.Text = link;
            // The URL goes into the link's LinkData, where lLink_LinkClicked reads it back.
            var l = new LinkLabel.Link() { LinkData = link };
            lLink.Links.Add(l);
        }

        /// <summary>
        /// Handles a progress update
        /// </summary>
        /// <param name="progress">Percentage value from 0 to 100</param>
        /// <param name="msg">Descriptive text about the progress step</param>
        public void OnProgressChanged(int progress, string msg)
        {
            // Value throws if progress is outside the bar's range. Every call at 100 or more fires
            // completion again.
            Action setProgress = () =>
            {
                progressBar.Value = progress;
                lText.Text = msg;
                
                if (progress >= 100)
                {
                    // For example, progress 100 with confirmation "Done" fills the bar and shows
                    // msg, then replaces it with "Done" and shows Continue, so OnFinished waits
                    // for that click.
                    if(string.IsNullOrEmpty(confirmation))
                        OnFinished();
                    else
                        ShowConfirmation();
                }
            };

            // Invoke blocks the worker thread until the UI update and any OnFinished handler have
            // run.
            if (InvokeRequired)
                Invoke(setProgress);
            else
                setProgress();
        }

        internal void ShowFailure(string message, Exception exc)
        {
            Action showFailure = () =>
            {
                btnContinue.Visible = true;
                lText.Text = message;
                // The red colour stays until Init styles the text again.
                lText.ForeColor = errorColor;
                // The icon appears only when an exception is passed; the message shows either way.
                pbErrorIcon.Visible = exc != null;
                // The Tag keeps the exception for the icon's click handler. With no exception the
                // icon is hidden and the click does nothing.
                pbErrorIcon.Tag = exc;
                new ToolTip().SetToolTip(pbErrorIcon, "Click to show detailed error.");
            };

            if (InvokeRequired)
                Invoke(showFailure);
            else
                showFailure();            
        }

        private void ShowConfirmation()
        {
            // Overwrites the message that the 100 progress update just set; it runs only inside
            // setProgress, so it is already on the UI thread.
            btnContinue.Visible = true;
            lText.Text = confirmation;
        }

        private void btnContinue_Click(object sender, EventArgs e)
        {
            // Continue is shown both after a confirmation and after a failure, so in either case
            // the click ends the page through OnFinished.
            OnFinished();
        }

        private void lLink_LinkClicked(object sender, 
                                        LinkLabelLinkClickedEventArgs e)
        {
            // A LinkData that is not a string gives null and is skipped by the check below.
            var url = e.Link.LinkData as string;

            // On .NET, shell execution must be on to open a URL in the default handler.
            if (!string.IsNullOrWhiteSpace(url))
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

        private void pbErrorIcon_Click(object sender, 
                                            EventArgs e)
        {
            var exc = pbErrorIcon.Tag as Exception;
            if(exc != null)
            {
                var dlg = new ExceptionDetailDialog(exc);
                // The dialog is modal and owned by this page, so the page stays blocked until the
                // dialog closes.
                dlg.ShowDialog(this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ProgressPage));
            progressBar = new ProgressBar();
            lHeader = new Label();
            lText = new Label();
            btnContinue = new Button();
            lLink = new LinkLabel();
            pbErrorIcon = new PictureBox();
            ((ISupportInitialize)pbErrorIcon).BeginInit();
            SuspendLayout();
            // 
            // progressBar
            // 
            resources.ApplyResources(progressBar, "progressBar");
            progressBar.Name = "progressBar";
            progressBar.Step = 1;
            progressBar.Style = ProgressBarStyle.Continuous;
            // 
            // lHeader
            // 
            resources.ApplyResources(lHeader, "lHeader");
            lHeader.Name = "lHeader";
            // 
            // lText
            // 
            resources.ApplyResources(lText, "lText");
            lText.Name = "lText";
            // 
            // btnContinue
            // 
            resources.ApplyResources(btnContinue, "btnContinue");
            btnContinue.Name = "btnContinue";
            btnContinue.UseVisualStyleBackColor = true;
            btnContinue.Click += new EventHandler(btnContinue_Click);
            // 
            // lLink
            // 
            lLink.ActiveLinkColor = Color.FromArgb(63, 169, 245);
            resources.ApplyResources(lLink, "lLink");
            lLink.LinkBehavior = LinkBehavior.HoverUnderline;
            lLink.LinkColor = Color.FromArgb(63, 169, 245);
            lLink.Name = "lLink";
            lLink.TabStop = true;
            lLink.VisitedLinkColor = Color.FromArgb(43, 108, 177);
            lLink.LinkClicked += new LinkLabelLinkClickedEventHandler(lLink_LinkClicked);
            // 
            // pbErrorIcon
            // 
            resources.ApplyResources(pbErrorIcon, "pbErrorIcon");
            pbErrorIcon.ErrorImage = Images.Recorder_StatusWarning16;
            pbErrorIcon.Image = Images.Recorder_StatusWarning16;
            pbErrorIcon.InitialImage = Images.Recorder_StatusWarning16;
            pbErrorIcon.Name = "pbErrorIcon";
            pbErrorIcon.TabStop = false;
            pbErrorIcon.Click += new EventHandler(pbErrorIcon_Click);
            // 
            // ProgressPage
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pbErrorIcon);
            Controls.Add(lLink);
            Controls.Add(btnContinue);
            Controls.Add(lText);
            Controls.Add(lHeader);
            Controls.Add(progressBar);
            Name = "ProgressPage";
            ((ISupportInitialize)pbErrorIcon).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private string confirmation;
        private Color errorColor;

        private IContainer components;
        private ProgressBar progressBar;
        private Label lHeader;
        private Label lText;
        private Button btnContinue;
        private LinkLabel lLink;
        private PictureBox pbErrorIcon;
    }
}
