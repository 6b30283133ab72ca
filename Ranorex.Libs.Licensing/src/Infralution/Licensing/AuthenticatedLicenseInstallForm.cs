/*
 * Windows Forms dialog that offers three ways to license: a node-locked key installed on this
 * machine, a floating license manager on the network, or a subscription key validated against a
 * server. Callers open it through ShowDialog or Show, which store the product, license type or
 * file and the current license, and then read back the license as it stands when the call returns.
 * OnLoad reads the saved floating and subscription settings and picks a radio button, and the
 * radio handlers show one panel set and hide the others. Slow network work runs on three
 * BackgroundWorkers (key authentication, subscription validation and a floating manager ping), and
 * their completion handlers update the controls. Settings are saved through LicenseHelper, and
 * several removal actions end the process with Environment.Exit(1).
 */
namespace Infralution.Licensing
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;


    using Ranorex.Common.Support;
    using Ranorex.Common.Util;
    using Ranorex.Core.License;
    using Ranorex.Libs;
    using Ranorex.Licensing;
    using Ranorex.Tools.LicenseService;

    /// <summary>
    /// One form class holds the designer layout and every handler. InitializeComponent creates the
    /// controls, and the license state lives in the m_ fields and the _lastRead fields.
    /// </summary>
    [SuppressMessage("Major Code Smell", "S3242:Parameters should be declared using base class references", Justification = "<Pending>")]
    [SuppressMessage("Major Code Smell", "S3246:Generic type parameters should be co/contravariant when possible", Justification = "<Pending>")]
    internal class AuthenticatedLicenseInstallForm : Form
    {
        protected Panel bottomPanel;
        protected Button loadLicenseInstallFromFileButton;
        protected Button localLicenseUninstallButton;
        /// <summary>
        /// Ticks every 1000 ms while a key is being authenticated. Its Enabled flag also serves as
        /// the in-progress marker that InstallLicense and the install button logic check.
        /// </summary>
        protected System.Windows.Forms.Timer authenticationTimer;
        /// <summary>
        /// Runs LicenseProvider.AuthenticateKey off the UI thread, and ShouldCloseBeCanceled keeps
        /// the form open while it is busy.
        /// </summary>
        protected BackgroundWorker authenticationWorker;
        /// <summary>
        /// Validates a subscription key. Its argument is a (SubscriptionLicenseManagerInfo, bool)
        /// tuple, and InstallSubscriptionLicense will not start it while it is busy.
        /// </summary>
        protected BackgroundWorker authenticationSubscriptionWorker;
        protected Label floatingLicenseManagerLabel;
        protected Label floatingLicenseTypeLabel;
        protected Label floatingLicenseStatusLabel;
        protected TextBox floatingLicenseStatusText;
        protected TextBox localLicenseMachineNameText;
        protected Label localLicenseMachineNameLabel;
        protected TextBox localLicenseLicensedToText;
        protected Label localLicenseLicensedToLabel;
        protected TextBox localLicenseKeyTextBox;
        protected TextBox localLicenseTypeText;
        protected Label localLicenseTypeLabel;
        protected TextBox localLicenseSubscriptionEndsText;
        protected Button localLicenseInstallKeyButton;
        protected Label localLicenseMaskedKeyLabel;
        protected TextBox localLicenseMaskedKeyText;
        protected Button localLicenseRequestRenewalButton;
        protected Button floatingLicenseUninstallServerLicense;
        protected Button okButton;
        protected Button floatingLicenseDetectServerButton;
        /// <summary>
        /// Pings the saved floating license manager after OnLoad. It supports cancellation so that
        /// OnFormClosing can stop it.
        /// </summary>
        private BackgroundWorker floatingPingWorker;
        private IContainer components;

        // License Information
        private AuthenticatedLicense m_localLicense = null;
        /// <summary>
        /// Created on the first read of LicenseProvider, unless a caller assigns a provider first.
        /// </summary>
        private AuthenticatedLicenseProvider m_licenseProvider = null;
        /// <summary>
        /// When non-null, licenses are installed and uninstalled by this type. When null,
        /// productLicenseFileName is used instead.
        /// </summary>
        private Type m_licenseType = null;

        private LinkLabel privacyStatementLinkLabel;
        private LinkLabel contactSupportLinkLabel;
        private Label headerLicensingLabel;
        private PictureBox headerRanorexLogo;
        private RadioButton useLocalLicenseRadioButton;
        private RadioButton useFloatingLicenseRadioButton;
        private Panel floatingLicensePanel;
        private ComboBox floatingLicenseManagerComboBox;
        private ComboBox floatingLicenseTypeComboBox;
        private PictureBox floatingLicenseStatusIcon;
        private Form aboutDialog;
        private ToolTip floatingLicenseStatusToolTip;
        private ToolTip localLicenseInstallFromFileToolTip;
        private GroupBox localLicenseGroupBox;
        /// <summary>
        /// Blinking error icon beside the license type box. OnLoad sets it when a non-evaluation
        /// node-locked license is found on a virtual machine.
        /// </summary>
        private ErrorProvider localLicenseOnVirtualMachine;
        private PictureBox localLicenseSubscriptionValidIcon;
        private Panel localLicensePanel;
        private Label noLocalLicenseInstalledLabel;
        private Panel localLicenseInstallKeyPanel;
        private LinkLabel eulaLinkLabel;
        private GroupBox floatingLicenseGroupBox;
        private LinkLabel contactSupportFloatingLinkLabel;
        /// <summary>
        /// License file path used for install and uninstall when m_licenseType is null.
        /// ShowInternal requires it to be non-null.
        /// </summary>
        private string productLicenseFileName;
        private Panel subscriptionLicensePanel;
        private GroupBox subscriptionLicenseGroupBox;
        private Label keySubscriptionLabel;
        private LinkLabel contactSupportSubscriptionLinkLabel;
        private TextBox keysubscriptiontextBox;
        private TextBox keygenServerUrlsubscriptiontextBox;
        /// <summary>
        /// Floating manager settings as last read in OnLoad or last saved; null means no manager is
        /// configured. ShouldCloseBeCanceled compares the combo box text with its HostName to
        /// detect an unsaved edit.
        /// </summary>
        private LicenseManagerInfo _lastReadFloatingInfo;
        private PictureBox subscriptionLicenseStatusIcon;
        private Button keySubscriptionValidateButton;
        private GroupBox perpetualGroupBox;
        private CheckBox advancedconfigCheckbox;
        private RadioButton useSubscriptionLicenseRadioButton;
        private GroupBox subscriptionGroupBox;
        private Button subscriptionRemoveconfigButton;
        private Label lblSubscriptionLicenseInfo;
        private Button configureProxyButton;
        /// <summary>
        /// Subscription settings read in OnLoad or saved after a successful validation. It is null
        /// when none exist, and that disables the remove button.
        /// </summary>
        private SubscriptionLicenseManagerInfo _lastReadSubscriptionInfo;
        /// <summary>
        /// Maps floatingLicenseTypeComboBox indexes to the stored type characters: indexes 0, 1 and
        /// 2 give 'a', 'r' and 'x'. LicenseTypeToIndex does the reverse lookup, so this order must
        /// match the combo box items.
        /// </summary>
        private readonly char[] indexToLicenseType = new char[] { 'a', 'r', 'x' };
        /// <summary>
        /// Defaults to the application's product name, which OnLoad puts into the title.
        /// </summary>
        private string productName = Application.ProductName;

        /// <summary>
        /// InitializeComponent must run first so that UpdateTitle has the designer title to extend.
        /// </summary>
        public AuthenticatedLicenseInstallForm()
        {
            this.InitializeComponent();
            this.UpdateTitle();
        }

        /// <summary>
        /// Appends " - " and the configured version tag to the title when the tag is non-empty.
        /// This runs before OnLoad, so the tag is part of the string that OnLoad later formats with
        /// the product name.
        /// </summary>
        private void UpdateTitle()
        {
            if (!string.IsNullOrEmpty(LicensingSystem.Config.RanorexVersionInfoTagName))
            {
                Text = Text + " - " + LicensingSystem.Config.RanorexVersionInfoTagName;
            }
        }

        /// <summary>
        /// Gets or sets the license provider
        /// </summary>
        public AuthenticatedLicenseProvider LicenseProvider
        {
            get
            {
                // Lazy creation goes through the virtual GetLicenseProvider, so a subclass can
                // supply a configured provider.
                if (this.m_licenseProvider == null)
                {
                    this.m_licenseProvider = this.GetLicenseProvider();
                }
                return this.m_licenseProvider;
            }
            set
            {
                this.m_licenseProvider = value;
            }
        }

        public string ProductName
        {
            get { return this.productName; }
            set { this.productName = value; }
        }

        /// <summary>
        /// The product to license
        /// </summary>
        public Type TypeToLicense
        {
            get
            {
                return this.m_licenseType;
            }
            set
            {
                this.m_licenseType = value;
            }
        }

        /// <summary>
        /// Gets or sets the license file
        /// </summary>
        public string LicenseFile
        {
            set
            {
                this.productLicenseFileName = value;
            }
            get
            {
                return this.productLicenseFileName;
            }
        }

        /// <summary>
        /// The license to be installed/uninstalled
        /// </summary>
        public AuthenticatedLicense InstalledLicense
        {
            get { return this.m_localLicense; }
            set { this.m_localLicense = value; }
        }

        /// <summary>
        /// Gets or sets whether multiline keys are allowed
        /// </summary>
        public bool AllowMultilineKeys
        {
            // Reads and writes Multiline on the key text box directly, so it only works after
            // InitializeComponent has run.
            get { return this.localLicenseKeyTextBox.Multiline; }
            set { this.localLicenseKeyTextBox.Multiline = value; }
        }

        public Form AboutDialog
        {
            get { return this.aboutDialog; }
            set
            {
                this.aboutDialog = value;
                // The hand cursor is shown only when there is a dialog for headerRanorexLogo_Click
                // to open.
                this.headerRanorexLogo.Cursor = this.aboutDialog != null ? Cursors.Hand : Cursors.Default;
            }
        }

        /// <summary>
        /// Modal entry point that licenses by type. typeToLicense is required because
        /// InstallLicense and TryRemoveLocalLicense switch to type-based calls when m_licenseType
        /// is set. The return value is whatever m_localLicense holds when the dialog closes: a
        /// newly installed license, null after an uninstall, or the license that was passed in.
        /// </summary>
        public AuthenticatedLicense ShowDialog(string productName, Type typeToLicense, AuthenticatedLicense installedLicense)
        {
            if (typeToLicense == null)
            {
                throw new ArgumentNullException("typeToLicense");
            }
            this.productName = productName;
            this.m_licenseType = typeToLicense;
            this.m_localLicense = installedLicense;
            this.ShowDialog();
            return this.m_localLicense;
        }

        /// <summary>
        /// Modal, file-based entry; ShowInternal throws if licenseFile is null.
        /// </summary>
        public AuthenticatedLicense ShowDialog(string licenseFile, AuthenticatedLicense installedLicense)
        {
            return this.ShowInternal(licenseFile, installedLicense, true);
        }

        /// <summary>
        /// Form.Show returns at once, so the license returned is the one passed in, not the result
        /// of anything the user does afterwards.
        /// </summary>
        public AuthenticatedLicense Show(string licenseFile, AuthenticatedLicense installedLicense)
        {
            return this.ShowInternal(licenseFile, installedLicense, false);
        }

        /// <summary>
        /// Sets ProductName before delegating, so OnLoad formats the title with it.
        /// </summary>
        public AuthenticatedLicense ShowDialog(string productName, string licenseFile, AuthenticatedLicense installedLicense)
        {
            this.ProductName = productName;
            return this.ShowDialog(licenseFile, installedLicense);
        }

        /// <summary>
        /// Shared body of the file-based entry points. It stores the file and the current license
        /// before showing the form, because OnLoad reads m_localLicense to choose the first panel.
        /// </summary>
        private AuthenticatedLicense ShowInternal(string licenseFile, AuthenticatedLicense installedLicense, bool showModal)
        {
            if (licenseFile == null)
            {
                throw new ArgumentNullException("licenseFile");
            }
            this.productLicenseFileName = licenseFile;
            this.m_localLicense = installedLicense;
            if (showModal)
            {
                base.ShowDialog();
            }
            else
            {
                base.Show();
            }
            return this.m_localLicense;
        }

        /// <summary>
        /// Sets up the dialog from saved state. It formats the title, sets the cue banners and
        /// reads the floating settings; if they exist, it shows the host and type and starts an
        /// asynchronous ping. It then picks the first radio button in priority order: an installed
        /// local license, else a saved subscription (validated without activation), else floating.
        /// Setting Checked raises the CheckedChanged handlers, which switch the visible panels.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Any format placeholder in the designer title is replaced by ProductName.
            Text = string.Format(Text, this.ProductName);

            // setup cue banners
            Win32Utility.SetCueText(this.localLicenseKeyTextBox,"Paste the license key here");
            Win32Utility.SetCueText(floatingLicenseManagerComboBox, "Enter host name or IP address (<Host | IP> [:port])");
            Win32Utility.SetCueText(keygenServerUrlsubscriptiontextBox, "Paste the local server url");
            Win32Utility.SetCueText(keysubscriptiontextBox, "Paste the license key here");
            // update floating license manager info
            this._lastReadFloatingInfo = LicenseHelper.GetLicenseManagerInfo();
            // With no manager configured, the uninstall button and the type combo stay disabled
            // until a manager is saved.
            if (this._lastReadFloatingInfo == null)
            {
                this.floatingLicenseUninstallServerLicense.Enabled = false;
                this.floatingLicenseStatusIcon.BackgroundImage = LicenseResources.Icons_Recorder_Status_Warning;
                this.floatingLicenseTypeComboBox.Enabled = false;
                this.floatingLicenseStatusText.Text = "No License Manager configured";
            }
            else
            {
                this.floatingLicenseManagerComboBox.Text = this._lastReadFloatingInfo.HostName;
                // Setting SelectedIndex raises floatingLicenseTypeComboBox_SelectedIndexChanged,
                // which writes the same type back to the saved settings.
                this.floatingLicenseTypeComboBox.SelectedIndex = this.LicenseTypeToIndex(this._lastReadFloatingInfo.LicenseType);
                this.floatingLicenseStatusText.Text =
                    "Pinging server " + this._lastReadFloatingInfo.HostName;
                this.floatingLicenseStatusIcon.BackgroundImage = LicenseResources.Icons_Recorder_Status_Warning;
                // The ping result arrives later in floatingPingWorker_RunWorkerCompleted. Until
                // then the status shows a warning icon and a pinging message.
                this.floatingPingWorker.RunWorkerAsync(this._lastReadFloatingInfo);
            }

            // Read subscription info
            this._lastReadSubscriptionInfo = LicenseHelper.GetSubscriptionLicenseManagerInfo();
            if (this.m_localLicense != null)
            {
                this.useLocalLicenseRadioButton.Checked = true;
                this.useSubscriptionLicenseRadioButton.Checked = false;
                this.useFloatingLicenseRadioButton.Checked = false;
                this.UpdateLocalLicenseInfo();

                // Evaluation licenses are exempt from the virtual machine rule, matching the
                // checks in InstallLicense and LoadLicenseFromFile.
                if (VirtualMachineDetection.IsRunningOnVirtualMachine()
                    && !LicenseHelper.IsEvaluationLicense(this.m_localLicense))
                {
                    localLicenseOnVirtualMachine.SetError(localLicenseTypeText,
                                                          "Node locked licenses are not allowed on virtual machines. Please use a floating license instead.");
                }
            }
            else if (this._lastReadSubscriptionInfo != null)
            {
                // false means validate without activating. The inputs are locked because settings
                // already exist, and they must be removed before another key can be entered.
                authenticationSubscriptionWorker.RunWorkerAsync((_lastReadSubscriptionInfo, false));
                useSubscriptionLicenseRadioButton.Checked = true;
                useFloatingLicenseRadioButton.Checked = false;
                useLocalLicenseRadioButton.Checked = false;
                advancedconfigCheckbox.Checked = false;
                advancedconfigCheckbox.Enabled = false;
                keygenServerUrlsubscriptiontextBox.Enabled = false;
                keysubscriptiontextBox.Enabled = false;
                subscriptionRemoveconfigButton.Enabled = true;
                keySubscriptionValidateButton.Enabled = false;
                keygenServerUrlsubscriptiontextBox.Text = _lastReadSubscriptionInfo.KeygenServerUrl;
                keysubscriptiontextBox.Text = _lastReadSubscriptionInfo.SubscriptionKey;
            }
            else
            {
                // With no local license and no saved subscription, the floating view is the
                // default.
                this.useFloatingLicenseRadioButton.Checked = true;
                this.useLocalLicenseRadioButton.Checked = false;
                this.useSubscriptionLicenseRadioButton.Checked = false;
                this.subscriptionRemoveconfigButton.Enabled = false;
                this.keySubscriptionValidateButton.Enabled = true;
            }
            // Processes pending window messages so the panel switches are painted before the form
            // appears.
            Application.DoEvents();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F1 opens help, but the key is still passed on to the base handler.
            if (keyData == Keys.F1)
            {
                UserDialogs.ShowHelp(this, LicensingSystem.Config.LicensingHelpUrl);
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// components owns the timer, both tooltips and the error provider, so disposing it
        /// releases them together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style construction. It creates every control and suspends layout, then applies
        /// localized resources by control name, wires the handlers, nests panels in group boxes and
        /// resumes layout. useLocalLicenseRadioButton and useFloatingLicenseRadioButton share
        /// perpetualGroupBox, but useSubscriptionLicenseRadioButton sits alone in
        /// subscriptionGroupBox, which is why the CheckedChanged handlers uncheck the other buttons
        /// by hand. The form is TopMost, which is why the child dialogs copy TopMost.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AuthenticatedLicenseInstallForm));
            this.bottomPanel = new Panel();
            this.eulaLinkLabel = new LinkLabel();
            this.okButton = new Button();
            this.privacyStatementLinkLabel = new LinkLabel();
            this.contactSupportLinkLabel = new LinkLabel();
            this.loadLicenseInstallFromFileButton = new Button();
            this.localLicenseUninstallButton = new Button();
            this.authenticationTimer = new System.Windows.Forms.Timer(this.components);
            this.authenticationWorker = new BackgroundWorker();
            this.authenticationSubscriptionWorker = new BackgroundWorker();
            this.floatingPingWorker = new BackgroundWorker();
            this.headerLicensingLabel = new Label();
            this.headerRanorexLogo = new PictureBox();
            this.useLocalLicenseRadioButton = new RadioButton();
            this.useFloatingLicenseRadioButton = new RadioButton();
            this.floatingLicenseStatusIcon = new PictureBox();
            this.floatingLicensePanel = new Panel();
            this.contactSupportFloatingLinkLabel = new LinkLabel();
            this.floatingLicenseDetectServerButton = new Button();
            this.floatingLicenseUninstallServerLicense = new Button();
            this.floatingLicenseStatusLabel = new Label();
            this.floatingLicenseStatusText = new TextBox();
            this.floatingLicenseTypeComboBox = new ComboBox();
            this.floatingLicenseTypeLabel = new Label();
            this.floatingLicenseManagerComboBox = new ComboBox();
            this.floatingLicenseManagerLabel = new Label();
            this.localLicenseMachineNameText = new TextBox();
            this.localLicenseMachineNameLabel = new Label();
            this.localLicenseLicensedToText = new TextBox();
            this.localLicenseLicensedToLabel = new Label();
            this.localLicenseKeyTextBox = new TextBox();
            this.localLicenseTypeText = new TextBox();
            this.localLicenseTypeLabel = new Label();
            this.localLicenseSubscriptionEndsText = new TextBox();
            this.localLicenseInstallKeyButton = new Button();
            this.localLicenseSubscriptionValidIcon = new PictureBox();
            this.localLicensePanel = new Panel();
            this.noLocalLicenseInstalledLabel = new Label();
            this.localLicenseMaskedKeyLabel = new Label();
            this.localLicenseRequestRenewalButton = new Button();
            this.localLicenseMaskedKeyText = new TextBox();
            this.localLicenseGroupBox = new GroupBox();
            this.floatingLicenseGroupBox = new GroupBox();
            this.subscriptionLicensePanel = new Panel();
            this.lblSubscriptionLicenseInfo = new Label();
            this.subscriptionRemoveconfigButton = new Button();
            this.advancedconfigCheckbox = new CheckBox();
            this.keySubscriptionValidateButton = new Button();
            this.subscriptionLicenseStatusIcon = new PictureBox();
            this.contactSupportSubscriptionLinkLabel = new LinkLabel();
            this.keysubscriptiontextBox = new TextBox();
            this.keygenServerUrlsubscriptiontextBox = new TextBox();
            this.keySubscriptionLabel = new Label();
            this.localLicenseInstallKeyPanel = new Panel();
            this.subscriptionLicenseGroupBox = new GroupBox();
            this.floatingLicenseStatusToolTip = new ToolTip(this.components);
            this.localLicenseInstallFromFileToolTip = new ToolTip(this.components);
            this.localLicenseOnVirtualMachine = new ErrorProvider(this.components);
            this.perpetualGroupBox = new GroupBox();
            this.useSubscriptionLicenseRadioButton = new RadioButton();
            this.subscriptionGroupBox = new GroupBox();
            this.configureProxyButton = new Button();
            this.bottomPanel.SuspendLayout();
            ((ISupportInitialize)(this.headerRanorexLogo)).BeginInit();
            ((ISupportInitialize)(this.floatingLicenseStatusIcon)).BeginInit();
            this.floatingLicensePanel.SuspendLayout();
            ((ISupportInitialize)(this.localLicenseSubscriptionValidIcon)).BeginInit();
            this.localLicensePanel.SuspendLayout();
            this.localLicenseGroupBox.SuspendLayout();
            this.floatingLicenseGroupBox.SuspendLayout();
            this.subscriptionLicensePanel.SuspendLayout();
            ((ISupportInitialize)(this.subscriptionLicenseStatusIcon)).BeginInit();
            this.localLicenseInstallKeyPanel.SuspendLayout();
            this.subscriptionLicenseGroupBox.SuspendLayout();
            ((ISupportInitialize)(this.localLicenseOnVirtualMachine)).BeginInit();
            this.perpetualGroupBox.SuspendLayout();
            this.subscriptionGroupBox.SuspendLayout();
            this.SuspendLayout();
            //
            // bottomPanel
            //
            this.bottomPanel.Controls.Add(this.eulaLinkLabel);
            this.bottomPanel.Controls.Add(this.okButton);
            this.bottomPanel.Controls.Add(this.privacyStatementLinkLabel);
            resources.ApplyResources(this.bottomPanel, "bottomPanel");
            this.bottomPanel.Name = "bottomPanel";
            //
            // eulaLinkLabel
            //
            this.eulaLinkLabel.ActiveLinkColor = Color.FromArgb(43, 108, 177);
            resources.ApplyResources(this.eulaLinkLabel, "eulaLinkLabel");
            this.eulaLinkLabel.BackColor = Color.Transparent;
            this.eulaLinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            this.eulaLinkLabel.LinkColor = Color.FromArgb(63, 169, 245);
            this.eulaLinkLabel.Name = "eulaLinkLabel";
            this.eulaLinkLabel.TabStop = true;
            this.eulaLinkLabel.UseCompatibleTextRendering = true;
            this.eulaLinkLabel.VisitedLinkColor = Color.FromArgb(63, 169, 245);
            this.eulaLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.eulaLinkLabel_LinkClicked);
            //
            // okButton
            //
            this.okButton.BackColor = SystemColors.Control;
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            //
            // privacyStatementLinkLabel
            //
            this.privacyStatementLinkLabel.ActiveLinkColor = Color.FromArgb(43, 108, 177);
            resources.ApplyResources(this.privacyStatementLinkLabel, "privacyStatementLinkLabel");
            this.privacyStatementLinkLabel.BackColor = Color.Transparent;
            this.privacyStatementLinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            this.privacyStatementLinkLabel.LinkColor = Color.FromArgb(63, 169, 245);
            this.privacyStatementLinkLabel.Name = "privacyStatementLinkLabel";
            this.privacyStatementLinkLabel.TabStop = true;
            this.privacyStatementLinkLabel.UseCompatibleTextRendering = true;
            this.privacyStatementLinkLabel.VisitedLinkColor = Color.FromArgb(63, 169, 245);
            this.privacyStatementLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.privacyStatementLinkLabel_LinkClicked);
            //
            // contactSupportLinkLabel
            //
            this.contactSupportLinkLabel.ActiveLinkColor = Color.FromArgb(43, 108, 177);
            resources.ApplyResources(this.contactSupportLinkLabel, "contactSupportLinkLabel");
            this.contactSupportLinkLabel.BackColor = Color.Transparent;
            this.contactSupportLinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            this.contactSupportLinkLabel.LinkColor = Color.FromArgb(63, 169, 245);
            this.contactSupportLinkLabel.Name = "contactSupportLinkLabel";
            this.contactSupportLinkLabel.TabStop = true;
            this.contactSupportLinkLabel.UseCompatibleTextRendering = true;
            this.contactSupportLinkLabel.VisitedLinkColor = Color.FromArgb(63, 169, 245);
            this.contactSupportLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.contactSupportLinkLabel_LinkClicked);
            //
            // loadLicenseInstallFromFileButton
            //
            this.loadLicenseInstallFromFileButton.BackColor = SystemColors.Control;
            resources.ApplyResources(this.loadLicenseInstallFromFileButton, "loadLicenseInstallFromFileButton");
            this.loadLicenseInstallFromFileButton.Name = "loadLicenseInstallFromFileButton";
            this.localLicenseInstallFromFileToolTip.SetToolTip(this.loadLicenseInstallFromFileButton, resources.GetString("loadLicenseInstallFromFileButton.ToolTip"));
            this.loadLicenseInstallFromFileButton.UseVisualStyleBackColor = true;
            this.loadLicenseInstallFromFileButton.Click += new EventHandler(this.LoadLicenseFromFile);
            //
            // localLicenseUninstallButton
            //
            this.localLicenseUninstallButton.BackColor = SystemColors.Control;
            resources.ApplyResources(this.localLicenseUninstallButton, "localLicenseUninstallButton");
            this.localLicenseUninstallButton.Name = "localLicenseUninstallButton";
            this.localLicenseUninstallButton.UseVisualStyleBackColor = true;
            this.localLicenseUninstallButton.Click += new EventHandler(this.localLicenseUninstallButton_Click);
            //
            // authenticationTimer
            //
            this.authenticationTimer.Interval = 1000;
            this.authenticationTimer.Tick += new EventHandler(this.OnAuthenticationTimer_Tick);
            //
            // authenticationWorker
            //
            this.authenticationWorker.DoWork += new DoWorkEventHandler(this.OnAuthenticateKey);
            this.authenticationWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnAuthenticateKeyComplete);
            //
            // authenticationSubscriptionWorker
            //
            this.authenticationSubscriptionWorker.DoWork += new DoWorkEventHandler(this.OnAuthenticateSubscriptionKey);
            this.authenticationSubscriptionWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnAuthenticateSubscriptionKeyComplete);
            //
            // floatingPingWorker
            //
            this.floatingPingWorker.WorkerSupportsCancellation = true;
            this.floatingPingWorker.DoWork += new DoWorkEventHandler(this.floatingPingWorker_DoWork);
            this.floatingPingWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.floatingPingWorker_RunWorkerCompleted);
            //
            // headerLicensingLabel
            //
            resources.ApplyResources(this.headerLicensingLabel, "headerLicensingLabel");
            this.headerLicensingLabel.BackColor = Color.Transparent;
            this.headerLicensingLabel.ForeColor = Color.White;
            this.headerLicensingLabel.Name = "headerLicensingLabel";
            //
            // headerRanorexLogo
            //
            resources.ApplyResources(this.headerRanorexLogo, "headerRanorexLogo");
            this.headerRanorexLogo.BackColor = Color.Transparent;
            this.headerRanorexLogo.Image = LicenseResources.Ranorex_Logo_small;
            this.headerRanorexLogo.Name = "headerRanorexLogo";
            this.headerRanorexLogo.TabStop = false;
            this.headerRanorexLogo.Click += new EventHandler(this.headerRanorexLogo_Click);
            //
            // useLocalLicenseRadioButton
            //
            resources.ApplyResources(this.useLocalLicenseRadioButton, "useLocalLicenseRadioButton");
            this.useLocalLicenseRadioButton.Name = "useLocalLicenseRadioButton";
            this.useLocalLicenseRadioButton.UseVisualStyleBackColor = true;
            this.useLocalLicenseRadioButton.CheckedChanged += new EventHandler(this.useLocalLicenseRadioButton_CheckedChanged);
            //
            // useFloatingLicenseRadioButton
            //
            resources.ApplyResources(this.useFloatingLicenseRadioButton, "useFloatingLicenseRadioButton");
            this.useFloatingLicenseRadioButton.Name = "useFloatingLicenseRadioButton";
            this.useFloatingLicenseRadioButton.UseVisualStyleBackColor = true;
            this.useFloatingLicenseRadioButton.CheckedChanged += new EventHandler(this.localOrFloatingRadioButton_CheckedChanged);
            //
            // floatingLicenseStatusIcon
            //
            this.floatingLicenseStatusIcon.BackColor = SystemColors.Control;
            this.floatingLicenseStatusIcon.BackgroundImage = LicenseResources.Icons_Recorder_Status_OK;
            resources.ApplyResources(this.floatingLicenseStatusIcon, "floatingLicenseStatusIcon");
            this.floatingLicenseStatusIcon.Name = "floatingLicenseStatusIcon";
            this.floatingLicenseStatusIcon.TabStop = false;
            //
            // floatingLicensePanel
            //
            this.floatingLicensePanel.Controls.Add(this.contactSupportFloatingLinkLabel);
            this.floatingLicensePanel.Controls.Add(this.floatingLicenseDetectServerButton);
            this.floatingLicensePanel.Controls.Add(this.floatingLicenseUninstallServerLicense);
            this.floatingLicensePanel.Controls.Add(this.floatingLicenseStatusIcon);
            this.floatingLicensePanel.Controls.Add(this.floatingLicenseStatusLabel);
            this.floatingLicensePanel.Controls.Add(this.floatingLicenseStatusText);
            this.floatingLicensePanel.Controls.Add(this.floatingLicenseTypeComboBox);
            this.floatingLicensePanel.Controls.Add(this.floatingLicenseTypeLabel);
            this.floatingLicensePanel.Controls.Add(this.floatingLicenseManagerComboBox);
            this.floatingLicensePanel.Controls.Add(this.floatingLicenseManagerLabel);
            resources.ApplyResources(this.floatingLicensePanel, "floatingLicensePanel");
            this.floatingLicensePanel.Name = "floatingLicensePanel";
            //
            // contactSupportFloatingLinkLabel
            //
            this.contactSupportFloatingLinkLabel.ActiveLinkColor = Color.FromArgb(43, 108, 177);
            resources.ApplyResources(this.contactSupportFloatingLinkLabel, "contactSupportFloatingLinkLabel");
            this.contactSupportFloatingLinkLabel.BackColor = Color.Transparent;
            this.contactSupportFloatingLinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            this.contactSupportFloatingLinkLabel.LinkColor = Color.FromArgb(63, 169, 245);
            this.contactSupportFloatingLinkLabel.Name = "contactSupportFloatingLinkLabel";
            this.contactSupportFloatingLinkLabel.TabStop = true;
            this.contactSupportFloatingLinkLabel.UseCompatibleTextRendering = true;
            this.contactSupportFloatingLinkLabel.VisitedLinkColor = Color.FromArgb(63, 169, 245);
            this.contactSupportFloatingLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.contactSupportLinkLabel_LinkClicked);
            //
            // floatingLicenseDetectServerButton
            //
            resources.ApplyResources(this.floatingLicenseDetectServerButton, "floatingLicenseDetectServerButton");
            this.floatingLicenseDetectServerButton.BackColor = SystemColors.Control;
            this.floatingLicenseDetectServerButton.BackgroundImage = LicenseResources.Icons_Spy_Refresh;
            this.floatingLicenseDetectServerButton.FlatAppearance.BorderSize = 0;
            this.floatingLicenseDetectServerButton.Name = "floatingLicenseDetectServerButton";
            this.floatingLicenseDetectServerButton.UseVisualStyleBackColor = false;
            this.floatingLicenseDetectServerButton.Click += new EventHandler(this.floatingLicenseDetectServerButton_Click);
            //
            // floatingLicenseUninstallServerLicense
            //
            this.floatingLicenseUninstallServerLicense.BackColor = SystemColors.Control;
            resources.ApplyResources(this.floatingLicenseUninstallServerLicense, "floatingLicenseUninstallServerLicense");
            this.floatingLicenseUninstallServerLicense.Name = "floatingLicenseUninstallServerLicense";
            this.floatingLicenseUninstallServerLicense.UseVisualStyleBackColor = true;
            this.floatingLicenseUninstallServerLicense.Click += new EventHandler(this.floatingLicenseUninstallServerLicense_Click);
            //
            // floatingLicenseStatusLabel
            //
            resources.ApplyResources(this.floatingLicenseStatusLabel, "floatingLicenseStatusLabel");
            this.floatingLicenseStatusLabel.Name = "floatingLicenseStatusLabel";
            //
            // floatingLicenseStatusText
            //
            resources.ApplyResources(this.floatingLicenseStatusText, "floatingLicenseStatusText");
            this.floatingLicenseStatusText.Name = "floatingLicenseStatusText";
            this.floatingLicenseStatusText.ReadOnly = true;
            this.floatingLicenseStatusText.TabStop = false;
            //
            // floatingLicenseTypeComboBox
            //
            this.floatingLicenseTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.floatingLicenseTypeComboBox.FormattingEnabled = true;
            this.floatingLicenseTypeComboBox.Items.AddRange(new object[] {
                resources.GetString("floatingLicenseTypeComboBox.Items"),
                resources.GetString("floatingLicenseTypeComboBox.Items1"),
                resources.GetString("floatingLicenseTypeComboBox.Items2")});
            resources.ApplyResources(this.floatingLicenseTypeComboBox, "floatingLicenseTypeComboBox");
            this.floatingLicenseTypeComboBox.Name = "floatingLicenseTypeComboBox";
            this.floatingLicenseTypeComboBox.SelectedIndexChanged += new EventHandler(this.floatingLicenseTypeComboBox_SelectedIndexChanged);
            //
            // floatingLicenseTypeLabel
            //
            resources.ApplyResources(this.floatingLicenseTypeLabel, "floatingLicenseTypeLabel");
            this.floatingLicenseTypeLabel.Name = "floatingLicenseTypeLabel";
            //
            // floatingLicenseManagerComboBox
            //
            this.floatingLicenseManagerComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.floatingLicenseManagerComboBox, "floatingLicenseManagerComboBox");
            this.floatingLicenseManagerComboBox.Name = "floatingLicenseManagerComboBox";
            this.floatingLicenseManagerComboBox.SelectedIndexChanged += new EventHandler(this.floatingLicenseManagerComboBox_SelectedIndexChanged);
            this.floatingLicenseManagerComboBox.KeyPress += new KeyPressEventHandler(this.CheckKeys);
            //
            // floatingLicenseManagerLabel
            //
            resources.ApplyResources(this.floatingLicenseManagerLabel, "floatingLicenseManagerLabel");
            this.floatingLicenseManagerLabel.Name = "floatingLicenseManagerLabel";
            //
            // localLicenseMachineNameText
            //
            resources.ApplyResources(this.localLicenseMachineNameText, "localLicenseMachineNameText");
            this.localLicenseMachineNameText.Name = "localLicenseMachineNameText";
            this.localLicenseMachineNameText.ReadOnly = true;
            this.localLicenseMachineNameText.TabStop = false;
            //
            // localLicenseMachineNameLabel
            //
            resources.ApplyResources(this.localLicenseMachineNameLabel, "localLicenseMachineNameLabel");
            this.localLicenseMachineNameLabel.Name = "localLicenseMachineNameLabel";
            //
            // localLicenseLicensedToText
            //
            resources.ApplyResources(this.localLicenseLicensedToText, "localLicenseLicensedToText");
            this.localLicenseLicensedToText.Name = "localLicenseLicensedToText";
            this.localLicenseLicensedToText.ReadOnly = true;
            this.localLicenseLicensedToText.TabStop = false;
            //
            // localLicenseLicensedToLabel
            //
            resources.ApplyResources(this.localLicenseLicensedToLabel, "localLicenseLicensedToLabel");
            this.localLicenseLicensedToLabel.Name = "localLicenseLicensedToLabel";
            //
            // localLicenseKeyTextBox
            //
            resources.ApplyResources(this.localLicenseKeyTextBox, "localLicenseKeyTextBox");
            this.localLicenseKeyTextBox.Name = "localLicenseKeyTextBox";
            this.localLicenseKeyTextBox.TextChanged += new EventHandler(this.localLicenseKeyTextBox_TextChanged);
            this.localLicenseKeyTextBox.KeyPress += new KeyPressEventHandler(this.CheckForEnter);
            //
            // localLicenseTypeText
            //
            resources.ApplyResources(this.localLicenseTypeText, "localLicenseTypeText");
            this.localLicenseOnVirtualMachine.SetIconAlignment(this.localLicenseTypeText, (ErrorIconAlignment)resources.GetObject("localLicenseTypeText.IconAlignment"));
            this.localLicenseOnVirtualMachine.SetIconPadding(this.localLicenseTypeText, (int)resources.GetObject("localLicenseTypeText.IconPadding"));
            this.localLicenseTypeText.Name = "localLicenseTypeText";
            this.localLicenseTypeText.ReadOnly = true;
            this.localLicenseTypeText.TabStop = false;
            //
            // localLicenseTypeLabel
            //
            resources.ApplyResources(this.localLicenseTypeLabel, "localLicenseTypeLabel");
            this.localLicenseTypeLabel.Name = "localLicenseTypeLabel";
            //
            // localLicenseSubscriptionEndsText
            //
            resources.ApplyResources(this.localLicenseSubscriptionEndsText, "localLicenseSubscriptionEndsText");
            this.localLicenseSubscriptionEndsText.Name = "localLicenseSubscriptionEndsText";
            this.localLicenseSubscriptionEndsText.ReadOnly = true;
            this.localLicenseSubscriptionEndsText.TabStop = false;
            //
            // localLicenseInstallKeyButton
            //
            this.localLicenseInstallKeyButton.BackColor = SystemColors.Control;
            resources.ApplyResources(this.localLicenseInstallKeyButton, "localLicenseInstallKeyButton");
            this.localLicenseInstallKeyButton.Name = "localLicenseInstallKeyButton";
            this.localLicenseInstallKeyButton.UseVisualStyleBackColor = true;
            this.localLicenseInstallKeyButton.Click += new EventHandler(this.localLicenseInstallKeyButton_Click);
            //
            // localLicenseSubscriptionValidIcon
            //
            this.localLicenseSubscriptionValidIcon.BackColor = SystemColors.Control;
            this.localLicenseSubscriptionValidIcon.BackgroundImage = LicenseResources.Icons_Recorder_Status_OK;
            resources.ApplyResources(this.localLicenseSubscriptionValidIcon, "localLicenseSubscriptionValidIcon");
            this.localLicenseSubscriptionValidIcon.Name = "localLicenseSubscriptionValidIcon";
            this.localLicenseSubscriptionValidIcon.TabStop = false;
            //
            // localLicensePanel
            //
            this.localLicensePanel.Controls.Add(this.contactSupportLinkLabel);
            this.localLicensePanel.Controls.Add(this.noLocalLicenseInstalledLabel);
            this.localLicensePanel.Controls.Add(this.localLicenseMaskedKeyLabel);
            this.localLicensePanel.Controls.Add(this.localLicenseRequestRenewalButton);
            this.localLicensePanel.Controls.Add(this.localLicenseMaskedKeyText);
            this.localLicensePanel.Controls.Add(this.localLicenseUninstallButton);
            this.localLicensePanel.Controls.Add(this.localLicenseSubscriptionValidIcon);
            this.localLicensePanel.Controls.Add(this.localLicenseSubscriptionEndsText);
            this.localLicensePanel.Controls.Add(this.localLicenseTypeLabel);
            this.localLicensePanel.Controls.Add(this.localLicenseTypeText);
            this.localLicensePanel.Controls.Add(this.localLicenseLicensedToLabel);
            this.localLicensePanel.Controls.Add(this.localLicenseLicensedToText);
            this.localLicensePanel.Controls.Add(this.localLicenseMachineNameLabel);
            this.localLicensePanel.Controls.Add(this.localLicenseMachineNameText);
            resources.ApplyResources(this.localLicensePanel, "localLicensePanel");
            this.localLicensePanel.Name = "localLicensePanel";
            //
            // noLocalLicenseInstalledLabel
            //
            resources.ApplyResources(this.noLocalLicenseInstalledLabel, "noLocalLicenseInstalledLabel");
            this.noLocalLicenseInstalledLabel.ForeColor = Color.FromArgb(151, 151, 151);
            this.noLocalLicenseInstalledLabel.Name = "noLocalLicenseInstalledLabel";
            //
            // localLicenseMaskedKeyLabel
            //
            resources.ApplyResources(this.localLicenseMaskedKeyLabel, "localLicenseMaskedKeyLabel");
            this.localLicenseMaskedKeyLabel.Name = "localLicenseMaskedKeyLabel";
            //
            // localLicenseRequestRenewalButton
            //
            this.localLicenseRequestRenewalButton.BackColor = SystemColors.Control;
            resources.ApplyResources(this.localLicenseRequestRenewalButton, "localLicenseRequestRenewalButton");
            this.localLicenseRequestRenewalButton.Name = "localLicenseRequestRenewalButton";
            this.localLicenseRequestRenewalButton.UseVisualStyleBackColor = true;
            this.localLicenseRequestRenewalButton.Click += new EventHandler(this.localLicenseRequestRenewalButton_Click);
            //
            // localLicenseMaskedKeyText
            //
            resources.ApplyResources(this.localLicenseMaskedKeyText, "localLicenseMaskedKeyText");
            this.localLicenseMaskedKeyText.Name = "localLicenseMaskedKeyText";
            this.localLicenseMaskedKeyText.ReadOnly = true;
            this.localLicenseMaskedKeyText.TabStop = false;
            //
            // localLicenseGroupBox
            //
            this.localLicenseGroupBox.Controls.Add(this.localLicensePanel);
            resources.ApplyResources(this.localLicenseGroupBox, "localLicenseGroupBox");
            this.localLicenseGroupBox.Name = "localLicenseGroupBox";
            this.localLicenseGroupBox.TabStop = false;
            //
            // floatingLicenseGroupBox
            //
            this.floatingLicenseGroupBox.Controls.Add(this.floatingLicensePanel);
            resources.ApplyResources(this.floatingLicenseGroupBox, "floatingLicenseGroupBox");
            this.floatingLicenseGroupBox.Name = "floatingLicenseGroupBox";
            this.floatingLicenseGroupBox.TabStop = false;
            //
            // subscriptionLicensePanel
            //
            this.subscriptionLicensePanel.Controls.Add(this.configureProxyButton);
            this.subscriptionLicensePanel.Controls.Add(this.lblSubscriptionLicenseInfo);
            this.subscriptionLicensePanel.Controls.Add(this.subscriptionRemoveconfigButton);
            this.subscriptionLicensePanel.Controls.Add(this.advancedconfigCheckbox);
            this.subscriptionLicensePanel.Controls.Add(this.keySubscriptionValidateButton);
            this.subscriptionLicensePanel.Controls.Add(this.subscriptionLicenseStatusIcon);
            this.subscriptionLicensePanel.Controls.Add(this.contactSupportSubscriptionLinkLabel);
            this.subscriptionLicensePanel.Controls.Add(this.keysubscriptiontextBox);
            this.subscriptionLicensePanel.Controls.Add(this.keygenServerUrlsubscriptiontextBox);
            this.subscriptionLicensePanel.Controls.Add(this.keySubscriptionLabel);
            resources.ApplyResources(this.subscriptionLicensePanel, "subscriptionLicensePanel");
            this.subscriptionLicensePanel.Name = "subscriptionLicensePanel";
            //
            // lblSubscriptionLicenseInfo
            //
            resources.ApplyResources(this.lblSubscriptionLicenseInfo, "lblSubscriptionLicenseInfo");
            this.lblSubscriptionLicenseInfo.Name = "lblSubscriptionLicenseInfo";
            //
            // subscriptionRemoveconfigButton
            //
            this.subscriptionRemoveconfigButton.BackColor = SystemColors.Window;
            resources.ApplyResources(this.subscriptionRemoveconfigButton, "subscriptionRemoveconfigButton");
            this.subscriptionRemoveconfigButton.Name = "subscriptionRemoveconfigButton";
            this.subscriptionRemoveconfigButton.UseVisualStyleBackColor = true;
            this.subscriptionRemoveconfigButton.Click += new EventHandler(this.subscriptionRemoveconfigButton_Click);
            //
            // advancedconfigCheckbox
            //
            resources.ApplyResources(this.advancedconfigCheckbox, "advancedconfigCheckbox");
            this.advancedconfigCheckbox.Name = "advancedconfigCheckbox";
            this.advancedconfigCheckbox.UseVisualStyleBackColor = true;
            this.advancedconfigCheckbox.CheckedChanged += new EventHandler(this.advancedconfigCheckbox_CheckedChanged);
            //
            // keySubscriptionValidateButton
            //
            this.keySubscriptionValidateButton.BackColor = SystemColors.Window;
            resources.ApplyResources(this.keySubscriptionValidateButton, "keySubscriptionValidateButton");
            this.keySubscriptionValidateButton.Name = "keySubscriptionValidateButton";
            this.keySubscriptionValidateButton.UseVisualStyleBackColor = true;
            this.keySubscriptionValidateButton.Click += new EventHandler(this.validate_Click);
            //
            // subscriptionLicenseStatusIcon
            //
            this.subscriptionLicenseStatusIcon.BackColor = SystemColors.Window;
            this.subscriptionLicenseStatusIcon.BackgroundImage = LicenseResources.Icons_Recorder_Status_Warning;
            resources.ApplyResources(this.subscriptionLicenseStatusIcon, "subscriptionLicenseStatusIcon");
            this.subscriptionLicenseStatusIcon.Name = "subscriptionLicenseStatusIcon";
            this.subscriptionLicenseStatusIcon.TabStop = false;
            //
            // contactSupportSubscriptionLinkLabel
            //
            this.contactSupportSubscriptionLinkLabel.ActiveLinkColor = Color.FromArgb(43, 108, 177);
            resources.ApplyResources(this.contactSupportSubscriptionLinkLabel, "contactSupportSubscriptionLinkLabel");
            this.contactSupportSubscriptionLinkLabel.BackColor = Color.Transparent;
            this.contactSupportSubscriptionLinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            this.contactSupportSubscriptionLinkLabel.LinkColor = Color.FromArgb(63, 169, 245);
            this.contactSupportSubscriptionLinkLabel.Name = "contactSupportSubscriptionLinkLabel";
            this.contactSupportSubscriptionLinkLabel.TabStop = true;
            this.contactSupportSubscriptionLinkLabel.UseCompatibleTextRendering = true;
            this.contactSupportSubscriptionLinkLabel.VisitedLinkColor = Color.FromArgb(63, 169, 245);
            this.contactSupportSubscriptionLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.contactSupportLinkLabel_LinkClicked);
            //
            // keysubscriptiontextBox
            //
            resources.ApplyResources(this.keysubscriptiontextBox, "keysubscriptiontextBox");
            this.keysubscriptiontextBox.Name = "keysubscriptiontextBox";
            //
            // keygenServerUrlsubscriptiontextBox
            //
            resources.ApplyResources(this.keygenServerUrlsubscriptiontextBox, "keygenServerUrlsubscriptiontextBox");
            this.keygenServerUrlsubscriptiontextBox.Name = "keygenServerUrlsubscriptiontextBox";
            //
            // keySubscriptionLabel
            //
            resources.ApplyResources(this.keySubscriptionLabel, "keySubscriptionLabel");
            this.keySubscriptionLabel.Name = "keySubscriptionLabel";
            //
            // localLicenseInstallKeyPanel
            //
            this.localLicenseInstallKeyPanel.Controls.Add(this.localLicenseKeyTextBox);
            this.localLicenseInstallKeyPanel.Controls.Add(this.loadLicenseInstallFromFileButton);
            this.localLicenseInstallKeyPanel.Controls.Add(this.localLicenseInstallKeyButton);
            resources.ApplyResources(this.localLicenseInstallKeyPanel, "localLicenseInstallKeyPanel");
            this.localLicenseInstallKeyPanel.Name = "localLicenseInstallKeyPanel";
            //
            // subscriptionLicenseGroupBox
            //
            this.subscriptionLicenseGroupBox.Controls.Add(this.subscriptionLicensePanel);
            resources.ApplyResources(this.subscriptionLicenseGroupBox, "subscriptionLicenseGroupBox");
            this.subscriptionLicenseGroupBox.Name = "subscriptionLicenseGroupBox";
            this.subscriptionLicenseGroupBox.TabStop = false;
            //
            // floatingLicenseStatusToolTip
            //
            this.floatingLicenseStatusToolTip.AutoPopDelay = 30000;
            this.floatingLicenseStatusToolTip.InitialDelay = 500;
            this.floatingLicenseStatusToolTip.ReshowDelay = 100;
            //
            // localLicenseOnVirtualMachine
            //
            this.localLicenseOnVirtualMachine.BlinkRate = 1000;
            this.localLicenseOnVirtualMachine.BlinkStyle = ErrorBlinkStyle.AlwaysBlink;
            this.localLicenseOnVirtualMachine.ContainerControl = this;
            //
            // perpetualGroupBox
            //
            this.perpetualGroupBox.Controls.Add(this.useLocalLicenseRadioButton);
            this.perpetualGroupBox.Controls.Add(this.useFloatingLicenseRadioButton);
            resources.ApplyResources(this.perpetualGroupBox, "perpetualGroupBox");
            this.perpetualGroupBox.Name = "perpetualGroupBox";
            this.perpetualGroupBox.TabStop = false;
            //
            // useSubscriptionLicenseRadioButton
            //
            resources.ApplyResources(this.useSubscriptionLicenseRadioButton, "useSubscriptionLicenseRadioButton");
            this.useSubscriptionLicenseRadioButton.Name = "useSubscriptionLicenseRadioButton";
            this.useSubscriptionLicenseRadioButton.UseVisualStyleBackColor = true;
            this.useSubscriptionLicenseRadioButton.CheckedChanged += new EventHandler(this.useSubscriptionLicenseRadioButton_CheckedChanged);
            //
            // subscriptionGroupBox
            //
            this.subscriptionGroupBox.Controls.Add(this.useSubscriptionLicenseRadioButton);
            resources.ApplyResources(this.subscriptionGroupBox, "subscriptionGroupBox");
            this.subscriptionGroupBox.Name = "subscriptionGroupBox";
            this.subscriptionGroupBox.TabStop = false;
            //
            // configureProxyButton
            //
            resources.ApplyResources(this.configureProxyButton, "configureProxyButton");
            this.configureProxyButton.Name = "configureProxyButton";
            this.configureProxyButton.UseVisualStyleBackColor = true;
            this.configureProxyButton.Click += new EventHandler(this.configureProxyButton_Click);
            //
            // AuthenticatedLicenseInstallForm
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.BackgroundImage = LicenseResources.Background_Top;
            this.Controls.Add(this.subscriptionGroupBox);
            this.Controls.Add(this.perpetualGroupBox);
            this.Controls.Add(this.subscriptionLicenseGroupBox);
            this.Controls.Add(this.localLicenseInstallKeyPanel);
            this.Controls.Add(this.headerLicensingLabel);
            this.Controls.Add(this.headerRanorexLogo);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.localLicenseGroupBox);
            this.Controls.Add(this.floatingLicenseGroupBox);
            this.Cursor = Cursors.Arrow;
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AuthenticatedLicenseInstallForm";
            this.TopMost = true;
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            ((ISupportInitialize)(this.headerRanorexLogo)).EndInit();
            ((ISupportInitialize)(this.floatingLicenseStatusIcon)).EndInit();
            this.floatingLicensePanel.ResumeLayout(false);
            this.floatingLicensePanel.PerformLayout();
            ((ISupportInitialize)(this.localLicenseSubscriptionValidIcon)).EndInit();
            this.localLicensePanel.ResumeLayout(false);
            this.localLicensePanel.PerformLayout();
            this.localLicenseGroupBox.ResumeLayout(false);
            this.floatingLicenseGroupBox.ResumeLayout(false);
            this.subscriptionLicensePanel.ResumeLayout(false);
            this.subscriptionLicensePanel.PerformLayout();
            ((ISupportInitialize)(this.subscriptionLicenseStatusIcon)).EndInit();
            this.localLicenseInstallKeyPanel.ResumeLayout(false);
            this.localLicenseInstallKeyPanel.PerformLayout();
            this.subscriptionLicenseGroupBox.ResumeLayout(false);
            ((ISupportInitialize)(this.localLicenseOnVirtualMachine)).EndInit();
            this.perpetualGroupBox.ResumeLayout(false);
            this.perpetualGroupBox.PerformLayout();
            this.subscriptionGroupBox.ResumeLayout(false);
            this.subscriptionGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Overridable methods ...

        /// <summary>
        /// Gets the license provider - derived classes should override this method if they need to customize the license
        /// provider configuration in some way
        /// </summary>
        protected virtual AuthenticatedLicenseProvider GetLicenseProvider()
        {
            // Default provider with no extra configuration.
            return new AuthenticatedLicenseProvider();
        }

        /// <summary>
        /// Called to save a license to a file - derived classes should override this method if they need to customize the
        /// the way licenses are saved (e.g. to save to Isolated Storage instead of the file system)
        /// </summary>
        protected virtual void SaveLicense(AuthenticatedLicense license)
        {
            // Offers the configured license path as the default file name. Nothing is written if
            // the user cancels.
            SaveFileDialog saveForm = new SaveFileDialog();
            saveForm.Title = LicenseResources.SaveLicenseTitle;
            saveForm.Filter = LicenseResources.LicenseFileFilter;
            saveForm.FileName = RanorexLicenseFileName;
            saveForm.DefaultExt = "lic";
            if (saveForm.ShowDialog() == DialogResult.OK)
            {
                this.LicenseProvider.WriteLicense(saveForm.FileName, license);
            }
        }

        /// <summary>
        /// Called to install the license - can be override by subclasses to implement a different
        /// mechanism for installing a license
        /// </summary>
        protected virtual void InstallLicense(string authenticationKey)
        {
            // Ignores the request while an authentication is already running, for example a second
            // Enter press in the key box.
            if (this.authenticationTimer.Enabled)
            {
                return;
            }

            // Normalizing first means the floating and evaluation checks below, and the worker,
            // all see the same upper-case key.
            authenticationKey = FilterNonAlphanumericsAndMinus(authenticationKey);
            // Floating keys are refused here with an error message that names the normalized key.
            if (LicenseHelper.IsFloatingAuthenticationKey(authenticationKey))
            {
                // can not install floating key
                string errorMsg = string.Format(LicenseResources.InvalidFloatingKeyMsg, authenticationKey);
                MessageBox.Show(
                    this,
                    errorMsg,
                    LicenseResources.InvalidAuthenticationKeyTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            // On a virtual machine only evaluation keys may be authenticated.
            if (VirtualMachineDetection.IsRunningOnVirtualMachine())
            {
                if (!LicenseHelper.IsEvaluationAuthenticationKey(authenticationKey))
                {
                    this.LicenseProvider.ShowInstallationOnVirtualMachinesNotAllowed();
                    return;
                }
            }

            // Shows the progress text, disables the install button and the bottom panel, and
            // forces a repaint so the change is visible before the worker starts.
            this.localLicenseTypeText.Text = LicenseResources.AuthenticatingTxt;
            this.localLicenseInstallKeyButton.Enabled = false;
            this.Refresh();
            this.Cursor = Cursors.WaitCursor;

            // Disable any clicks on controls
            this.bottomPanel.Enabled = false;

            // Start initiating a authentication of the key updating the text in the
            // top textbox while the activation is occurring.
            this.authenticationTimer.Start();
            // The key is authenticated in OnAuthenticateKey. OnAuthenticateKeyComplete later stops
            // the timer and re-enables the bottom panel.
            this.authenticationWorker.RunWorkerAsync(authenticationKey);
        }

        #endregion

        #region Protected methods ...

        /// <summary>
        /// Installs a license read from a file, in this order: pick a file, read it (a null result
        /// ends quietly), validate it and show the status message unless it is Valid, refuse
        /// floating licenses, refuse non-evaluation licenses on a virtual machine, then install it
        /// and refresh the local panel. No online authentication happens on this path.
        /// </summary>
        protected void LoadLicenseFromFile(object sender, EventArgs e)
        {
            OpenFileDialog openForm = new OpenFileDialog();
            openForm.Title = LicenseResources.LoadLicenseTitle;
            openForm.Filter = LicenseResources.LicenseFileFilter;
            if (openForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            AuthenticatedLicense license = this.LicenseProvider.ReadLicense(openForm.FileName);
            if (license == null)
            {
                return;
            }
            this.LicenseProvider.ValidateLicense(license);
            if (license.Status != AuthenticatedLicenseStatus.Valid)
            {
                this.LicenseProvider.ShowInvalidStatusMessage(license);
                return;
            }
            if (LicenseHelper.IsFloatingLicense(license))
            {
                // can not install floating key
                LicenseProvider.ShowLicenseError(LicenseResources.InvalidFloatingLicenseMsg);
                return;
            }

            if (VirtualMachineDetection.IsRunningOnVirtualMachine())
            {
                if (!LicenseHelper.IsEvaluationLicense(license))
                {
                    this.LicenseProvider.ShowInstallationOnVirtualMachinesNotAllowed();
                    return;
                }
            }

            this.InstallLicense(license);
            this.UpdateLocalLicenseInfo();
        }

        /// <summary>
        /// Closing is vetoed while authentication runs, or when the user chooses to stay and fix an
        /// unsaved manager entry. The ping worker is cancelled only if the form really closes.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            e.Cancel = this.ShouldCloseBeCanceled();
            if (!e.Cancel)
            {
                this.floatingPingWorker.CancelAsync();
            }
        }

        #endregion

        #region private methods ...

        /// <summary>
        /// Read from the configuration on each access.
        /// </summary>
        private static string RanorexLicenseFileName => LicensingSystem.Config.GetCreateFilePath_License();

        /// <summary>
        /// Upper-cases and trims the key, then keeps only digits, A to Z and '-'. For example, "
        /// ab-12 cd" becomes "AB-12 CD" and then "AB-12CD". Null and empty strings are returned
        /// unchanged.
        /// </summary>
        private static string FilterNonAlphanumericsAndMinus(string authenticationKey)
        {
            if (string.IsNullOrEmpty(authenticationKey))
            {
                return authenticationKey;
            }

            authenticationKey = authenticationKey.ToUpperInvariant().Trim();
            var result = new StringBuilder();
            foreach (var c in authenticationKey)
            {
                if ((c >= '0' && c <= '9') ||
                    (c >= 'A' && c <= 'Z') ||
                    c == '-')
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Shows the manual uninstall details for a key that has already been removed locally.
        /// Other classes in the assembly can also call it.
        /// </summary>
        internal static void StartManualLicenseUninstall(IWin32Window owner, string maskedAuthKey, int serialNo, string computerId)
        {
            var body = CreateLicenseUninstallText(maskedAuthKey, serialNo, computerId);
            ShowManualLicenseUninstallInfo(owner, body);
        }

        /// <summary>
        /// Builds three lines. The extra tab on the Key and Serial lines aligns their values with
        /// the longer "Old Machine" label; serial 42, for example, gives "Serial:\t\t42".
        /// </summary>
        private static string CreateLicenseUninstallText(string maskedAuthKey, int serialNo, string computerId)
        {
            var sb = new StringBuilder();
            AppendPair(sb, "Key", "\t" + maskedAuthKey);
            AppendPair(sb, "Serial", "\t" + serialNo);
            AppendPair(sb, "Old Machine", computerId);
            return sb.ToString();
        }

        /// <summary>
        /// Writes "key:\tvalue" followed by the platform newline.
        /// </summary>
        private static void AppendPair(StringBuilder sb, string key, string value)
        {
            sb.Append(key);
            sb.Append(":\t");
            sb.AppendLine(value);
        }

        /// <summary>
        /// Result of a floating ping: the exception (null on success) together with the info that
        /// was pinged, so the completion handler can show its host in either case.
        /// </summary>
        private class CompletedPing
        {
            public readonly Exception ex;
            public readonly LicenseManagerInfo lsi;

            public CompletedPing(Exception e, LicenseManagerInfo lsi)
            {
                this.ex = e;
                this.lsi = lsi;
            }
        }

        /// <summary>
        /// Lets UpdateLicenseCombo call itself again on the UI thread.
        /// </summary>
        private delegate void UpdateLicenseComboDelegate(IList<string> discoveredServers);

        /// <summary>
        /// Based on discussions found here:
        /// http://blogs.msdn.com/b/dotnetinterop/archive/2008/04/25/launching-the-default-mail-client-from-managed-code.aspx
        /// http://stackoverflow.com/questions/2162082/maximum-length-of-ms-outlook-message-body-text-conversion-to-html
        /// http://stackoverflow.com/questions/8871311/maximum-number-of-characters-for-a-url-via-explorer
        ///
        /// Also see http://msdn.microsoft.com/en-us/library/system.net.mail.smtpclient.aspx ("excessively large messages" cause delivery error)
        /// </summary>
        private static void SendEmail(string emailAddress, string subject, string body)
        {
            // even without '&' and '%' these characters have special meanings in email links which we need to escape as well
            body = body.Replace("\t", "%09");
            // Tabs become %09, carriage returns are dropped and line feeds become %0A. So
            // "a\tb\r\nc" is sent as "a%09b%0Ac".
            body = body.Replace("\r", string.Empty);
            body = body.Replace("\n", "%0A");

            // The first parameter starts with '?' and the next with '&'. With subject "S" and body
            // "x" the link ends "?subject=S&body=x"; with no subject, the body takes the '?'.
            var start = "mailto:" + emailAddress;
            var sep = '?';
            if (!string.IsNullOrEmpty(subject))
            {
                start = start + sep + "subject=" + subject;
                sep = '&';
            }
            if (!string.IsNullOrEmpty(body))
            {
                start = start + sep + "body=" + body;
            }
            // Shell execution hands the mailto link to the default mail client. Any exception goes
            // to the caller, and localLicenseRequestRenewalButton_Click catches it.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(start) { UseShellExecute = true });
        }
        #endregion

        /// <summary>
        /// Shows the message with the error prefix in the status box and the full message without
        /// the prefix in its tooltip. It also disables the type combo until a later save succeeds.
        /// </summary>
        private void SetLicenseManagerError(string message)
        {
            this.floatingLicenseStatusText.Text =
                LicenseResources.FloatingLicenseErrorStatusPrefix + message;
            this.floatingLicenseStatusToolTip.SetToolTip(this.floatingLicenseStatusText, message);
            this.floatingLicenseTypeComboBox.Enabled = false;
            this.floatingLicenseStatusIcon.BackgroundImage = LicenseResources.Icons_Recorder_Status_Error;
        }

        /// <summary>
        /// Runs on the worker thread. The result is the license AuthenticateKey returns (possibly
        /// null) or the exception it threw, and OnAuthenticateKeyComplete tells the cases apart by
        /// type.
        /// </summary>
        private void OnAuthenticateKey(object sender, DoWorkEventArgs e)
        {
            string key = e.Argument as string;
            try
            {
                AuthenticatedLicense license =
                    this.LicenseProvider.AuthenticateKey(key);
                e.Result = license;
            }
            catch (Exception ex)
            {
                e.Result = ex;
            }
        }

        /// <summary>
        /// Only an exception signals failure; the response type is discarded. A null info does
        /// nothing, which callers treat as success.
        /// </summary>
        private static void PingManagerUsingTCP(LicenseManagerInfo lsi)
        {
            if (lsi == null)
            {
                return;
            }

            MessageType responseType;

            LicenseHelper.SendServerRequest(lsi, MessageType.Ping, "", out responseType);
        }

        /// <summary>
        /// Checks for cancellation once, before pinging, so a cancel requested during the ping
        /// itself is not seen. Success and failure both come back as a CompletedPing, so the
        /// handler has the pinged info either way.
        /// </summary>
        private void floatingPingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            LicenseManagerInfo lsi = e.Argument as LicenseManagerInfo;
            try
            {
                // TCP ping the floating license manager
                PingManagerUsingTCP(lsi);
                e.Result = new CompletedPing(null, lsi);
            }
            catch (Exception ex)
            {
                e.Result = new CompletedPing(ex, lsi);
            }
        }

        /// <summary>
        /// Handles completion of a authentication operation progress window - either authenticate the license
        /// and install it or show an error message
        /// </summary>
        private void OnAuthenticateKeyComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // Stopping the timer first clears the in-progress flag that InstallLicense and the
            // install button check.
            this.authenticationTimer.Stop();
            this.Cursor = Cursors.Default;
            // Three outcomes. A license is installed, an exception is explained, and any other
            // result, such as null, is reported as an invalid key using the text still in the key
            // box.
            if (e.Result is AuthenticatedLicense)
            {
                this.InstallLicense(e);
            }
            else
            {
                Exception ex = e.Result as Exception;
                if (ex != null)
                {
                    // An error occurred during the authentication
                    this.HandleAuthenticationException(ex);
                }
                else
                {
                    string msg = string.Format(
                        LicenseResources.InvalidAuthenticationKeyMsg,
                        this.localLicenseKeyTextBox.Text);
                    MessageBox.Show(
                        this,
                        msg,
                        LicenseResources.InvalidAuthenticationKeyTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }

            // Runs in every outcome: it refreshes the panel, recomputes the install button now
            // that the timer is stopped, and re-enables the bottom panel.
            this.UpdateLocalLicenseInfo();
            this.bottomPanel.Enabled = true;
        }

        /// <summary>
        /// Validates a subscription on the worker thread using the (info, activateIfNeeded) tuple
        /// from OnLoad or InstallSubscriptionLicense. The shared CurrentSubscriptionLicenseManager
        /// is reused when its key and URL match the info; otherwise it is disposed and replaced.
        /// Result is the info on success, or the exception for any failure, including an expired
        /// license or one that is checked out while an online license manager is in use.
        /// </summary>
        private void OnAuthenticateSubscriptionKey(object sender, DoWorkEventArgs e)
        {
            var argument = (ValueTuple<SubscriptionLicenseManagerInfo, bool>)e.Argument;
            var lsi = argument.Item1;
            var activateIfNeeded = argument.Item2;
            try
            {
                var fingerPrint = LicenseHelper.GetMachineFingerPrint();
                var machineName = LicenseHelper.GetMachineOSUserName();
                var ipAddress = LicenseHelper.GetMachineIPAddress();

                var manager = LicenseHelper.CurrentSubscriptionLicenseManager;
                var currentLicense = manager?.CurrentLicense;
                var currentValidationUrl = manager?.ValidationUrl;
                if (manager == null || currentLicense?.Attributes.Key != lsi.SubscriptionKey ||
                    currentValidationUrl != lsi.KeygenServerUrl)
                {
                    // The old manager is disposed before a new one takes its place in the shared
                    // static property.
                    manager?.Dispose();
                    LicenseHelper.CurrentSubscriptionLicenseManager =
                        new Keygen.Licensing.SubscriptionLicenseManager(lsi.KeygenServerUrl, lsi.SubscriptionKey, fingerPrint, machineName, ipAddress);
                }

                // Blocks this worker thread until validation finishes. GetAwaiter().GetResult()
                // rethrows the original exception rather than an AggregateException, so the dialog
                // later shows its own message.
                LicenseHelper.CurrentSubscriptionLicenseManager.Validate(activateIfNeeded).GetAwaiter().GetResult();
                // Result is set before the expiry and checkout checks. If either check throws, the
                // catch replaces it with the exception.
                e.Result = lsi;
                subscriptionLicenseStatusIcon.BackgroundImage = LicenseResources.Icons_Recorder_Status_OK;
                if (LicenseHelper.CurrentSubscriptionLicenseManager.LicenseExpired)
                {
                    throw new InvalidOperationException(LicenseResources.SubscriptionLicenseExpired);
                }

                if (LicenseHelper.IsSubscriptionLicenseCheckedOutAndUsedWithOnlineLicenseManager())
                {
                    throw new InvalidOperationException(LicenseResources.SubscriptionLicenseCheckedOutErrorMsg);
                }
            }
            catch (Exception ex)
            {
                e.Result = ex;
            }
        }

        /// <summary>
        /// Runs on the UI thread. On success the info is saved and remembered, the inputs are
        /// locked, the remove button is enabled and the expiry label is filled in. On an exception
        /// the error icon is shown and the saved settings and shared manager are cleared before the
        /// error dialog appears. Any other result gets a generic message.
        /// </summary>
        private void OnAuthenticateSubscriptionKeyComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Cursor = Cursors.Default;
            if (e.Result is SubscriptionLicenseManagerInfo)
            {
                var licenseManagerInfo = e.Result as SubscriptionLicenseManagerInfo;
                LicenseHelper.SaveSubscriptionLicenseManagerInfo(licenseManagerInfo);
                this._lastReadSubscriptionInfo = licenseManagerInfo;
                keygenServerUrlsubscriptiontextBox.Text = licenseManagerInfo.KeygenServerUrl;
                keysubscriptiontextBox.Text = licenseManagerInfo.SubscriptionKey;
                keysubscriptiontextBox.Enabled = false;
                advancedconfigCheckbox.Enabled = false;
                subscriptionRemoveconfigButton.Enabled = true;
                keySubscriptionValidateButton.Enabled = false;
                keygenServerUrlsubscriptiontextBox.Enabled = false;
                subscriptionLicenseStatusIcon.BackgroundImage = LicenseResources.Icons_Recorder_Status_OK;

                this.SetSubscriptionLicenseInfoText();
                return;
            }

            if (e.Result is Exception ex)
            {
                // An error occurred during the subscription key authentication
                subscriptionLicenseStatusIcon.BackgroundImage = LicenseResources.Icons_Recorder_Status_Error;

                // Clearing the saved info and the shared manager means the next attempt builds a
                // fresh manager instead of reusing the failed one.
                LicenseHelper.RemoveLicenseManagerInfo();
                LicenseHelper.CurrentSubscriptionLicenseManager = null;
                this.HandleSubscriptionLicenseAuthenticationException(ex);
            }
            else
            {
                MessageBox.Show(
                    this,
                    LicenseResources.SubscriptionLicenseUnknownAuthenticationErrorMsg,
                    LicenseResources.InvalidAuthenticationKeyTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Cancelled must be checked first, because reading Result after a cancelled run throws an
        /// InvalidOperationException.
        /// </summary>
        private void floatingPingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Cursor = Cursors.Default;
            if (e.Cancelled)
            {
                this.SetLicenseManagerError(LicenseResources.FloatingLicenseLicenseManagerPingingCanceled);
                return;
            }

            var completedPing = e.Result as CompletedPing;
            if (completedPing.ex != null)
            {
                // The pinged host is put back in the combo so it stays visible next to the error.
                this.floatingLicenseManagerComboBox.Text = completedPing.lsi.HostName;
                this.SetLicenseManagerError(completedPing.ex.Message);
                return;
            }

            var li = completedPing.lsi;
            this.floatingLicenseManagerComboBox.Text = li.HostName;
            // An unknown type character maps to -1, which leaves the type combo with no selection.
            this.floatingLicenseTypeComboBox.SelectedIndex = this.LicenseTypeToIndex(li.LicenseType);
            this.floatingLicenseStatusText.Text =
                LicenseResources.FloatingLicenseUsingLicenseManagerStatusPrefix + AddressMapping.FormattedHostWithPort(li.HostName, li.Port);
            this.floatingLicenseStatusIcon.BackgroundImage = LicenseResources.Icons_Recorder_Status_OK;
        }

        /// <summary>
        /// "Authentications exceeded" and "key was renewed" errors get fixed messages. Any other
        /// error, with its own text for a WebException, offers to save an unauthenticated license
        /// file that holds the typed key and this computer's ID. No is the default button.
        /// </summary>
        private void HandleAuthenticationException(Exception ex)
        {
            if ((ex is AuthenticationsExceededException))
            {
                MessageBox.Show(
                    this,
                    LicenseResources.AuthenticationsExceededMsg,
                    LicenseResources.AuthenticationErrorTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            else if ((ex is KeyWasRenewedException))
            {
                MessageBox.Show(
                    this,
                    LicenseResources.AuthenticationKeyRenewedMsg,
                    LicenseResources.AuthenticationErrorTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            else
            {
                string computerId = this.LicenseProvider.GetComputerID();
                string userInfo = string.Format(LicenseResources.OnlineAuthenticationExplanation, computerId);
                string message;
                if ((ex is System.Net.WebException))
                {
                    message = string.Format(LicenseResources.ConnectionErrorMsg, userInfo, LicenseResources.AuthenticationFailedDialogButtonExplanation);
                }
                else
                {
                    message = string.Format(LicenseResources.AuthenticationErrorMsg, userInfo, LicenseResources.AuthenticationFailedDialogButtonExplanation, ex.Message);
                }
                var result = MessageBox.Show(
                    this,
                    message,
                    LicenseResources.AuthenticationErrorTitle,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Yes)
                {
                    // The product name comes from the provider's static parameters, not from the
                    // form's ProductName.
                    string productName = Infralution.Licensing.AuthenticatedLicenseProvider.Parameters.ProductName;
                    AuthenticatedLicense license = new AuthenticatedLicense(productName, this.localLicenseKeyTextBox.Text, computerId, null);
                    this.SaveLicense(license);
                }
            }
        }

        /// <summary>
        /// The dialog copies TopMost so that it opens above this TopMost form.
        /// </summary>
        private void HandleSubscriptionLicenseAuthenticationException(Exception ex)
        {
            string exceptionMessage = GetDetailedExceptionMessage(ex) + "\n\n" + LicenseResources.ContactSupportMessage;
            string linkText = LicenseResources.ContactSupportLinkText;
            string linkUrl = LicenseResources.ContactSupportLinkUrl;
            string dialogTitle = LicenseResources.LicenseValidationErrorTitle;
            using var dialog = new SubscriptionErrorMessageBox(exceptionMessage, linkText, linkUrl, dialogTitle)
            {
                TopMost = TopMost
            };
            dialog.ShowDialog(this);
        }

        /// <summary>
        /// Joins the outer message and the innermost message when the two exceptions differ. A
        /// wrapper with an inner cause gives "outer", a newline, then "inner"; an exception with no
        /// inner cause gives just its own message.
        /// </summary>
        private string GetDetailedExceptionMessage(Exception ex)
        {
            var baseException = ex.GetBaseException();
            if (ex != baseException)
            {
                return ex.Message + Environment.NewLine + baseException.Message;
            }

            return ex.Message;
        }

        /// <summary>
        /// Installs by type when m_licenseType is set, otherwise to productLicenseFileName. It then
        /// records the license so ShowDialog and Show return it.
        /// </summary>
        private void InstallLicense(AuthenticatedLicense license)
        {
            if (this.m_licenseType == null)
            {
                this.LicenseProvider.InstallLicense(this.productLicenseFileName, license);
            }
            else
            {
                this.LicenseProvider.InstallLicense(this.m_licenseType, license);
            }

            this.m_localLicense = license;
        }

        /// <summary>
        /// Repeats the virtual machine check on the license the server returned. On success the key
        /// box is cleared, and its TextChanged handler then disables the install button.
        /// </summary>
        private void InstallLicense(RunWorkerCompletedEventArgs e)
        {
            var license = e.Result as AuthenticatedLicense;

            if (VirtualMachineDetection.IsRunningOnVirtualMachine()
                && !LicenseHelper.IsEvaluationLicense(license))
            {
                this.LicenseProvider.ShowInstallationOnVirtualMachinesNotAllowed();
                return;
            }

            this.InstallLicense(license);
            this.localLicenseKeyTextBox.Text = null;
        }

        /// <summary>
        /// Each tick swaps the type box between the authenticating text and the wait text, so the
        /// box blinks once a second.
        /// </summary>
        private void OnAuthenticationTimer_Tick(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            if (this.localLicenseTypeText.Text == LicenseResources.AuthenticatingTxt)
            {
                this.localLicenseTypeText.Text = LicenseResources.WaitTxt;
            }
            else
            {
                this.localLicenseTypeText.Text = LicenseResources.AuthenticatingTxt;
            }
            this.localLicenseTypeText.SelectAll();
            this.Refresh();
            this.Cursor = Cursors.WaitCursor;
        }

        /// <summary>
        /// Shows _lastReadFloatingInfo in the floating panel. The valid check guards the host
        /// formatting against null.
        /// </summary>
        private void UpdateLicenseManagerInfo()
        {
            bool valid = (this._lastReadFloatingInfo != null);
            this.floatingLicenseUninstallServerLicense.Enabled = valid;
            this.floatingLicenseStatusIcon.BackgroundImage =
                valid ? LicenseResources.Icons_Recorder_Status_OK : LicenseResources.Icons_Recorder_Status_Warning;
            this.floatingLicenseStatusText.Text =
                valid ?
                    "Using License Manager " + AddressMapping.FormattedHostWithPort(this._lastReadFloatingInfo.HostName, this._lastReadFloatingInfo.Port) :
                    "No License Manager configured";
        }

        /// <summary>
        /// First recomputes the install button: enabled only for a non-blank key with no
        /// authentication running. It then shows the no-license label, or fills every local field
        /// from m_localLicense. The end date is shown as dd/MM/yyyy, but when it falls on the last
        /// day of its month the day becomes three spaces, leaving only month and year. The escaped
        /// slashes are literal slashes, not the culture's date separator.
        /// </summary>
        private void UpdateLocalLicenseInfo()
        {
            this.localLicenseInstallKeyButton.Enabled =
                (this.localLicenseKeyTextBox.Text.Trim().Length > 0) && !this.authenticationTimer.Enabled;

            // hide license info
            if (this.m_localLicense == null)
            {
                this.ShowAllLocalLicenseControls(false);
                return;
            }

            // show license info
            this.ShowAllLocalLicenseControls(true);
            ProductFeaturesFlags flags;
            char licenseType = LicenseHelper.ParseProductInfo(
                this.m_localLicense, out int _, out flags);

            // Standard/Enterprise
            this.localLicenseTypeText.Text = LicenseHelper.GetProductName(licenseType, flags).ToUpper();

            // SubscriptionDate
            DateTime date = LicenseHelper.SubscriptionValidUntil(this.m_localLicense);
            var abbreviated = date.Day != DateTime.DaysInMonth(date.Year, date.Month);
            this.localLicenseSubscriptionEndsText.Text = date.Date.ToString((abbreviated ? "dd\\/" : "'   '") + "MM\\/yyyy");
            // The end date itself still counts as valid. The renewal button appears only for an
            // expired license that is not an evaluation license.
            var licenseValid = DateTime.Today <= date;
            this.localLicenseSubscriptionValidIcon.BackgroundImage =
                licenseValid ? LicenseResources.Icons_Recorder_Status_OK : LicenseResources.Icons_Recorder_Status_Warning;
            this.localLicenseRequestRenewalButton.Visible =
                !licenseValid && !LicenseHelper.IsEvaluationLicense(this.m_localLicense);

            // Licensee
            this.localLicenseLicensedToText.Text = this.m_localLicense.LicensedTo;

            // License Key
            this.localLicenseMaskedKeyText.Text = LicenseHelper.GetMaskedAuthenticationKey(this.m_localLicense.LicenseKey);
            this.localLicenseMachineNameText.Text = this.m_localLicense.ComputerID;

            // enable uninstall button
            this.localLicenseUninstallButton.Enabled = !LicenseHelper.IsEvaluationLicense(licenseType);
        }

        /// <summary>
        /// Sets every detail control to the same visibility and the placeholder label to the
        /// opposite. UpdateLocalLicenseInfo then overrides the renewal button.
        /// </summary>
        private void ShowAllLocalLicenseControls(bool visible)
        {
            this.localLicenseUninstallButton.Visible
                = this.localLicenseRequestRenewalButton.Visible =
                this.localLicenseTypeLabel.Visible
                = this.localLicenseTypeText.Visible
                = this.localLicenseLicensedToLabel.Visible
                = this.localLicenseSubscriptionValidIcon.Visible
                = this.localLicenseSubscriptionEndsText.Visible
                = this.localLicenseLicensedToText.Visible
                = this.localLicenseMaskedKeyLabel.Visible
                = this.localLicenseMaskedKeyText.Visible
                = this.localLicenseMachineNameLabel.Visible
                = this.localLicenseMachineNameText.Visible = visible;

            this.noLocalLicenseInstalledLabel.Visible = !visible;
        }

        /// <summary>
        /// Uninstalls the local license in preparation for license transfer
        /// if the online transfer request fails, the local license info can be shown in a dialog and copied to the clipboard for a manual transfer.
        /// </summary>
        private void UninstallLocalLicenseForTransfer()
        {
            // Acts only when the local view is selected and a license is installed.
            AuthenticatedLicense license = this.m_localLicense;
            if (!this.useLocalLicenseRadioButton.Checked || license == null)
            {
                return;
            }

            var maskedAuthKey = LicenseHelper.GetMaskedAuthenticationKey(license.LicenseKey);

            if (MessageBox.Show(
                this,
                string.Format(LicenseResources.ConfirmUninstallMsg, maskedAuthKey, license.ComputerID),
                LicenseResources.ConfirmUninstallTitle,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // The license is removed locally before the online transfer request. If the request
            // does not succeed, the user chooses between a manual uninstall and reinstalling the
            // license object held here.
            if (!TryRemoveLocalLicense())
            {
                return;
            }

            string message;
            var prevCursor = this.Cursor;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                using (var context = new LicensorContext())
                {
                    // A status other than Success falls through with the service's message. A
                    // WebException is reported as the service being unreachable, and any other
                    // exception by its own message.
                    var status = context.Service.RequestTransfer(license.SerialNo, license.LicenseKey, license.ComputerID, String.Empty, out message);
                    if (status == TransferStatus.Success)
                    {
                        MessageBox.Show(this, LicenseResources.UninstallSucceededMessage, LicenseResources.UninstallSucceededTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
            }
            catch (System.Net.WebException)
            {
                message = LicenseResources.UninstallLicenseCanNotReachLicensingService;
            }
            catch (Exception service_exception)
            {
                message = service_exception.Message;
            }
            finally
            {
                // The cursor is restored in every case, including the early return on success.
                this.Cursor = prevCursor;
            }

            // An error occurred during the License registration
            UninstallLicenseForm errorForm = new UninstallLicenseForm(maskedAuthKey, message) {TopMost = this.TopMost};
            // Yes tries the removal again and, if it succeeds, shows the manual uninstall text.
            // Any other answer reinstalls the license held in the local variable.
            var result = errorForm.ShowDialog(this);
            if (result == DialogResult.Yes)
            {
                // try manual approach
                if (TryRemoveLocalLicense())
                {
                    // local license was removed
                    StartManualLicenseUninstall(this, maskedAuthKey, license.SerialNo, license.ComputerID);
                    return;
                }
            }
            else
            {
                // cancel: re-install
                this.InstallLicense(license);
            }
        }

        /// <summary>
        /// After the uninstall flow, TerminateRanorexProcess runs and the process exits with code
        /// 1, whatever the user chose during the flow.
        /// </summary>
        private void localLicenseUninstallButton_Click(object sender, EventArgs e)
        {
            this.UninstallLocalLicenseForTransfer();
            this.UpdateLocalLicenseInfo();

            LicenseUtilities.TerminateRanorexProcess();

            this.Close();
            Environment.Exit(1);
        }

        /// <summary>
        /// The text is copied to the clipboard before the message is shown, so it can be pasted
        /// into a support query.
        /// </summary>
        private static void ShowManualLicenseUninstallInfo(IWin32Window owner, string body)
        {
            // put the text into the copy-paste buffer/clipboard in case the user needs to send the email later
            Misc.TryClipboardSetText(body);

            string msg = string.Format(LicenseResources.ManualUninstallMessage2A, body, LicenseResources.SupportQueryUrl);
            MessageBox.Show(owner, msg, LicenseResources.ManualUninstallTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Used when the mail client cannot be started. It copies the text to the clipboard and
        /// shows it together with the target address.
        /// </summary>
        private static void ShowSendMailErrorMessage(IWin32Window owner, string body, string emailAddress)
        {
            // put the text into the copy-paste buffer/clipboard in case the user needs to send the email later
            Misc.TryClipboardSetText(body);

            string msg = string.Format(LicenseResources.SendMailFailedMsg, body, emailAddress);
            MessageBox.Show(owner, msg, LicenseResources.SendMailFailedTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Uninstalls by type or by file name, matching InstallLicense(AuthenticatedLicense), and
        /// clears m_localLicense only when the provider reports success. An exception is shown with
        /// the file name (or an empty string if none is set) and gives false.
        /// </summary>
        private bool TryRemoveLocalLicense()
        {
            bool result = false;
            try
            {
                if (this.m_licenseType == null)
                {
                    result = this.LicenseProvider.UninstallLicense(this.productLicenseFileName);
                }
                else
                {
                    result = this.LicenseProvider.UninstallLicense(this.m_licenseType);
                }

                if (result)
                {
                    this.m_localLicense = null;
                }

                return result;
            }
            catch (Exception ex)
            {
                string msg = string.Format(
                    LicenseResources.UninstallErrorMsg,
                    ex.Message,
                    this.productLicenseFileName ?? string.Empty);

                MessageBox.Show(
                    this,
                    msg,
                    LicenseResources.UninstallErrorTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }

            return result;
        }

        /// <summary>
        /// Returns true to keep the form open. It does so while authentication runs; otherwise it
        /// compares the manager combo text with the saved host, which is empty when nothing is
        /// saved. If they differ, Yes saves, No closes without saving and Cancel stays open. A
        /// failed save also keeps the form open.
        /// </summary>
        private bool ShouldCloseBeCanceled()
        {
            if (this.authenticationWorker.IsBusy)
            {
                // cancel close, activation process is ongoing
                return true;
            }

            var hostBefore = this._lastReadFloatingInfo == null ? string.Empty : this._lastReadFloatingInfo.HostName;
            if (this.floatingLicenseManagerComboBox.Text == hostBefore)
            {
                // no change
                return false;
            }

            string question = string.Format(LicenseResources.ServerNameSaveChangesMsg, this.floatingLicenseManagerComboBox.Text);
            var result = MessageBox.Show(this, question, LicenseResources.ServerNameSaveChangesTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

            if (result == DialogResult.Cancel)
            {
                return true;
            }
            if (result == DialogResult.Yes)
            {
                try
                {
                    LicenseManagerInfo lsi = CreateLicenseManagerInfo();
                    LicenseHelper.SaveLicenseManagerInfo(lsi);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, LicenseResources.FailedToSaveLicenseInfo, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // cancel close - have to let user fix error
                    return true;
                }
            }

            return false;
        }

        private void privacyStatementLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UserDialogs.ShowPrivacyStatement(this);
        }

        private void contactSupportLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UserDialogs.ContactSupport(this);
        }

        /// <summary>
        /// Wired only to the floating button. The subscription button is in a different group box,
        /// so it is unchecked here by hand. The other panels are hidden and sent back, and the
        /// floating panel is shown and brought forward.
        /// </summary>
        private void localOrFloatingRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.useFloatingLicenseRadioButton.Checked)
            {
                //This is to avoid combination of other radio buttons
                this.useSubscriptionLicenseRadioButton.Checked = false;
                this.useLocalLicenseRadioButton.Checked = false;

                //Hide Subscription radio buttn content
                subscriptionLicenseGroupBox.Visible = false;
                subscriptionLicensePanel.Visible = false;

                //Hide Non-Subscription radio buttn content
                localLicenseGroupBox.Visible = false;
                localLicenseInstallKeyPanel.Visible = false;

                //Hide Subscription group controls behind other 
                subscriptionLicensePanel.SendToBack();
                localLicenseInstallKeyPanel.SendToBack();

                //Reveal Non-Subscription license group     
                floatingLicenseGroupBox.Visible = true;
                floatingLicensePanel.Visible = true;
                floatingLicensePanel.BringToFront();
            }
        }

        /// <summary>
        /// Builds a list whose first entry is the currently typed text, followed by the discovered
        /// managers. Sort(1, Count - 1, null) sorts only the discovered part, so the typed text
        /// stays first: "h" plus discovered "b" and "a" gives "h", "a", "b". If the combo ends up
        /// with a single item it is selected, which saves it through SelectedIndexChanged;
        /// otherwise the list is dropped down.
        /// </summary>
        private void DiscoverLicenseManager()
        {
            var prevCursor = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                var servers =
                    new List<string>
                        {
                            this.floatingLicenseManagerComboBox.Text
                        };
                servers.AddRange(LicenseHelper.DiscoverLicenseManager(7266));
                servers.Sort(1, servers.Count - 1, null);

                this.UpdateLicenseCombo(servers);
                if (this.floatingLicenseManagerComboBox.Items.Count == 1)
                {
                    this.floatingLicenseManagerComboBox.SelectedIndex = 0;
                }
                else
                {
                    this.floatingLicenseManagerComboBox.DroppedDown = true;
                }
            }
            finally
            {
                Cursor.Current = prevCursor;
            }
        }

        /// <summary>
        /// Switches to the UI thread when needed. Entry 0 becomes the combo text and entries from 1
        /// on become the items, each formatted with no port.
        /// </summary>
        private void UpdateLicenseCombo(IList<string> discoveredServers)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateLicenseComboDelegate(this.UpdateLicenseCombo), discoveredServers);
                return;
            }
            this.floatingLicenseManagerComboBox.Items.Clear();
            for (int index = 1; index < discoveredServers.Count; index++)
            {
                this.floatingLicenseManagerComboBox.Items.Add(AddressMapping.FormattedHostWithPort(discoveredServers[index], null));
            }
            if (discoveredServers.Count > 0)
            {
                this.floatingLicenseManagerComboBox.Text = AddressMapping.FormattedHostWithPort(discoveredServers[0], null);
            }
        }

        /// <summary>
        /// Reverse of indexToLicenseType. It returns -1 for a character not in the table, and -1 as
        /// a SelectedIndex clears the selection.
        /// </summary>
        private int LicenseTypeToIndex(char c)
        {
            for (int index = 0; index < this.indexToLicenseType.Length; ++index)
            {
                if (c == indexToLicenseType[index])
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// With no type selected, index 0 is used, which gives type 'a'.
        /// </summary>
        private LicenseManagerInfo CreateLicenseManagerInfo()
        {
            int index = this.floatingLicenseTypeComboBox.SelectedIndex == -1 ? 0 : this.floatingLicenseTypeComboBox.SelectedIndex;
            LicenseManagerInfo lsi = CreateLicenseManagerInfo(this.floatingLicenseManagerComboBox.Text, this.indexToLicenseType[index]);
            return lsi;
        }

        /// <summary>
        /// Splits "host[:port]"; without a port, the LicenseManagerInfo default port is kept.
        /// Features are copied from the last read settings, since this form does not edit them.
        /// </summary>
        private LicenseManagerInfo CreateLicenseManagerInfo(string server, char licenseType)
        {
            LicenseManagerInfo result = new LicenseManagerInfo();

            var hostAndPort = AddressMapping.GetHostAndPort(server);
            result.HostName = hostAndPort.Host;
            result.Port = hostAndPort.Port.GetValueOrDefault(result.Port);

            result.LicenseType = licenseType;
            if (this._lastReadFloatingInfo != null)
            {
                result.Features = this._lastReadFloatingInfo.Features;
            }

            return result;
        }

        /// <summary>
        /// Takes the key and URL from the text boxes exactly as entered.
        /// </summary>
        private SubscriptionLicenseManagerInfo CreateSubscriptionLicenseManagerInfo()
        {
            var result = new SubscriptionLicenseManagerInfo(keysubscriptiontextBox.Text, keygenServerUrlsubscriptiontextBox.Text);
            return result;
        }

        /// <summary>
        /// Pings the license manager entered by the user, saves its configuration
        /// and updates the UI based on that information.
        /// </summary>
        private void SaveLicenseManagerConfigAndUpdateUI()
        {
            // The ping comes before the save, so a manager that cannot be reached is not stored.
            // Any exception from pinging or saving ends up in the status text.
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                LicenseManagerInfo lsi = this.CreateLicenseManagerInfo();
                PingManagerUsingTCP(lsi);
                LicenseHelper.SaveLicenseManagerInfo(lsi);
                this._lastReadFloatingInfo = lsi;
                this.UpdateLicenseManagerInfo();

                this.floatingLicenseStatusToolTip.SetToolTip(this.floatingLicenseStatusText, null);
                this.floatingLicenseTypeComboBox.SelectedIndex = this.LicenseTypeToIndex(lsi.LicenseType);
                this.floatingLicenseTypeComboBox.Enabled = true;
            }
            catch (Exception ex)
            {
                this.SetLicenseManagerError(ex.Message);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Starts validation unless one is already running. The wait cursor is reset in
        /// OnAuthenticateSubscriptionKeyComplete. The default of true allows activation, but the
        /// validate button passes false.
        /// </summary>
        private void InstallSubscriptionLicense(bool activateIfNeeded = true)
        {
            Cursor.Current = Cursors.WaitCursor;

            SubscriptionLicenseManagerInfo lsi = this.CreateSubscriptionLicenseManagerInfo();

            if (!authenticationSubscriptionWorker.IsBusy)
            {
                this.authenticationSubscriptionWorker.RunWorkerAsync((lsi, activateIfNeeded));
            }
            else
            {
                MessageBox.Show(LicenseResources.SubscriptionLicenseInstallationInProgress);
            }
        }

        /// <summary>
        /// Picking a manager from the list saves it at once, after a successful ping.
        /// </summary>
        private void floatingLicenseManagerComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SaveLicenseManagerConfigAndUpdateUI();
        }

        /// <summary>
        /// Enter in the manager combo saves the typed host the same way.
        /// </summary>
        private void CheckKeys(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case '\r':
                    this.SaveLicenseManagerConfigAndUpdateUI();
                    break;
            }
        }

        /// <summary>
        /// Enter in the key box starts authentication; InstallLicense ignores it while one is
        /// running.
        /// </summary>
        private void CheckForEnter(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case '\r':
                    this.InstallLicense(this.localLicenseKeyTextBox.Text);
                    break;
            }
        }

        /// <summary>
        /// Writes the chosen type into the saved settings when they exist. Without them, the choice
        /// is stored only when the next save runs CreateLicenseManagerInfo. Save errors are shown
        /// in the status box.
        /// </summary>
        private void floatingLicenseTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = this.floatingLicenseTypeComboBox.SelectedIndex;
            try
            {
                // update server license info
                if (this._lastReadFloatingInfo != null)
                {
                    this._lastReadFloatingInfo.LicenseType = this.indexToLicenseType[index];
                    LicenseHelper.SaveLicenseManagerInfo(this._lastReadFloatingInfo);
                }
            }
            catch (Exception ex)
            {
                this.SetLicenseManagerError(ex.Message);
            }
        }

        /// <summary>
        /// The about dialog copies TopMost so that it opens above this TopMost form.
        /// </summary>
        private void headerRanorexLogo_Click(object sender, EventArgs e)
        {
            if (this.aboutDialog != null)
            {
                this.aboutDialog.TopMost = this.TopMost;
                this.aboutDialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// Validates the entered subscription without activation.
        /// </summary>
        private void validate_Click(object sender, EventArgs e)
        {
            this.InstallSubscriptionLicense(false);
        }

        private void localLicenseInstallKeyButton_Click(object sender, EventArgs e)
        {
            this.InstallLicense(this.localLicenseKeyTextBox.Text);
        }

        /// <summary>
        /// Same rule as in UpdateLocalLicenseInfo: a non-blank key and no authentication running.
        /// </summary>
        private void localLicenseKeyTextBox_TextChanged(object sender, EventArgs e)
        {
            this.localLicenseInstallKeyButton.Enabled =
                (this.localLicenseKeyTextBox.Text.Trim().Length > 0) && !this.authenticationTimer.Enabled;
        }

        /// <summary>
        /// Opens a renewal mail in the default client. If starting it throws, the text goes to the
        /// clipboard and an error message names the address.
        /// </summary>
        private void localLicenseRequestRenewalButton_Click(object sender, EventArgs e)
        {
            var body = CreateLicenseRenewalText();

            // 'localLicenseRequestRenewalButton.Visible' shows only when !LicenseHelper.IsEvaluationLicense(this.m_localLicense)
            var email = "sales@vendor.example";
            try
            {
                SendEmail(email, "Ranorex License Renewal", body);
            }
            catch (Exception)
            {
                ShowSendMailErrorMessage(this, body, email);
            }
        }

        /// <summary>
        /// Reads the values already shown in the local panel, so UpdateLocalLicenseInfo must have
        /// filled them. The key in the text is the masked one.
        /// </summary>
        private string CreateLicenseRenewalText()
        {
            var sb = new StringBuilder();
            sb.Append("Dear Sir or Madam,\nWe are interested in renewing our licenses registered to ");
            sb.Append(this.localLicenseLicensedToText.Text + ":\n");
            sb.Append(this.localLicenseMaskedKeyText.Text);
            sb.Append(" ("+ this.localLicenseTypeText.Text + ", valid until " + this.localLicenseSubscriptionEndsText.Text + ")");
            sb.Append("\n\nPlease send us a non-binding offer to renew all mentioned licenses.\n\nKind regards\n<Your Name>");
            return sb.ToString();
        }

        /// <summary>
        /// The panel is reset and the process terminated with exit code 1 only when removing the
        /// saved settings succeeds. If it fails, nothing changes.
        /// </summary>
        private void floatingLicenseUninstallServerLicense_Click(object sender, EventArgs e)
        {
            if (LicenseHelper.RemoveLicenseManagerInfo())
            {
                this._lastReadFloatingInfo = null;
                this.floatingLicenseManagerComboBox.Text = "";
                this.floatingLicenseTypeComboBox.SelectedIndex = -1;
                this.floatingLicenseTypeComboBox.Enabled = false;
                this.UpdateLicenseManagerInfo();

                LicenseUtilities.TerminateRanorexProcess();

                this.Close();
                Environment.Exit(1);
            }
        }

        #region Properties and Events ...

        /// <summary>
        /// Close runs OnFormClosing, which may ask to save the manager entry or refuse to close.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void floatingLicenseDetectServerButton_Click(object sender, EventArgs e)
        {
            this.DiscoverLicenseManager();
        }

        private void eulaLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UserDialogs.ShowEula(this);
        }

        #endregion

        private void offlinesubscriptionmanagerLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UserDialogs.OfflineSubscriptionManager(this, keygenServerUrlsubscriptiontextBox.Text);
        }
        /// <summary>
        /// The server URL can be edited only while advanced configuration is checked.
        /// </summary>
        private void advancedconfigCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            keygenServerUrlsubscriptiontextBox.Enabled = advancedconfigCheckbox.Checked;
        }

        // Handle Radio Checkbox 3
        private void useSubscriptionLicenseRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Runs on every change, checking and unchecking alike, so the remove button follows
            // whether a subscription is saved.
            var valid = (this._lastReadSubscriptionInfo != null);
            
            subscriptionRemoveconfigButton.Enabled = valid;
            if (this.useSubscriptionLicenseRadioButton.Checked)
            {
                //This is to avoid combination of other radio buttons
                this.useLocalLicenseRadioButton.Checked = false;
                this.useFloatingLicenseRadioButton.Checked = false;
                
                //Hide Non-subscription radio buttn content
                floatingLicenseGroupBox.Visible = false;
                floatingLicensePanel.Visible = false;
                localLicenseGroupBox.Visible = false;    
                localLicenseInstallKeyPanel.Visible = false;

                // Hide Non-Subscription content
                floatingLicensePanel.SendToBack();
                localLicenseInstallKeyPanel.SendToBack();

                //Reveal subscription radio buttn content
                subscriptionLicenseGroupBox.Visible = true;
                subscriptionLicensePanel.Visible = true;
                subscriptionLicensePanel.BringToFront();
                
                // Each time this view is opened, the URL box is locked and advanced configuration
                // is unchecked.
                keygenServerUrlsubscriptiontextBox.Enabled = false;
                advancedconfigCheckbox.Checked = false;

            }
            
        }
        
        /// <summary>
        /// Switches to the local view and refreshes its fields. Setting its own Checked to true
        /// again does not change the value, so it raises no further event.
        /// </summary>
        private void useLocalLicenseRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (this.useLocalLicenseRadioButton.Checked)
            {
                //Hide Floating radio buttn content
                floatingLicenseGroupBox.Visible = false;
                floatingLicensePanel.Visible = false;

                this.useLocalLicenseRadioButton.Checked = true;
                this.useFloatingLicenseRadioButton.Checked = false;
                this.useSubscriptionLicenseRadioButton.Checked = false;

                //Hide Subscription radio buttn content
                subscriptionLicenseGroupBox.Visible = false;
                subscriptionLicensePanel.Visible = false;

                //Hide Floating and Subscription group controls behind other 
                floatingLicensePanel.SendToBack();
                subscriptionLicensePanel.SendToBack();

                //Reveal Non-Subscription license group     
                localLicenseGroupBox.Visible = true;
                localLicenseInstallKeyPanel.Visible = true;
                localLicenseInstallKeyPanel.BringToFront();
                
                UpdateLocalLicenseInfo();
            }
        }

        /// <summary>
        /// Removes the saved settings and the proxy credentials, then checks whether a manager file
        /// still exists. Only if none is left are the inputs reset, a success dialog shown and the
        /// process ended with exit code 1; otherwise the form stays as it is.
        /// </summary>
        private void subscriptionRemoveconfigButton_Click(object sender, EventArgs e)
        {
            LicenseHelper.RemoveLicenseManagerInfo();
            KeygenProxyCredentialsManager.Delete();

            var isStillActivated = LicensingSystem.Config.TryGetExistingFilePath_ManagerFile().HasValue;
            if (!isStillActivated)
            {
                _lastReadSubscriptionInfo = null;
                keygenServerUrlsubscriptiontextBox.Text = "";
                keysubscriptiontextBox.Text = "";
                keysubscriptiontextBox.Enabled = true;
                advancedconfigCheckbox.Checked = false; 
                keygenServerUrlsubscriptiontextBox.Enabled = false;
                lblSubscriptionLicenseInfo.Visible = false;
                subscriptionLicenseStatusIcon.BackgroundImage = LicenseResources.Icons_Recorder_Status_Warning;

                // Two-character "\n" sequences in the resource text are turned into real line
                // breaks.
                string exceptionMessage = LicenseResources.LicenseRemovalSuccessMessage.Replace("\\n", Environment.NewLine);
                string linkText = LicenseResources.ContactSupportLinkText;
                string linkUrl = LicenseResources.ContactSupportLinkUrl;
                string dialogTitle = LicenseResources.LicenseRemovalSuccessTitle;
                using var dialog = new SubscriptionErrorMessageBox(exceptionMessage, linkText, linkUrl, dialogTitle)
                {
                    TopMost = TopMost
                };
                dialog.ShowDialog(this);

                LicenseUtilities.TerminateRanorexProcess();

                this.Close();
                Environment.Exit(1);
            }

            
        }

        /// <summary>
        /// OK with a blank URL deletes the stored proxy settings, and any other URL saves them.
        /// Cancel leaves them unchanged.
        /// </summary>
        private void configureProxyButton_Click(object sender, EventArgs e)
        {
            ProxySettings p = KeygenProxyCredentialsManager.Load();
            using var needsCredentialsForm = new SubscriptionConfigureProxyForm(p)
            {
                TopMost = TopMost
            };
            var result = needsCredentialsForm.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                var settings = needsCredentialsForm.Settings;
                if (string.IsNullOrWhiteSpace(settings.URL))
                {
                    KeygenProxyCredentialsManager.Delete();
                }
                else
                {
                    KeygenProxyCredentialsManager.Save(needsCredentialsForm.Settings);
                }
            }
        }

        /// <summary>
        /// Fills the expiry label as "&lt;type&gt;: &lt;expiry text&gt; &lt;date&gt;". The label
        /// turns red when fewer than 60 days remain or the date has passed, and black otherwise.
        /// Missing entitlements count as an empty list, which gives the unknown type.
        /// </summary>
        private void SetSubscriptionLicenseInfoText()
        {
            var subscriptionLicense = LicenseHelper.GetSubscriptionLicense();
            var expiryDate = Convert.ToDateTime(subscriptionLicense.Attributes.Expiry);
            var enddateSeemsToBeFalse = (expiryDate - DateTime.UtcNow).TotalDays < 60;
            var entitlements = LicenseHelper.TryGetLicenseEntitlements(subscriptionLicense, out var json) ?? new List<Keygen.Licensing.Entitlement>();

            var type = GetSubscriptionLicenseType(entitlements);
            var expiryInfo = $"{type}: {LicenseResources.LicenseExpiryMessage} {DateHelper.GetFormattedDateByUICulture(expiryDate, System.Globalization.CultureInfo.CurrentUICulture)}";
            lblSubscriptionLicenseInfo.ForeColor = enddateSeemsToBeFalse ? System.Drawing.Color.Red : System.Drawing.Color.Black;
            lblSubscriptionLicenseInfo.Text = $"{expiryInfo}";
            lblSubscriptionLicenseInfo.Visible = true;
        }

        /// <summary>
        /// Enterprise wins over runtime when both codes are present; when neither is present, the
        /// unknown type is returned.
        /// </summary>
        private static string GetSubscriptionLicenseType(List<Keygen.Licensing.Entitlement> entitlements)
        {
            var codes = entitlements.Select(x => x.Attributes.Code).ToArray();
            if (codes.Contains("RANOREX_ENTERPRISE"))
            {
                return LicenseResources.LicenseTypeEnt;
            }

            if (codes.Contains("RANOREX_RUNTIME"))
            {
                return LicenseResources.LicenseTypeRun;
            }

            return LicenseResources.LicenseTypeUnk;
        }
    }
}
