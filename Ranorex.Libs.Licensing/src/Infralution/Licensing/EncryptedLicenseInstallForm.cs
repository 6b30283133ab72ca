using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infralution.Licensing
{
    /// <summary>
    /// A form dialog for installing license keys.  The form does not install licenses
    /// directly it only acquires the key from the user.  The client application should
    /// call <see cref="EncryptedLicenseProvider.InstallLicense(Type,EncryptedLicense)"/> or
    /// <see cref="EncryptedLicenseProvider.InstallLicense(string, EncryptedLicense)"/> with the value
    /// returned from <see cref="ShowDialog(string, Type, EncryptedLicense)"/> or
    /// <see cref="ShowDialog(string, EncryptedLicense)"/> respectively to install the key on the local machine.
    /// </summary>
    internal class EncryptedLicenseInstallForm : Form
    {
        #region construction and disposal

        /// <summary>
        /// Default contruction
        /// </summary>
        public EncryptedLicenseInstallForm()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The license provider used to validate the entered license and to uninstall an existing license.
        /// Set this if you wish to use a specific instance of the license provider (for example to specify the security
        /// information).  Otherwise one is created
        /// </summary>
        public EncryptedLicenseProvider LicenseProvider
        {
            get
            {
                if (_licenseProvider == null)
                    _licenseProvider = GetLicenseProvider();
                return _licenseProvider;
            }
            set { _licenseProvider = value; }
        }

        /// <summary>
        /// The product name to show on the dialog (used by <see cref="ShowDialog(string, Type, EncryptedLicense)"/>).  Defaults to
        /// the application name.
        /// </summary>
        public new string ProductName
        {
            get { return _productName; }
            set { _productName = value; }
        }

        /// <summary>
        /// The type to show the license form for (used by <see cref="ShowDialog(string, Type, EncryptedLicense)"/>)
        /// </summary>
        public Type TypeToLicense
        {
            get { return _licenseType; }
            set { _licenseType = value; }
        }

        /// <summary>
        /// The path to the license file that this form is editing (used by <see cref="ShowDialog(string, EncryptedLicense)"/>)
        /// </summary>
        public string LicenseFile
        {
            get { return _licenseFile; }
            set { _licenseFile = value; }
        }

        /// <summary>
        /// The existing license that the user clicked 'Uninstall' for (or that was passed into the <see cref="ShowDialog(string, Type, EncryptedLicense)"/>
        /// if the user did not uninstall).
        /// </summary>
        public EncryptedLicense InstalledLicense
        {
            get { return _license; }
            set { _license = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the textbox is multiline
        /// </summary>
        public bool AllowMultilineKeys
        {
            get { return keyText.Multiline; }
            set { keyText.Multiline = value; }
        }

        /// <summary>
        /// Optional about dialog, which will be opened (cursor = finger) by clicking on the logo.
        /// </summary>
        public Form AboutDialog
        {
            get => aboutDialog;
            set
            {
                aboutDialog = value;
                pictureBoxLogo.Cursor = aboutDialog != null ? Cursors.Hand : Cursors.Default;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Show the license install form for the specified product name and type
        /// </summary>
        /// <param name="productName">The name of the product the user is being asked to license</param>
        /// <param name="typeToLicense">The type to license</param>
        /// <param name="installedLicense">The existing license, or null of no license installed</param>
        /// <returns>The installed license information (or null if this type is not currently licensed)</returns>
        /// <remarks>The returned license may be different to the installed license if the user clicks the uninstall button</remarks>
        public EncryptedLicense ShowDialog(string productName, Type typeToLicense, EncryptedLicense installedLicense)
        {
            if (typeToLicense == null)
                throw new ArgumentNullException(nameof(typeToLicense));
            InstalledLicense = installedLicense;
            ProductName = productName;
            TypeToLicense = typeToLicense;
            ShowDialog();
            return _license;
        }

        /// <summary>
        /// Show the license install form for the specified product name and license file
        /// </summary>
        /// <param name="licenseFile">The full path to the license file</param>
        /// <param name="installedLicense">The existing license, or null of no license installed</param>
        /// <returns>The installed license information (or null if this type is not currently licensed)</returns>
        /// <remarks>The returned license may be different to the installed license if the user clicks the uninstall button</remarks>
        public EncryptedLicense ShowDialog(string licenseFile, EncryptedLicense installedLicense)
        {
            if (licenseFile == null)
                throw new ArgumentNullException(nameof(licenseFile));
            InstalledLicense = installedLicense;
            LicenseFile = licenseFile;
            ShowDialog();
            return _license;
        }

        /// <summary>
        /// Show the license install form for the specified product name and license file
        /// </summary>
        /// <param name="productName">The name of the product the user is being asked to license</param>
        /// <param name="licenseFile">The full path to the license file</param>
        /// <param name="installedLicense">The existing license, or null of no license installed</param>
        /// <returns>The installed license information (or null if this type is not currently licensed)</returns>
        /// <remarks>The returned license may be different to the installed license if the user clicks the uninstall button</remarks>
        public EncryptedLicense ShowDialog(string productName, string licenseFile, EncryptedLicense installedLicense)
        {
            ProductName = productName;
            return ShowDialog(licenseFile, installedLicense);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Initialize the UI
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text = string.Format(Text, ProductName);
            messageLabel.Text = string.Format(messageLabel.Text, ProductName);
            uninstallButton.Enabled = (_license != null);
            if (_license != null)
                keyText.Text = _license.LicenseKey;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the license provider for this form.  Can be overridden to 
        /// provide a custom license provider.
        /// </summary>
        protected virtual EncryptedLicenseProvider GetLicenseProvider()
        {
            return new EncryptedLicenseProvider();
        }

        /// <summary>
        /// Attempt to validate and install the license key.  Overridable to be more specific
        /// in validating keys.  The <see cref="InstalledLicense"/> property will be set if the
        /// license key is valid. 
        /// </summary>
        /// <param name="key">The key to validate and install</param>
        /// <returns>true if the license key was valid and was installed, false otherwise</returns>
        protected virtual bool InstallLicenseKey(string key)
        {
            var license = LicenseProvider.ValidateLicenseKey(key);
            if (license == null)
            {
                var msg = string.Format(LicenseResources.InvalidKeyMsg, key);
                MessageBox.Show(this, msg, LicenseResources.InvalidKeyTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                if (_licenseType == null)
                {
                    LicenseProvider.InstallLicense(_licenseFile, license);
                }
                else
                {
                    LicenseProvider.InstallLicense(_licenseType, license);
                }

                _license = license;
            }

            return license != null;
        }

        /// <summary>
        /// Validate and install the entered key
        /// </summary>
        protected virtual void OnOkButtonClick(object sender, EventArgs e)
        {
            if (InstallLicenseKey(keyText.Text))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Uninstall a license version
        /// </summary>
        protected virtual void OnUninstallButtonClick(object sender, EventArgs e)
        {
            var res = MessageBox.Show(this, LicenseResources.ConfirmUninstallSimpleMsg,
                                      LicenseResources.ConfirmUninstallTitle,
                                      MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (res == DialogResult.Yes)
            {
                if (_licenseType == null)
                {
                    LicenseProvider.UninstallLicense(_licenseFile);
                }
                else
                {
                    LicenseProvider.UninstallLicense(_licenseType);
                }

                _license = null;
                Close();
            }
        }

        /// <summary>
        /// Handle the text changed event in the key box to enable the OK button
        /// </summary>
        protected virtual void KeyText_TextChanged(object sender, EventArgs e)
        {
            string s = keyText.Text;
            okButton.Enabled = s != null && s.Trim().Length > 0;
        }

        #endregion

        #region Windows Forms Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private readonly Container components = null;

        /// <summary>
        /// The message label
        /// </summary>
        protected Label messageLabel;

        /// <summary>
        /// The key label
        /// </summary>
        protected Label keyLabel;

        /// <summary>
        /// The entered key text box
        /// </summary>
        protected TextBox keyText;

        /// <summary>
        /// button panel
        /// </summary>
        protected Panel buttonPanel;

        /// <summary>
        /// Cancellation button
        /// </summary>
        protected Button cancellationButton;

        /// <summary>
        /// OK button
        /// </summary>
        protected Button okButton;

        /// <summary>
        /// Uninstall button
        /// </summary>
        protected Button uninstallButton;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(EncryptedLicenseInstallForm));
            messageLabel = new Label();
            keyText = new TextBox();
            keyLabel = new Label();
            buttonPanel = new Panel();
            cancellationButton = new Button();
            okButton = new Button();
            uninstallButton = new Button();
            label1 = new Label();
            pictureBoxLogo = new PictureBox();
            buttonPanel.SuspendLayout();
            ((ISupportInitialize)pictureBoxLogo).BeginInit();
            SuspendLayout();
            // 
            // messageLabel
            // 
            resources.ApplyResources(messageLabel, "messageLabel");
            messageLabel.Name = "messageLabel";
            // 
            // keyText
            // 
            resources.ApplyResources(keyText, "keyText");
            keyText.Name = "keyText";
            keyText.TextChanged += KeyText_TextChanged;
            // 
            // keyLabel
            // 
            resources.ApplyResources(keyLabel, "keyLabel");
            keyLabel.Name = "keyLabel";
            // 
            // buttonPanel
            // 
            buttonPanel.Controls.Add(cancellationButton);
            buttonPanel.Controls.Add(okButton);
            buttonPanel.Controls.Add(uninstallButton);
            resources.ApplyResources(buttonPanel, "buttonPanel");
            buttonPanel.Name = "buttonPanel";
            // 
            // cancellationButton
            // 
            cancellationButton.BackColor = SystemColors.Control;
            cancellationButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(cancellationButton, "cancellationButton");
            cancellationButton.Name = "cancellationButton";
            cancellationButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            okButton.BackColor = SystemColors.Control;
            resources.ApplyResources(okButton, "okButton");
            okButton.Name = "okButton";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += OnOkButtonClick;
            // 
            // uninstallButton
            // 
            uninstallButton.BackColor = SystemColors.Control;
            resources.ApplyResources(uninstallButton, "uninstallButton");
            uninstallButton.Name = "uninstallButton";
            uninstallButton.UseVisualStyleBackColor = true;
            uninstallButton.Click += OnUninstallButtonClick;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.BackColor = Color.Transparent;
            label1.ForeColor = Color.White;
            label1.Name = "label1";
            // pictureBoxLogo
            resources.ApplyResources(pictureBoxLogo, "pictureBoxLogo");
            pictureBoxLogo.BackColor = Color.Transparent;
            pictureBoxLogo.Image = LicenseResources.Ranorex_Logo_small;
            pictureBoxLogo.Name = "pictureBoxLogo";
            pictureBoxLogo.TabStop = false;
            pictureBoxLogo.Click += pictureBoxLogo_Click;
            // 
            // EncryptedLicenseInstallForm
            // 
            AcceptButton = okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            BackgroundImage = LicenseResources.Background_Top;
            CancelButton = cancellationButton;
            Controls.Add(label1);
            Controls.Add(pictureBoxLogo);
            Controls.Add(buttonPanel);
            Controls.Add(keyText);
            Controls.Add(keyLabel);
            Controls.Add(messageLabel);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "EncryptedLicenseInstallForm";
            SizeGripStyle = SizeGripStyle.Hide;
            buttonPanel.ResumeLayout(false);
            ((ISupportInitialize)pictureBoxLogo).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region private data

        // license design-time or runetime
        private EncryptedLicense _license;

        // license provider
        private EncryptedLicenseProvider _licenseProvider;

        // product to be licensed
        private Type _licenseType;

        // label to display at the top of the form
        private Label label1;

        // logo with mouse cursor form form info screen
        private PictureBox pictureBoxLogo;

        private Form aboutDialog;

        //license file instead of product name, (Metadata)
        private string _licenseFile;

        // Product name to show on license form
        private string _productName =
            System.Windows.Forms.Application.ProductName;

        #endregion

        #region Event functions

        private void pictureBoxLogo_Click(object sender, EventArgs e)
        {
            aboutDialog?.ShowDialog(this);
        }

        #endregion
    }
}
