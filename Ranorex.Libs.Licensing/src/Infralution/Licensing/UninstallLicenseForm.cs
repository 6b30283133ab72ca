/*
 * Shows a fixed-size confirmation dialog about removing a license after an error. Confirm returns
 * DialogResult.Yes and Cancel returns DialogResult.Cancel, and the Enter and Escape keys map to
 * the same buttons.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infralution.Licensing
{
    public class UninstallLicenseForm : Form
    {
        private IContainer components;
        private Label licensingTopLabel;
        private Label errorLabel;
        private Label labelWarn;
        private Button confirmButton;
        private Button cancelButton;
        private PictureBox pictureBoxWarning;
        private PictureBox pictureBoxError;
        private Label warnLabel;
        private Panel hintPanel;

        public UninstallLicenseForm(string maskedAuthKey, string errorMessage)
        {
            InitializeComponent();

            // Format messages
            errorLabel.Text = string.Format(errorLabel.Text, maskedAuthKey, errorMessage);
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UninstallLicenseForm));
            this.licensingTopLabel = new Label();
            this.errorLabel = new Label();
            this.labelWarn = new Label();
            this.confirmButton = new Button();
            this.cancelButton = new Button();
            this.pictureBoxWarning = new PictureBox();
            this.pictureBoxError = new PictureBox();
            this.warnLabel = new Label();
            this.hintPanel = new Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxError)).BeginInit();
            this.hintPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // licensingTopLabel
            // 
            resources.ApplyResources(this.licensingTopLabel, "licensingTopLabel");
            this.licensingTopLabel.BackColor = Color.Transparent;
            this.licensingTopLabel.ForeColor = Color.White;
            this.licensingTopLabel.Name = "licensingTopLabel";
            // 
            // errorLabel
            // 
            resources.ApplyResources(this.errorLabel, "errorLabel");
            this.errorLabel.Name = "errorLabel";
            // 
            // labelWarn
            // 
            resources.ApplyResources(this.labelWarn, "labelWarn");
            this.labelWarn.Name = "labelWarn";
            // 
            // confirmButton
            // 
            resources.ApplyResources(this.confirmButton, "confirmButton");
            this.confirmButton.BackColor = SystemColors.Control;
            this.confirmButton.DialogResult = DialogResult.Yes;
            this.confirmButton.Name = "confirmButton";
            this.confirmButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.BackColor = SystemColors.Control;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // pictureBoxWarning
            // 
            resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
            this.pictureBoxWarning.Image = global::Infralution.Licensing.LicenseResources.Icons_Recorder_Status_Warning;
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.TabStop = false;
            // 
            // pictureBoxError
            // 
            resources.ApplyResources(this.pictureBoxError, "pictureBoxError");
            this.pictureBoxError.Image = global::Infralution.Licensing.LicenseResources.Icons_Recorder_Status_Error;
            this.pictureBoxError.Name = "pictureBoxError";
            this.pictureBoxError.TabStop = false;
            // 
            // warnLabel
            // 
            resources.ApplyResources(this.warnLabel, "warnLabel");
            this.warnLabel.BackColor = Color.Transparent;
            this.warnLabel.Name = "warnLabel";
            // 
            // hintPanel
            // 
            this.hintPanel.BackColor = Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.hintPanel.Controls.Add(this.warnLabel);
            this.hintPanel.Controls.Add(this.pictureBoxWarning);
            resources.ApplyResources(this.hintPanel, "hintPanel");
            this.hintPanel.Name = "hintPanel";
            // 
            // UninstallLicenseForm
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.confirmButton;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.BackgroundImage = LicenseResources.Background_Top;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.pictureBoxError);
            this.Controls.Add(this.labelWarn);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.confirmButton);
            this.Controls.Add(this.licensingTopLabel);
            this.Controls.Add(this.errorLabel);
            this.Controls.Add(this.hintPanel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UninstallLicenseForm";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxError)).EndInit();
            this.hintPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
