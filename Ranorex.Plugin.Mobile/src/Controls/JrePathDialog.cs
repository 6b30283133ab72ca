/*
 * Lets the user pick a Java runtime folder, by typing it or browsing for it, and checks the folder
 * each time the text changes. Each change calls ValidateJreInstallation. That call enables Save
 * only for a valid folder and fills the status label with the reason for a failure. Save writes
 * the path to AndroidDeviceBridgePrequesites.JavaBasePath and closes the dialog with OK. A link
 * opens the JRE download page in the default browser, and callers read the typed path through
 * JavaPath.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using NLog;
using Ranorex.Plugin.Mobile.Tools.Android.Instrumentation;

namespace Ranorex.Plugin.Mobile.Controls
{
    using Button = System.Windows.Forms.Button;
    using ToolTip = System.Windows.Forms.ToolTip;
    using Container = System.ComponentModel.Container;

    /// <summary>
    ///  Jre Path selection dialog.
    /// </summary>
    public class JrePathDialog : System.Windows.Forms.Form
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Used both to launch the browser and, when that fails, in the message shown to the user.
        /// </summary>
        private const string JRE_DOWNLOAD_URL =
            @"http://www.oracle.com/technetwork/java/javase/downloads/index.html";

        private IContainer components;
        private Label lblJavaStatus;
        private ToolTip ttInfos;
        private Label label1;
        private Button btnSave;
        private Button btnCancel;
        private Button btnOpenJrePath;
        private TextBox tbJrePath;
        private FolderBrowserDialog fbdOpenJrePath;
        private LinkLabel llDownloadJre;

        public JrePathDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The path to java. Read-only.
        /// </summary>
        public string JavaPath
        {
            // Returns the raw text, whether or not it validated and whether or not the dialog was
            // saved.
            get { return tbJrePath.Text; }
        }

        private static void SetStatusLabel(Label lbl, AndroidDeviceBridgePrequesites.JreCheckInfo status)
        {
            // The label is visible only when the check fails, so the "Ok" text is set but never
            // seen.
            lbl.Visible = !status.IsValid;
            // A missing Java gives "not found". A Java that exists but fails the check is reported
            // as an unsupported version.
            lbl.Text = status.IsValid ? "Ok" : (!status.JavaExists ? "JRE not found in specified directory" : "JRE version is not supported");
            lbl.ForeColor = status.IsValid ? Color.DarkGreen : Color.DarkRed;
        }

        private void tbJdkPath_TextChanged(object sender, EventArgs e)
        {
            // This first instance is replaced, because ValidateJreInstallation must assign its out
            // argument before it returns.
            AndroidDeviceBridgePrequesites.JreCheckInfo status = new AndroidDeviceBridgePrequesites.JreCheckInfo();
            // Save stays disabled until the typed path validates.
            btnSave.Enabled = AndroidDeviceBridgePrequesites.ValidateJreInstallation(tbJrePath.Text, out status);
            // The label is updated after every check, so it always matches the latest text.
            SetStatusLabel(lblJavaStatus, status);
        }

        /// <summary>
        /// Save button click.
        /// </summary>
        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // Saving stores the path globally. The button's DialogResult then closes the dialog
            // with OK, and Cancel leaves the stored path untouched.
            AndroidDeviceBridgePrequesites.JavaBasePath = tbJrePath.Text;
        }

        /// <summary>
        /// Open button click: Opens a folder select dialog.
        /// </summary>
        private void btnOpenJrePath_Click(object sender, EventArgs e)
        {
            // The folder dialog is modal to this form, and cancelling it leaves the current text
            // and status unchanged.
            if (fbdOpenJrePath.ShowDialog(this) == DialogResult.OK)
            {
                // Setting the text raises TextChanged, which validates the chosen folder.
                tbJrePath.Text = fbdOpenJrePath.SelectedPath;
            }
        }

        /// <summary>
        /// Download jre.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // UseShellExecute must be true for a URL to open in the default browser on .NET.
                var processStartInfo = new ProcessStartInfo(JRE_DOWNLOAD_URL) { UseShellExecute = true };
                Process.Start(processStartInfo);
            }
            catch (Exception exc)
            {
                // The lambda builds the exception text only if the warning level is enabled for
                // this logger.
                logger.Warn(() => exc.ToString());
                // The message includes the URL so the user can open it by hand.
                MessageBox.Show(this, string.Format(MobileResources.ErrorDownloadJre1A, JRE_DOWNLOAD_URL));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // This also disposes the tooltip, which was created with components as its
                // container.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Enter presses Save and Escape presses Cancel through AcceptButton and CancelButton, and
        /// each button closes the form through its DialogResult.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(JrePathDialog));
            this.lblJavaStatus = new Label();
            this.label1 = new Label();
            this.btnSave = new Button();
            this.btnCancel = new Button();
            this.btnOpenJrePath = new Button();
            this.tbJrePath = new TextBox();
            this.ttInfos = new ToolTip(this.components);
            this.llDownloadJre = new LinkLabel();
            this.fbdOpenJrePath = new FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // lblJavaStatus
            // 
            resources.ApplyResources(this.lblJavaStatus, "lblJavaStatus");
            this.lblJavaStatus.ForeColor = Color.FromArgb(225, 0, 0);
            this.lblJavaStatus.Name = "lblJavaStatus";
            this.ttInfos.SetToolTip(this.lblJavaStatus, resources.GetString("lblJavaStatus.ToolTip"));
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = Color.Transparent;
            this.label1.ForeColor = SystemColors.ControlText;
            this.label1.Image = MobileResources.Icons_Mobile_JavaCup_16x16;
            this.label1.Name = "label1";
            this.ttInfos.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.DialogResult = DialogResult.OK;
            this.btnSave.Name = "btnSave";
            this.ttInfos.SetToolTip(this.btnSave, resources.GetString("btnSave.ToolTip"));
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.ttInfos.SetToolTip(this.btnCancel, resources.GetString("btnCancel.ToolTip"));
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOpenJrePath
            // 
            resources.ApplyResources(this.btnOpenJrePath, "btnOpenJrePath");
            this.btnOpenJrePath.Name = "btnOpenJrePath";
            this.ttInfos.SetToolTip(this.btnOpenJrePath, resources.GetString("btnOpenJrePath.ToolTip"));
            this.btnOpenJrePath.UseVisualStyleBackColor = true;
            this.btnOpenJrePath.Click += new EventHandler(this.btnOpenJrePath_Click);
            // 
            // tbJrePath
            // 
            resources.ApplyResources(this.tbJrePath, "tbJrePath");
            this.tbJrePath.Name = "tbJrePath";
            this.ttInfos.SetToolTip(this.tbJrePath, resources.GetString("tbJrePath.ToolTip"));
            this.tbJrePath.TextChanged += new EventHandler(this.tbJdkPath_TextChanged);
            // 
            // ttInfos
            // 
            this.ttInfos.AutoPopDelay = 5000;
            this.ttInfos.InitialDelay = 1500;
            this.ttInfos.IsBalloon = true;
            this.ttInfos.ReshowDelay = 100;
            // 
            // llDownloadJre
            // 
            resources.ApplyResources(this.llDownloadJre, "llDownloadJre");
            this.llDownloadJre.ActiveLinkColor = Color.FromArgb(43, 108, 177);
            this.llDownloadJre.LinkBehavior = LinkBehavior.HoverUnderline;
            this.llDownloadJre.LinkColor = Color.FromArgb(63, 169, 245);
            this.llDownloadJre.Name = "llDownloadJre";
            this.llDownloadJre.TabStop = true;
            this.ttInfos.SetToolTip(this.llDownloadJre, resources.GetString("llDownloadJre.ToolTip"));
            this.llDownloadJre.VisitedLinkColor = Color.FromArgb(63, 169, 245);
            this.llDownloadJre.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // fbdOpenJrePath
            // 
            resources.ApplyResources(this.fbdOpenJrePath, "fbdOpenJrePath");
            // 
            // JrePathDialog
            // 
            this.AcceptButton = this.btnSave;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.BackgroundImage = MobileResources.Background_Top;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.llDownloadJre);
            this.Controls.Add(this.lblJavaStatus);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOpenJrePath);
            this.Controls.Add(this.tbJrePath);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "JrePathDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.ttInfos.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
