/*
 * A wizard page that configures instrumenting an iOS app, deploying it to a device and deleting
 * earlier versions of the app, keeping every choice in an IosOptions object that IosResultPage
 * receives. Changes to the check boxes, the package path, the app combo text and the device
 * selection all go through HandleUIChange, which copies the control state into the options and
 * then calls UpdateUIFromState. UpdateUIFromState validates the signing settings and the .ipa
 * package, sets enabled states and the error text, and decides CanGoNext. App lists are fetched
 * off the UI thread: FetchAppsAsync queues FetchApps, and AppsFetched fills the combo box back on
 * the UI thread. The signing paths and the encrypted p12 password are read from
 * IosInstrumentationConfig when the page is built, and they are written back only when the
 * advanced options dialog is accepted.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ranorex.Common.Validation;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation;

namespace Ranorex.Controls.Instrumentation
{
    /// <summary>
    /// Properties holds the IosOptions passed to the constructor. The IosOptions property casts it
    /// back, so replacing it after the advanced dialog also changes what NextPage hands on.
    /// </summary>
    internal class IosConfigPage : WizardPageControl
    {
        /// <summary>
        /// The page compares this single shared instance by reference to tell the auto-resolve
        /// entry apart from real apps.
        /// </summary>
        private static readonly AppInformation AutoResolveAppId = new AppInformation("[Auto resolve during Instrumentation]", "[auto]", 0, "", true, "", "");

        /// <summary>
        /// Used on the worker thread in FetchApps to create the iOS tool runner. It stays null when
        /// the page is built in the designer.
        /// </summary>
        private readonly IToolRunnerFactory toolRunnerFactory;
        /// <summary>
        /// Runs FetchApps on an STA worker thread so the UI thread stays free while the device is
        /// queried.
        /// </summary>
        private readonly BackgroundJobQueueWorker backgroundWorker = new BackgroundJobQueueWorker(ApartmentState.STA, "Ios Instrumentation Background Worker");

        /// <summary>
        /// True from the moment a fetch is queued until AppsFetched has filled the combo. While it
        /// is set, the device selector and the app combo are disabled, and HandleUIChange starts no
        /// other fetch.
        /// </summary>
        private bool isFetchingApps;
        /// <summary>
        /// Backing field for CanGoNext. It is written only through the property so that the status
        /// event is raised.
        /// </summary>
        private bool canGoNext;

        /// <summary>
        /// Decrypts the stored p12 password in the constructor and encrypts it again in
        /// HandleButtonAdvancedOptionsClick.
        /// </summary>
        private IIosUtil iosutil;

        public IosConfigPage(IosOptions options)
            : base(options)
        {
            InitializeComponent();

            // In the designer, the remote services and stored config are not read.
            if (DesignMode)
            {
                return;
            }

            this.TryGetDeviceNameFromOptions(this.IosOptions.AdditionalOptions);

            this.toolRunnerFactory = RemoteServiceLocator.Service.Resolve<IToolRunnerFactory>();
            // Because of DisplayMember, the combo shows each AppInformation's PlatformName, and
            // ComboBox.Text then holds that text, which HandleUIChange stores as AppId.
            this.comboBoxAppId.Sorted = true;
            this.comboBoxAppId.DisplayMember = "PlatformName";

            this.iosutil = RemoteServiceLocator.Instrumentation.CreateIosUtil();

            // The signing values are read from the stored config each time the page is
            // constructed, replacing whatever the options passed in held.
            this.IosOptions.P12Path = IosInstrumentationConfig.P12Path;
            // The stored password is encrypted. It is decrypted here and encrypted again when the
            // advanced options are accepted.
            this.IosOptions.Password = this.iosutil.GetUnprotectedData(IosInstrumentationConfig.P12PasswordEncrypted);
            this.IosOptions.ProvisionPath = IosInstrumentationConfig.ProvisionPath;

            // AppId starts empty and is filled from the combo by HandleUIChange.
            IosOptions.AppId = string.Empty;
        }

        public override WizardPageControl NextPage
        {
            // Returns no page until every enabled step is valid.
            get { return this.CanGoNext ? new IosResultPage(this.IosOptions) : null; }
        }

        /// <summary>
        /// The page never finishes the wizard, so the user must move on to IosResultPage.
        /// </summary>
        public override bool CanFinish
        {
            get { return false; }
        }

        private IosOptions IosOptions
        {
            get { return (IosOptions)this.Properties; }
            set { this.Properties = value; }
        }

        private bool CanGoNext
        {
            get { return this.canGoNext; }
            set
            {
                this.canGoNext = value;
                // Raising the status lets the wizard ask NextPage again.
                this.OnStatusChanged(this, EventArgs.Empty);
            }
        }

        private bool AreInstrumentationSettingsValid
        {
            get
            {
                // Signing settings matter only when instrumenting. Both files must exist and the
                // password must open the p12.
                return this.IosOptions.SkipInstrumentation ||
                       (File.Exists(this.IosOptions.P12Path)
                        && IosUtil.IsCorrectPassword(
                            this.IosOptions.P12Path,
                            IosUtil.GetSecureString(this.IosOptions.Password))
                        && File.Exists(this.IosOptions.ProvisionPath));
            }
        }

        /// <summary>
        /// The order matters. The options are reset first, then the controls are synced to them,
        /// which also runs validation, and then the device list is loaded. The device selector's
        /// SelectedChanged and IsFetchingChanged events are wired to HandleUIChange.
        /// </summary>
        public override void Activate()
        {
            this.SetInitialIosOptions();
            this.UpdateUIFromState();
            this.selectIosDevice.FetchDevicesAsync();
        }

        /// <summary>
        /// Static, so the worker thread can call it without touching page state. It builds a new
        /// default tool config for each fetch.
        /// </summary>
        private static IToolConfig CreateConfig()
        {
            var toolRunnerFactory = RemoteServiceLocator.Service.Resolve<IToolRunnerFactory>();
            return toolRunnerFactory.CreateDefaultConfig();
        }

        private string TryGetDeviceNameFromOptions(System.Collections.Generic.IDictionary<string, string> options)
        {
            string deviceName;
            // The short key "d" wins over "device". If neither key is present, the result is null.
            if (!options.TryGetValue("d", out deviceName))
            {
                options.TryGetValue("device", out deviceName);
            }

            return deviceName;
        }

        /// <summary>
        /// Does nothing when no device is selected, leaving isFetchingApps false and the combo
        /// unchanged.
        /// </summary>
        private void FetchAppsAsync()
        {
            if (this.selectIosDevice.Selected == null)
            {
                return;
            }

            // Set before the UI update so the controls are disabled while the fetch runs.
            this.isFetchingApps = true;
            // The device is captured when the job is queued, so changing the selection later does
            // not change a fetch that is already running. The worker writes its result only into
            // this state object.
            var state = new FetchAppsState
            {
                DeviceInfo = this.selectIosDevice.Selected,
                FetchedApps = new AppInformation[0],
            };

            backgroundWorker.Enqueue(ctx => FetchApps(ctx), state, AppsFetched, null);
            this.UpdateUIFromState();
        }

        private void FetchApps(BackgroundJobContext ctx)
        {
            var state = (FetchAppsState)ctx.State;
            // Runs on the background worker and must not touch controls.
            var tools = this.toolRunnerFactory.Create(RemotePlatform.Ios, CreateConfig());
            // ToArray builds the full app list on the worker thread, so AppsFetched only reads a
            // finished array.
            state.FetchedApps = tools.GetDeviceApps(state.DeviceInfo).ToArray();
        }

        private void AppsFetched(BackgroundJobContext ctx)
        {
            // The job queue may call back on the worker thread. The combo box is only touched
            // after marshalling to the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)(() => this.AppsFetched(ctx)));
                return;
            }

            var state = (FetchAppsState)ctx.State;

            // All earlier items are replaced. The auto-resolve entry is added only when
            // instrumentation is checked.
            this.comboBoxAppId.Items.Clear();
            if (this.cbInstrument.Checked)
            {
                this.comboBoxAppId.Items.Add(AutoResolveAppId);
            }

            this.comboBoxAppId.Items.AddRange(state.FetchedApps);
            // When the device returns no apps, nothing is selected, even if the auto-resolve entry
            // was added.
            this.comboBoxAppId.SelectedIndex = state.FetchedApps.Length > 0 ? 0 : -1;

            // Cleared last, so the UI update below re-enables the controls with the new items
            // already in place.
            this.isFetchingApps = false;
            this.UpdateUIFromState();
        }

        /// <summary>
        /// The dialog edits and returns an IosOptions. On OK it replaces the page's options, and
        /// the three signing settings are saved to IosInstrumentationConfig with the password
        /// encrypted. The UI is refreshed whatever the dialog returns.
        /// </summary>
        private void HandleButtonAdvancedOptionsClick(object sender, EventArgs e)
        {
            var dialog = new IosInstrumentationDialog(this.IosOptions);

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                this.IosOptions = dialog.IosOptions;

                IosInstrumentationConfig.P12Path = this.IosOptions.P12Path;
                IosInstrumentationConfig.P12PasswordEncrypted = this.iosutil.GetProtectedData(this.IosOptions.Password);
                IosInstrumentationConfig.ProvisionPath = this.IosOptions.ProvisionPath;
            }

            this.UpdateUIFromState();
        }

        /// <summary>
        /// Returns the first problem found as a resource text. Null means the package passed every
        /// check.
        /// </summary>
        private string CheckIpaFileForErrors(string ipaFilePath)
        {
            // The comparison is case-sensitive, so "app.IPA" is reported as not found.
            if (!File.Exists(ipaFilePath) || Path.GetExtension(ipaFilePath) != ".ipa")
            {
                return Ranorex.Controls.Properties.Resources.IosConfigPageCouldNotFindIpaPackageText;
            }

            // The package is unpacked in memory and disposed after the checks. The provisioning
            // profile is read as embedded.mobileprovision inside the first folder of the payload
            // folder.
            using (var ipaPackage = new IpaPackageManagerInMemory(ipaFilePath))
            {
                ipaPackage.Extract();
                ipaPackage.CheckNotNull("ipaPackage");
                var firstFolderInPayloadFolder = ipaPackage.GetFirstFolderInPayloadFolder();
                if (firstFolderInPayloadFolder == null)
                {
                    return Ranorex.Controls.Properties.Resources.IosConfigPageCouldNotFindIpaBinaryFolderText;
                }

                var provisionEntryPath = IpaPackageEntry.PathCombineUnix(
                    firstFolderInPayloadFolder,
                    "embedded.mobileprovision");
                var provisionEntry = ipaPackage.GetEntry(provisionEntryPath);

                if (provisionEntry == null)
                {
                    return Ranorex.Controls.Properties.Resources.IosConfigPageCouldNotFindIpaEmbeddedMobileProvisionText;
                }

                using (var provisinStream = IosUtil.CreateReadonlyExposableMemoryStream(provisionEntry.GetData()))
                {
                    var plistProvision = ProvisionPList.Create(provisinStream);
                    // A package signed for production push, or one without get-task-allow, is
                    // rejected.
                    if (plistProvision.ApsEnvironment.Equals("production"))
                    {
                        return Ranorex.Controls.Properties.Resources.IosConfigPageEntitlementsApsEnvironmentWrongValueText;
                    }

                    if (plistProvision.GetTaskAllow.Equals(false))
                    {
                        return Ranorex.Controls.Properties.Resources.IosConfigPageEntitlementsGetTaskAllowWrongValueText;
                    }
                }
            }

            // Reached only when the file exists, has the .ipa extension, holds a payload folder
            // and an embedded profile, and passes both entitlement checks.
            return null;
        }

        /// <summary>
        /// Setting the text raises TextChanged, so HandleUIChange validates the newly chosen
        /// package.
        /// </summary>
        private void HandleButtonBrowseAppPathClick(object sender, EventArgs e)
        {
            if (this.openFileDialogOpenIosApp.ShowDialog(this) == DialogResult.OK)
            {
                this.textBoxAppPath.Text = this.openFileDialogOpenIosApp.FileName;
            }
        }

        private void HandleSelectIosDeviceIsFetchingChanged(object sender, EventArgs e)
        {
            this.UpdateUIFromState();
        }

        private void SetInitialIosOptions()
        {
            // Runs on every Activate, so returning to this page resets the earlier choices.
            this.IosOptions.DeployService
                = this.IosOptions.DeployBrowser
                    = this.IosOptions.UninstallBrowser
                        = this.IosOptions.UninstallService = false;
            this.IosOptions.SkipDeployment
                = this.IosOptions.SkipInstrumentation = false;
            this.IosOptions.AppId = "";
            this.IosOptions.InputPath = "";
        }

        /// <summary>
        /// The refresh button is hidden while a fetch runs, so a refresh can only start between
        /// fetches.
        /// </summary>
        private void HandleButtonRefreshAppsClick(object sender, EventArgs e)
        {
            this.FetchAppsAsync();
        }

        /// <summary>
        /// Returns at once while UpdateUIFromState is setting controls, so those changes made in
        /// code are not written back into the options.
        /// </summary>
        private void HandleUIChange(object sender, EventArgs e)
        {
            if (!this.eventsEnabled)
            {
                return;
            }

            // App lists are fetched only while deleting existing versions is on, and never while a
            // fetch is already running.
            if (this.checkBoxDeleteExistingAppVersions.Checked && !this.isFetchingApps)
            {
                // && binds tighter than ||, so a refetch happens when a device is selected whose
                // UDID differs from the stored one, or when no app id is stored yet.
                if (this.selectIosDevice.Selected != null && this.IosOptions.Udid != this.selectIosDevice.Selected.Metadata || string.IsNullOrEmpty(this.IosOptions.AppId))
                {
                    this.FetchAppsAsync();
                }
            }

            // The control state is copied into the options before UpdateUIFromState runs, because
            // that method reads SkipInstrumentation and SkipDeployment back to set the check
            // boxes. In the reverse order, the user's click would be undone.
            this.IosOptions.InputPath = this.textBoxAppPath.Text;
            this.IosOptions.SkipInstrumentation = !this.cbInstrument.Checked;
            this.IosOptions.SkipDeployment = !this.checkBoxDeploy.Checked;
            // The selected device's Metadata is stored as its UDID. It is null when no device is
            // selected.
            this.IosOptions.Udid = this.selectIosDevice.Selected != null ? this.selectIosDevice.Selected.Metadata : null;
            // The combo shows PlatformName, so the sentinel's DisplayName is stored instead of the
            // combo text.
            this.IosOptions.AppId = this.comboBoxAppId.SelectedItem == AutoResolveAppId
                ? AutoResolveAppId.DisplayName
                : this.comboBoxAppId.Text;
            this.UpdateUIFromState();
        }

        private void UpdateUIFromState()
        {
            // When called from another thread, the method runs itself again on the UI thread and
            // returns.
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)this.UpdateUIFromState);
                return;
            }

            try
            {
                // Setting the check boxes and the combo items below raises CheckedChanged and
                // TextChanged, which lead back into HandleUIChange. The flag makes those handlers
                // return early, and the finally block turns it back on even if a check throws.
                this.eventsEnabled = false;

                this.buttonAdvancedOptions.Enabled = this.cbInstrument.Checked;
                // Read once here, so the p12 password check runs only once per update. The value
                // feeds both the error text and canInstrument.
                var instrumentationIsValid = this.AreInstrumentationSettingsValid;

                this.cbInstrument.Checked = !this.IosOptions.SkipInstrumentation;
                this.checkBoxDeploy.Checked = !this.IosOptions.SkipDeployment;
                // The package is opened and extracted again on every UI update.
                var ipaError = this.CheckIpaFileForErrors(this.textBoxAppPath.Text);

                this.textBoxError.Visible = !instrumentationIsValid || ipaError != null;

                // A signing error is shown in place of a package error, so only one message is
                // visible at a time.
                this.textBoxError.Text = !instrumentationIsValid ? Ranorex.Controls.Properties.Resources.IosInstrumentationCodeSigningInfoInvalidText :
                                         ipaError != null ? ipaError : string.Empty;

                // Covers both the app fetch and the device fetch, and navigation stays blocked
                // while either one runs.
                var isFetching = this.isFetchingApps || this.selectIosDevice.IsFetchingDevices;

                // Example: with deploy off and deleting versions off, the device selector is
                // disabled, because no enabled step needs a device.
                this.selectIosDevice.Enabled = !this.isFetchingApps && (this.checkBoxDeploy.Checked || this.checkBoxDeleteExistingAppVersions.Checked);
                this.comboBoxAppId.Enabled = this.checkBoxDeleteExistingAppVersions.Checked && !this.isFetchingApps && !this.selectIosDevice.IsFetchingDevices;
                this.buttonRefreshApps.Enabled = this.checkBoxDeleteExistingAppVersions.Checked && !this.selectIosDevice.IsFetchingDevices;
                // While apps are being fetched, the refresh button is hidden and the progress
                // image is shown in its place.
                this.buttonRefreshApps.Visible = !this.isFetchingApps;
                this.pictureBoxAppsProgressIndicator.Visible = this.isFetchingApps;
                this.labelAppId.Enabled = this.checkBoxDeleteExistingAppVersions.Checked;
                this.checkBoxDeleteExistingAppVersions.Enabled = !isFetching;
                // While deleting old versions is on, the auto-resolve entry stays at index 0 only
                // when instrumentation is on. Turning deletion off clears the list and the stored
                // app id.
                if (!checkBoxDeleteExistingAppVersions.Checked)
                {
                    comboBoxAppId.Items.Clear();
                    comboBoxAppId.Text = string.Empty;
                    IosOptions.AppId = string.Empty;
                }
                else if (!cbInstrument.Checked && comboBoxAppId.Items.Count > 0 && comboBoxAppId.Items[0] == AutoResolveAppId)
                {
                    // The auto-resolve entry is offered only while instrumentation is on, so it is
                    // removed here when instrumentation is unchecked.
                    comboBoxAppId.Items.RemoveAt(0);
                }
                else if (checkBoxDeleteExistingAppVersions.Checked && cbInstrument.Checked && ((comboBoxAppId.Items.Count <= 0 ) || (comboBoxAppId.Items[0] != AutoResolveAppId)))
                {
                    // Adds the entry again when instrumentation is on and the list is empty or
                    // index 0 holds a different item.
                    comboBoxAppId.Items.Insert(0, AutoResolveAppId);
                }

                // At least one step must be chosen. With all three check boxes unchecked, the page
                // cannot go next.
                var canDeployOrInstrument = (this.cbInstrument.Checked || this.checkBoxDeploy.Checked || this.checkBoxDeleteExistingAppVersions.Checked);
                // Each can* value is true when its step is switched off, so only the enabled steps
                // are checked.
                var canDeploy = this.IosOptions.SkipDeployment || File.Exists(this.textBoxAppPath.Text) && this.selectIosDevice.Selected != null;
                var canInstrument = this.IosOptions.SkipInstrumentation || File.Exists(this.textBoxAppPath.Text) && instrumentationIsValid;
                // Example: with deleting versions on and combo text "  ", Trim gives an empty
                // string, so canDeleteVersions is false and Next is blocked.
                var canDeleteVersions = !this.checkBoxDeleteExistingAppVersions.Checked || this.comboBoxAppId.Text.Trim().Length > 0 && this.selectIosDevice.Selected != null;

                // Every condition must hold. A package error blocks Next even when the package
                // step would otherwise pass.
                this.CanGoNext = !isFetching && canDeployOrInstrument && canDeploy && canInstrument && canDeleteVersions && ipaError == null;
            }
            finally
            {
                this.eventsEnabled = true;
            }

            // Raised again even though the CanGoNext setter already raised it, so listeners also
            // hear about updates in which CanGoNext kept its old value.
            OnStatusChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// components is created in InitializeComponent and owns the tooltip, so disposing it also
        /// releases the tooltip.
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
        /// The initializer runs before the constructor body, so handlers are enabled from the
        /// start, before the first UI update.
        /// </summary>
        private bool eventsEnabled = true;

        /// <summary>
        /// Passed to the worker as the job state. FetchApps fills FetchedApps and AppsFetched reads
        /// it, so the fetched list is not shared through a page field.
        /// </summary>
        private class FetchAppsState
        {
            public IRemoteEndpointInformation DeviceInfo { get; set; }
            public AppInformation[] FetchedApps { get; set; }
        }

        #region Component Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(IosConfigPage));
            this.openFileDialogOpenIosApp = new System.Windows.Forms.OpenFileDialog();
            this.longToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.selectIosDevice = new Ranorex.Controls.Instrumentation.SelectIosDevice();
            this.pictureBoxAppsProgressIndicator = new System.Windows.Forms.PictureBox();
            this.checkBoxDeleteExistingAppVersions = new System.Windows.Forms.CheckBox();
            this.buttonRefreshApps = new System.Windows.Forms.Button();
            this.comboBoxAppId = new System.Windows.Forms.ComboBox();
            this.labelAppId = new System.Windows.Forms.Label();
            this.checkBoxDeploy = new System.Windows.Forms.CheckBox();
            this.buttonAdvancedOptions = new System.Windows.Forms.Button();
            this.cbInstrument = new System.Windows.Forms.CheckBox();
            this.textBoxError = new System.Windows.Forms.TextBox();
            this.buttonBrowseAppPath = new System.Windows.Forms.Button();
            this.textBoxAppPath = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAppsProgressIndicator)).BeginInit();
            this.SuspendLayout();
            // 
            // openFileDialogOpenIosApp
            // 
            this.openFileDialogOpenIosApp.DefaultExt = "ipa";
            resources.ApplyResources(this.openFileDialogOpenIosApp, "openFileDialogOpenIosApp");
            // 
            // longToolTip
            // 
            this.longToolTip.AutomaticDelay = 100;
            this.longToolTip.AutoPopDelay = 32000;
            this.longToolTip.InitialDelay = 100;
            this.longToolTip.ReshowDelay = 20;
            // 
            // selectIosDevice
            // 
            resources.ApplyResources(this.selectIosDevice, "selectIosDevice");
            this.selectIosDevice.Name = "selectIosDevice";
            this.selectIosDevice.SelectedChanged += new System.EventHandler(this.HandleUIChange);
            this.selectIosDevice.IsFetchingChanged += new System.EventHandler(this.HandleUIChange);
            // 
            // pictureBoxAppsProgressIndicator
            // 
            this.pictureBoxAppsProgressIndicator.Image = Ranorex.Controls.Images.LoadAnimatedIcon16;
            resources.ApplyResources(this.pictureBoxAppsProgressIndicator, "pictureBoxAppsProgressIndicator");
            this.pictureBoxAppsProgressIndicator.Name = "pictureBoxAppsProgressIndicator";
            this.pictureBoxAppsProgressIndicator.TabStop = false;
            // 
            // checkBoxDeleteExistingAppVersions
            // 
            resources.ApplyResources(this.checkBoxDeleteExistingAppVersions, "checkBoxDeleteExistingAppVersions");
            this.checkBoxDeleteExistingAppVersions.Name = "checkBoxDeleteExistingAppVersions";
            this.checkBoxDeleteExistingAppVersions.UseVisualStyleBackColor = true;
            this.checkBoxDeleteExistingAppVersions.CheckedChanged += new System.EventHandler(this.HandleUIChange);
            // 
            // buttonRefreshApps
            // 
            resources.ApplyResources(this.buttonRefreshApps, "buttonRefreshApps");
            this.buttonRefreshApps.Name = "buttonRefreshApps";
            this.buttonRefreshApps.UseVisualStyleBackColor = true;
            this.buttonRefreshApps.Click += new System.EventHandler(this.HandleButtonRefreshAppsClick);
            // 
            // comboBoxAppId
            // 
            resources.ApplyResources(this.comboBoxAppId, "comboBoxAppId");
            this.comboBoxAppId.FormattingEnabled = true;
            this.comboBoxAppId.Name = "comboBoxAppId";
            this.comboBoxAppId.TextChanged += new System.EventHandler(this.HandleUIChange);
            // 
            // labelAppId
            // 
            resources.ApplyResources(this.labelAppId, "labelAppId");
            this.labelAppId.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labelAppId.Name = "labelAppId";
            // 
            // checkBoxDeploy
            // 
            resources.ApplyResources(this.checkBoxDeploy, "checkBoxDeploy");
            this.checkBoxDeploy.Name = "checkBoxDeploy";
            this.checkBoxDeploy.UseVisualStyleBackColor = true;
            this.checkBoxDeploy.CheckedChanged += new System.EventHandler(this.HandleUIChange);
            // 
            // buttonAdvancedOptions
            // 
            resources.ApplyResources(this.buttonAdvancedOptions, "buttonAdvancedOptions");
            this.buttonAdvancedOptions.Name = "buttonAdvancedOptions";
            this.buttonAdvancedOptions.UseVisualStyleBackColor = true;
            this.buttonAdvancedOptions.Click += new System.EventHandler(this.HandleButtonAdvancedOptionsClick);
            // 
            // cbInstrument
            // 
            resources.ApplyResources(this.cbInstrument, "cbInstrument");
            this.cbInstrument.Name = "cbInstrument";
            this.cbInstrument.UseVisualStyleBackColor = true;
            this.cbInstrument.CheckedChanged += new System.EventHandler(this.HandleUIChange);
            // 
            // textBoxError
            // 
            resources.ApplyResources(this.textBoxError, "textBoxError");
            this.textBoxError.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxError.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxError.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.textBoxError.Name = "textBoxError";
            this.textBoxError.ReadOnly = true;
            this.textBoxError.TabStop = false;
            // 
            // buttonBrowseAppPath
            // 
            resources.ApplyResources(this.buttonBrowseAppPath, "buttonBrowseAppPath");
            this.buttonBrowseAppPath.Name = "buttonBrowseAppPath";
            this.buttonBrowseAppPath.UseVisualStyleBackColor = true;
            this.buttonBrowseAppPath.Click += new System.EventHandler(this.HandleButtonBrowseAppPathClick);
            // 
            // textBoxAppPath
            // 
            resources.ApplyResources(this.textBoxAppPath, "textBoxAppPath");
            this.textBoxAppPath.Name = "textBoxAppPath";
            this.textBoxAppPath.TextChanged += new System.EventHandler(this.HandleUIChange);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // IosConfigPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.selectIosDevice);
            this.Controls.Add(this.pictureBoxAppsProgressIndicator);
            this.Controls.Add(this.checkBoxDeleteExistingAppVersions);
            this.Controls.Add(this.buttonRefreshApps);
            this.Controls.Add(this.comboBoxAppId);
            this.Controls.Add(this.labelAppId);
            this.Controls.Add(this.checkBoxDeploy);
            this.Controls.Add(this.buttonAdvancedOptions);
            this.Controls.Add(this.cbInstrument);
            this.Controls.Add(this.textBoxError);
            this.Controls.Add(this.buttonBrowseAppPath);
            this.Controls.Add(this.textBoxAppPath);
            this.Controls.Add(this.label2);
            this.Name = "IosConfigPage";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAppsProgressIndicator)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonRefreshApps;
        private System.Windows.Forms.ComboBox comboBoxAppId;
        private System.Windows.Forms.Label labelAppId;
        private System.Windows.Forms.Button buttonBrowseAppPath;
        private System.Windows.Forms.TextBox textBoxAppPath;

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.OpenFileDialog openFileDialogOpenIosApp;

        private System.Windows.Forms.CheckBox checkBoxDeleteExistingAppVersions;

        private System.Windows.Forms.TextBox textBoxError;
        private System.Windows.Forms.Button buttonAdvancedOptions;
        private System.Windows.Forms.CheckBox cbInstrument;
        private System.Windows.Forms.CheckBox checkBoxDeploy;
        private System.Windows.Forms.PictureBox pictureBoxAppsProgressIndicator;
        private System.Windows.Forms.ToolTip longToolTip;
        /// <summary>
        /// The device picker. Its Selected entry supplies the UDID and the device used for app
        /// fetches, and its IsFetchingDevices flag blocks navigation while it loads.
        /// </summary>
        private Instrumentation.SelectIosDevice selectIosDevice;

        #endregion Component Designer generated code
    }
}
