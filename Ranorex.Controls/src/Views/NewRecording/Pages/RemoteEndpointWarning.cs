/*
 * Warns about the remote endpoint and offers two choices. Switch host resets the remote plugin
 * service's current root to the local host and then calls OnHostSwitched. Cancel only calls
 * OnCancel. The rest is designer layout of labels, icons and a panel whose text and positions come
 * from the resource file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ranorex.Controls.Views.NewRecording.Pages
{
    using Button = System.Windows.Forms.Button;
    internal class RemoteEndpointWarning : UserControl
    {
        public RemoteEndpointWarning()
        {
            InitializeComponent();
        }

        /// <summary>
        /// No-op defaults let the buttons work when no handler is assigned. Cancel leaves the
        /// remote root unchanged.
        /// </summary>
        public Action OnHostSwitched { get; set; } = () => { };
        public Action OnCancel { get; set; } = () => { };

        private void btnCancel_Click(object sender, EventArgs e) 
            => this.OnCancel();

        private void btnSwitchHost_Click(object sender, EventArgs e)
        {
            // Resets to the local host before notifying, so the handler already sees the local
            // root.
            Core.Remote.Service.RemotePluginService.Instance.ResetCurrentRootToLocalhost();
            // If the reset throws, this handler is never reached, so callers see OnHostSwitched
            // only after a completed reset.
            OnHostSwitched();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(RemoteEndpointWarning));
            btnSwitchHost = new Button();
            btnCancel = new Button();
            label1 = new Label();
            pictureBox1 = new PictureBox();
            pictureBoxIconSe = new PictureBox();
            pictureBoxIconApp = new PictureBox();
            labelTip = new Label();
            panel1 = new Panel();
            ((ISupportInitialize)pictureBox1).BeginInit();
            ((ISupportInitialize)pictureBoxIconSe).BeginInit();
            ((ISupportInitialize)pictureBoxIconApp).BeginInit();
            SuspendLayout();
            // 
            // btnSwitchHost
            // 
            resources.ApplyResources(btnSwitchHost, "btnSwitchHost");
            btnSwitchHost.Name = "btnSwitchHost";
            btnSwitchHost.UseVisualStyleBackColor = true;
            btnSwitchHost.Click += new EventHandler(btnSwitchHost_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Image = Images.Recording_RemoteEmptyState352x90;
            pictureBox1.InitialImage = Images.Recording_RecordInactive110x35;
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // pictureBoxIconSe
            // 
            resources.ApplyResources(pictureBoxIconSe, "pictureBoxIconSe");
            pictureBoxIconSe.Image = Images.Recording_WebDriverIcon32;
            pictureBoxIconSe.Name = "pictureBoxIconSe";
            pictureBoxIconSe.TabStop = false;
            // 
            // pictureBoxIconApp
            // 
            resources.ApplyResources(pictureBoxIconApp, "pictureBoxIconApp");
            pictureBoxIconApp.Image = Images.Recording_AppiumIcon32;
            pictureBoxIconApp.Name = "pictureBoxIconApp";
            pictureBoxIconApp.TabStop = false;
            // 
            // labelTip
            // 
            resources.ApplyResources(labelTip, "labelTip");
            labelTip.Name = "labelTip";
            // 
            // panel1
            // 
            resources.ApplyResources(panel1, "panel1");
            panel1.BackColor = SystemColors.ControlDark;
            panel1.Name = "panel1";
            // 
            // RemoteEndpointWarning
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel1);
            Controls.Add(labelTip);
            Controls.Add(pictureBoxIconApp);
            Controls.Add(pictureBoxIconSe);
            Controls.Add(pictureBox1);
            Controls.Add(label1);
            Controls.Add(btnCancel);
            Controls.Add(btnSwitchHost);
            Name = "RemoteEndpointWarning";
            ((ISupportInitialize)pictureBox1).EndInit();
            ((ISupportInitialize)pictureBoxIconSe).EndInit();
            ((ISupportInitialize)pictureBoxIconApp).EndInit();
            ResumeLayout(false);
        }

        private IContainer components;
        private Button btnSwitchHost;
        private Button btnCancel;
        private Label label1;
        private PictureBox pictureBox1;
        private PictureBox pictureBoxIconSe;
        private PictureBox pictureBoxIconApp;
        private Label labelTip;
        private Panel panel1;
    }
}
