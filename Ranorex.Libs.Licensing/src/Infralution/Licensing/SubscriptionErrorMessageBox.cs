/*
 * Shows an error message with a single link and an OK button in a fixed dialog sized to the
 * message. The link covers the whole link text and carries the URL. When the link is clicked, the
 * URL is opened through the shell and the dialog then closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infralution.Licensing
{
    public class SubscriptionErrorMessageBox : Form
    {
        private Label labelMessage;
        private LinkLabel linkLabelSupport;
        private Button buttonOK;

        public SubscriptionErrorMessageBox(string message, string linkText, string linkUrl, string titleText)
        {
            InitializeComponent();
            labelMessage.Text = message;
            // Sizing runs after the message is set, so the auto-sized label is measured with the
            // real text.
            AdjustFormSize();
            linkLabelSupport.Text = linkText;
            linkLabelSupport.Links.Add(0, linkText.Length, linkUrl);
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = titleText;
        }

        void AdjustFormSize()
        {
            labelMessage.MaximumSize = new Size(400, 0);
            labelMessage.AutoSize = true;
            // The label wraps at 400 pixels and the form is at least 320 wide. A 250-pixel label
            // gives a 320-pixel form, and a 400-pixel label gives 420.
            var formWidth = Math.Max(labelMessage.Width + 20, 320);
            var formHeight = labelMessage.Height + linkLabelSupport.Height + buttonOK.Height + 40;
            ClientSize = new Size(formWidth, formHeight);

            linkLabelSupport.Top = labelMessage.Bottom + 10;
            buttonOK.Top = linkLabelSupport.Bottom + 10;
            buttonOK.Left = (ClientSize.Width - buttonOK.Width) / 2;

            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
        }

        private void linkLabelSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // UseShellExecute lets the shell open the URL with its default handler instead of
            // treating it as an executable path.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = e.Link.LinkData.ToString(),
                UseShellExecute = true
            });
            Close();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.labelMessage = new System.Windows.Forms.Label();
            this.linkLabelSupport = new System.Windows.Forms.LinkLabel();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.labelMessage.AutoSize = true;
            this.labelMessage.Location = new System.Drawing.Point(12, 9);
            this.labelMessage.MaximumSize = new System.Drawing.Size(300, 0);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(70, 13);
            this.labelMessage.TabIndex = 0;

            this.linkLabelSupport.AutoSize = true;
            this.linkLabelSupport.Location = new System.Drawing.Point(12, 40);
            this.linkLabelSupport.Name = "linkLabelSupport";
            this.linkLabelSupport.Size = new System.Drawing.Size(55, 13);
            this.linkLabelSupport.TabIndex = 1;
            this.linkLabelSupport.TabStop = true;
            this.linkLabelSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSupport_LinkClicked);

            this.buttonOK.Location = new System.Drawing.Point(120, 70);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 110);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.linkLabelSupport);
            this.Controls.Add(this.labelMessage);
            this.Name = "SubscriptionErrorMessageBox";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
