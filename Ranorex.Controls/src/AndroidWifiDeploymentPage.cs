/*
 * Builds a wizard page where the user either processes a chosen apk or picks one of two bundled
 * helper apks (RxBrowserPath or RxServicePath), and then chooses an Android device. UpdateUi
 * recomputes the page state on construction, on Load and after every option, text or
 * device-selection change. It enables the panels, writes option strings into
 * AndroidProperties.AdditionalOptions, sets canGoNext and raises OnStatusChanged. Load checks the
 * Android prerequisites and applies any preset apk and device. Reading NextPage copies the final
 * choices into AndroidProperties and returns the progress page, or null to hold the wizard here.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using Ranorex.Controls.Instrumentation;
using Ranorex.Controls.Remote;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Controls;
using Ranorex.Core.Utils;
using Ranorex.Core.Utils.Help;
// ReSharper disable LocalizableElement
// ReSharper disable AccessToDisposedClosure

namespace Ranorex.Controls
{
	internal class AndroidWifiDeploymentPage : WizardPageControl
	{
		/// <summary>
		/// Resolved from controlHost in the constructor; it stays null in design mode.
		/// </summary>
		private readonly IDeviceSelectionControl deviceSelection;
		/// <summary>
		/// UpdateUi sets this to "true" only when the update-service option is chosen, otherwise
		/// "false".
		/// </summary>
		public static readonly string LaunchServiceKey = "LaunchServiceIfUsb";
		private readonly IPathService pathService;
		
		#region Constructor

		/// <summary>
		/// The steps run in a fixed order. InitializeComponent must create controlHost before
		/// deviceSelection is resolved, and deviceSelection must exist before UpdateUi reads its
		/// Selected value.
		/// </summary>
		public AndroidWifiDeploymentPage(AndroidOptions properties) : base(properties)
		{
			InitializeComponent();

			// In the designer, the services and device selection stay unset.
			if (DesignMode) 
				return;

			// UpdateUi at the end of the constructor recomputes this value from the control
			// states.
			canGoNext = true;
			
			// OpenApkPath needs this service once a helper-apk option is chosen.
			pathService = RemoteServiceLocator.Instrumentation.CreatePathService();

			// we have no additional options, hide this
			panelAdvancedOptions.Visible = false;
			panelMainControls.Visible = true;

			deviceSelection = controlHost.Resolve<IDeviceSelectionControl>();
			deviceSelection.SetDeviceErrorTooltip("Cannot deploy apk",Ranorex.Controls.Properties.Resources.DeviceCannotDeploy2A);
			deviceSelection.DevicePlatformFilter = RemotePlatform.Android;

			// Selecting a device can change canGoNext, so each change runs UpdateUi again.
			deviceSelection.OnDeviceSelectionChanged += deviceSelection_OnDeviceSelectionChanged;
			
			// When the preset path differs from the current text, this raises
			// tbOpenApk_TextChanged. The explicit UpdateUi below covers the case where the text
			// stays the same.
			tbOpenApk.Text = AndroidProperties.SourceApk;
			UpdateUi();
		}

		#endregion

		#region Page implementation

		/// <summary>
		/// This page can only move forward; the wizard cannot finish here.
		/// </summary>
		public override bool CanFinish => false;

		/// <summary>
		/// Written only by UpdateUi and the constructor, and read by NextPage.
		/// </summary>
		bool canGoNext = true;
		public override WizardPageControl NextPage
		{
			get
			{
				// This getter has side effects. Each successful read writes the chosen apk, device
				// and modes into AndroidProperties. Returning null blocks navigation when the apk
				// path does not exist or canGoNext is false.
				if(!File.Exists(OpenApkPath) || !canGoNext)
					return null;
				
				AndroidProperties.SourceApk = OpenApkPath;
				// Device becomes null when no device is selected.
				AndroidProperties.Device = deviceSelection.Selected?.DisplayName;

				// Browser and service apps are never instrumented.
				if(rbIntrumentApk.Checked)
					AndroidProperties.SkipInstrumentation = !cbInstrument.Checked;
				else
					AndroidProperties.SkipInstrumentation = true;

				// PushAndPreinstall applies only to a user apk with deploy unticked. Helper apps
				// always use Full.
				AndroidProperties.DeployMode = (rbIntrumentApk.Checked && cbDeploy.Checked == false)
					 ? AndroidOptions.DeploymentModes.NoDeploy
					 : AndroidOptions.DeploymentModes.Auto;

				// A fresh page is built on every successful read.
				return new AndroidInstrumentProgressPage(AndroidProperties);
			}
		}

		/// <summary>
		/// Typed view of the base Properties, which the constructor supplied as an AndroidOptions.
		/// </summary>
		public AndroidOptions AndroidProperties  => (AndroidOptions)Properties;

		#endregion
		
		/// <summary>
		/// The full path to the apk file selected
		/// </summary>
		string OpenApkPath
		{
			get
			{
				// In helper-app modes the path comes from the path service, so File.Exists checks
				// the bundled helper apk, not the text box.
				if (rbIntrumentApk.Checked)
					return tbOpenApk.Text.Trim();
				// A new util is created on every read in helper-apk mode.
				var androidUtil = RemoteServiceLocator.Instrumentation.CreateAndroidUtil();
				if (rbInstallBrowser.Checked)
					return pathService.GetSpecialPath(RemotePlatform.Android, androidUtil.RxBrowserPath);
				return pathService.GetSpecialPath(RemotePlatform.Android, androidUtil.RxServicePath);
			}
		}

		/// <summary>
		/// The result ends in a separator, so a file name can be appended straight to it.
		/// </summary>
		string BasePathInstrumentedApk => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Ranorex\\InstrumentedApk\\");

		/// <summary>
		/// On an invalid path this falls back to a fixed name that, unlike the normal result, keeps
		/// its extension.
		/// </summary>
		string GetApkNameWithoutExtension(string path)
		{
			try
			{
				// For example, "C:\apps\demo.apk" gives "demo".
				return Path.GetFileNameWithoutExtension(path);
			}
			catch (Exception)
			{
				return "NewInstrumentedApk.apk";
			}
		}

		/// <summary>
		/// Stays false until Load has run the prerequisite check.
		/// </summary>
		private bool noJavaRuntime;
		private void AndroidWifiDeploymentPage_Load(object sender, EventArgs e)
		{
			// An OperationCanceledException from the prerequisite check is read as a missing Java
			// runtime, and preset options are then not applied. ArgumentException from
			// ProcessPresetOptions is not caught here.
			try
			{	// check if the required platform tools are available on this system
				RemoteServiceLocator.Instrumentation.CreateAndroidUtil().CheckPrequesites();
				// This is reset only after the check succeeds, so an exception leaves the earlier
				// value in place.
				noJavaRuntime = false;
				ProcessPresetOptions();
			}
			catch (OperationCanceledException)
			{
				noJavaRuntime = true;
			}

			// Runs whether or not the check succeeded, so that the Java warning and canGoNext
			// reflect the result.
			UpdateUi();
		}

		void tbOpenApk_TextChanged(object sender, EventArgs e)
		{
			UpdateUi();
			OnStatusChanged(this, e);
			// Moves focus back to the box, including after the file dialog or a preset sets the
			// text.
			tbOpenApk.Focus();
		}
		
		void btnOpenApk_Click(object sender, EventArgs e)
		{
			// The text is replaced only when the chosen file differs from the trimmed current
			// path.
			if(ofdOpenApkFile.ShowDialog(this) == DialogResult.OK && !OpenApkPath.Equals(ofdOpenApkFile.FileName.Trim()))
			{
				// The untrimmed name is stored here; OpenApkPath trims it when read.
				tbOpenApk.Text = ofdOpenApkFile.FileName;
			}
		}

		private void linkGuide_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Opens the online help topic for the Android instrumentation wizard.
			HelpService.ShowOnlineHelp(HelpKeywords.InstrumentationWizardAndroid);
		}

		void ProcessPresetOptions()
		{
			// Console mode has no user to fill gaps, so a missing device or apk aborts before any
			// device is selected.
			if (string.IsNullOrEmpty(AndroidProperties.Device) && AndroidProperties.ConsoleMode)
				throw new ArgumentException("Cannot continue with instrumentation because no device name was specified.");

			// Setting the text raises TextChanged, which reruns UpdateUi.
			if (!String.IsNullOrEmpty(AndroidProperties.SourceApk))
				tbOpenApk.Text = AndroidProperties.SourceApk;
			else
			{
				if (AndroidProperties.ConsoleMode)
					throw new ArgumentException("Cannot continue with instrumentation because no apk-file that shall be deployed and started was specified.");
			}

			// most likely the endpoint is not yet loaded. select it once it is loaded
			if (!deviceSelection.TrySelectDeviceByDisplayName(AndroidProperties.Device))
			{
				// When the retry also fails, the handler is already removed, so no later load
				// tries again.
				EventHandler executeOnceAgain = null;
				// The handler must be declared as null before the lambda is assigned, so the
				// lambda can unsubscribe itself. It retries the selection on the first
				// DevicesLoaded only.
				executeOnceAgain = (s, e) =>
										   {
											   deviceSelection.TrySelectDeviceByDisplayName(AndroidProperties.Device);
											   deviceSelection.DevicesLoaded -= executeOnceAgain;
										   };
				deviceSelection.DevicesLoaded += executeOnceAgain;
			}
		}

		void UpdateUi()
		{
			// Disabling the panel also disables the apk text box, the browse button and both check
			// boxes inside it.
			pUserApk.Enabled = rbIntrumentApk.Checked;
			// Device selection is needed when deploying a user apk, and always for helper apps
			// (pUserApk disabled).
			pDevices.Enabled = (cbDeploy.Checked) || (pUserApk.Enabled == false);

			// Advanced options apply only when a user apk is being instrumented.
			buttonAdvancedOptions.Enabled = (rbIntrumentApk.Checked && cbInstrument.Checked);

			// This is rewritten on every UI update. bool.ToString gives "True"/"False", unlike the
			// lowercase literals used for LaunchServiceKey.
			AndroidProperties.AdditionalOptions["IsUserApk"] = rbIntrumentApk.Checked.ToString();

			// Assigned on every call, so moving away from the update option writes "false" back.
			if(rbUpdateService.Checked)
				AndroidProperties .AdditionalOptions[LaunchServiceKey] = "true";
			else
				AndroidProperties.AdditionalOptions[LaunchServiceKey] = "false";

			// Helper-app modes need only a selected device. The user-apk mode needs instrument or
			// deploy ticked, a Java runtime and an existing file, and a device only when
			// deploying.
			canGoNext = (rbIntrumentApk.Checked == false && deviceSelection.Selected != null) 
				|| (rbIntrumentApk.Checked && ( cbInstrument.Checked || cbDeploy.Checked) && noJavaRuntime == false && File.Exists(OpenApkPath)
				&& (cbDeploy.Checked == false || deviceSelection.Selected != null));

			// The Java warning applies only to the user-apk mode, as helper apps skip
			// instrumentation.
			pictureBoxNoJavaInstallationFound.Visible = labelNoJavaInstallationFound.Visible = (noJavaRuntime && rbIntrumentApk.Checked);

			// Raised last, so listeners see the new canGoNext. For example, in user-apk mode with
			// instrument ticked, deploy unticked, Java present and an existing file, canGoNext is
			// true even with no device selected.
			OnStatusChanged(this, EventArgs.Empty);
		}

		#region userinterface event handlers

		private void buttonBack_Click(object sender, EventArgs e)
		{
			// Switches the page from the advanced panel back to the main controls.
			panelAdvancedOptions.Visible = false;
			panelMainControls.Visible = true;
		}

		private void buttonAdvancedOptions_Click(object sender, EventArgs e)
		{
			// The dialog starts from the current options, and only OK writes them back.
			AndroidAdvancedOptionsDialog dlg = new AndroidAdvancedOptionsDialog(AndroidProperties.InstrumentationOptions);
			if (dlg.ShowDialog(this) == DialogResult.OK)
				AndroidProperties.InstrumentationOptions = dlg.InstrumentApkOptions;
		}

		/// <summary>
		/// Shared by the three radio buttons. Switching raises CheckedChanged on both the old and
		/// the new button, so UpdateUi runs twice.
		/// </summary>
		private void operationCheckedChanged(object sender, EventArgs e)
		{
			UpdateUi();
		}

		private void cbInstrument_CheckedChanged(object sender, EventArgs e)
		{
			UpdateUi();
		}

		private void checkBoxDeploy_CheckedChanged(object sender, EventArgs e)
		{
			UpdateUi();
		}

		void deviceSelection_OnDeviceSelectionChanged(object sender, DeviceSelectionChangedEventArgs e)
		{
			UpdateUi();
		}
		
		void btnEndpoints_Click(object sender, EventArgs e)
		{
			// The plugin window is shown modally and closed before the device manager opens.
			var wiz = RemotePluginControls.AsWindow(Handle, new System.Windows.Size(400, 800), false);
			wiz.ShowDialog();
			
			// The device manager opens with this page as its owner.
			deviceSelection.ShowDeviceManager(this);
		}
		#endregion

		#region Designer code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.OpenFileDialog ofdOpenApkFile;
		private System.Windows.Forms.Panel panelAdvancedOptions;
		private System.Windows.Forms.Button buttonBack;
		private System.Windows.Forms.Label labelNoJavaInstallationFound;
		private System.Windows.Forms.PictureBox pictureBoxNoJavaInstallationFound;
		/// <summary>
		/// Hosts the control that the constructor resolves as IDeviceSelectionControl.
		/// </summary>
		private MobileControlHost controlHost;
		private System.Windows.Forms.RadioButton rbInstallBrowser;
		private System.Windows.Forms.RadioButton rbIntrumentApk;
		private System.Windows.Forms.RadioButton rbUpdateService;
		private System.Windows.Forms.Panel panelMainControls;
		private System.Windows.Forms.Button buttonAdvancedOptions;
		private System.Windows.Forms.LinkLabel linkGuide;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox cbInstrument;
		private System.Windows.Forms.Button btnOpenApk;
		private System.Windows.Forms.TextBox tbOpenApk;
		private System.Windows.Forms.Label labelDeploy;
		private System.Windows.Forms.Panel pUserApk;
		private System.Windows.Forms.CheckBox cbDeploy;
		private System.Windows.Forms.Panel pDevices;
		private System.Windows.Forms.Button btnEndpoints;

		/// <summary>
		/// Disposes the components container only when disposing is true and the container exists,
		/// then defers to the base class.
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
		/// Sets the defaults that the first UpdateUi sees: user-apk mode with instrument and deploy
		/// both ticked. It also wires every event handler, including Load, to its control.
		/// </summary>
		private void InitializeComponent()
		{
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AndroidWifiDeploymentPage));
		    this.ofdOpenApkFile = new System.Windows.Forms.OpenFileDialog();
		    this.panelMainControls = new System.Windows.Forms.Panel();
		    this.linkGuide = new System.Windows.Forms.LinkLabel();
		    this.rbUpdateService = new System.Windows.Forms.RadioButton();
		    this.rbIntrumentApk = new System.Windows.Forms.RadioButton();
		    this.rbInstallBrowser = new System.Windows.Forms.RadioButton();
		    this.pictureBoxNoJavaInstallationFound = new System.Windows.Forms.PictureBox();
		    this.labelNoJavaInstallationFound = new System.Windows.Forms.Label();
		    this.pUserApk = new System.Windows.Forms.Panel();
		    this.label1 = new System.Windows.Forms.Label();
		    this.cbDeploy = new System.Windows.Forms.CheckBox();
		    this.btnOpenApk = new System.Windows.Forms.Button();
		    this.cbInstrument = new System.Windows.Forms.CheckBox();
		    this.tbOpenApk = new System.Windows.Forms.TextBox();
		    this.buttonAdvancedOptions = new System.Windows.Forms.Button();
		    this.pDevices = new System.Windows.Forms.Panel();
		    this.btnEndpoints = new System.Windows.Forms.Button();
		    this.controlHost = new MobileControlHost();
		    this.labelDeploy = new System.Windows.Forms.Label();
		    this.panelAdvancedOptions = new System.Windows.Forms.Panel();
		    this.buttonBack = new System.Windows.Forms.Button();
		    this.panelMainControls.SuspendLayout();
		    ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNoJavaInstallationFound)).BeginInit();
		    this.pUserApk.SuspendLayout();
		    this.pDevices.SuspendLayout();
		    this.panelAdvancedOptions.SuspendLayout();
		    this.SuspendLayout();
		    // 
		    // ofdOpenApkFile
		    // 
		    this.ofdOpenApkFile.DefaultExt = "apk";
		    this.ofdOpenApkFile.FileName = "*.apk";
		    resources.ApplyResources(this.ofdOpenApkFile, "ofdOpenApkFile");
		    this.ofdOpenApkFile.RestoreDirectory = true;
		    // 
		    // panelMainControls
		    // 
		    this.panelMainControls.Controls.Add(this.linkGuide);
		    this.panelMainControls.Controls.Add(this.rbUpdateService);
		    this.panelMainControls.Controls.Add(this.rbIntrumentApk);
		    this.panelMainControls.Controls.Add(this.rbInstallBrowser);
		    this.panelMainControls.Controls.Add(this.pictureBoxNoJavaInstallationFound);
		    this.panelMainControls.Controls.Add(this.labelNoJavaInstallationFound);
		    this.panelMainControls.Controls.Add(this.pUserApk);
		    this.panelMainControls.Controls.Add(this.pDevices);
		    resources.ApplyResources(this.panelMainControls, "panelMainControls");
		    this.panelMainControls.Name = "panelMainControls";
		    // 
		    // linkGuide
		    // 
		    this.linkGuide.ActiveLinkColor = System.Drawing.Color.FromArgb(43, 108, 177);
		    resources.ApplyResources(this.linkGuide, "linkGuide");
		    this.linkGuide.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
		    this.linkGuide.LinkColor = System.Drawing.Color.FromArgb(63, 169, 245);
		    this.linkGuide.Name = "linkGuide";
		    this.linkGuide.TabStop = true;
		    this.linkGuide.VisitedLinkColor = System.Drawing.Color.FromArgb(63, 169, 245);
		    this.linkGuide.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkGuide_LinkClicked);
		    // 
		    // rbUpdateService
		    // 
		    resources.ApplyResources(this.rbUpdateService, "rbUpdateService");
		    this.rbUpdateService.Name = "rbUpdateService";
		    this.rbUpdateService.TabStop = true;
		    this.rbUpdateService.UseVisualStyleBackColor = true;
		    this.rbUpdateService.CheckedChanged += new System.EventHandler(this.operationCheckedChanged);
		    // 
		    // rbIntrumentApk
		    // 
		    resources.ApplyResources(this.rbIntrumentApk, "rbIntrumentApk");
		    this.rbIntrumentApk.Checked = true;
		    this.rbIntrumentApk.Name = "rbIntrumentApk";
		    this.rbIntrumentApk.TabStop = true;
		    this.rbIntrumentApk.UseVisualStyleBackColor = true;
		    this.rbIntrumentApk.CheckedChanged += new System.EventHandler(this.operationCheckedChanged);
		    // 
		    // rbInstallBrowser
		    // 
		    resources.ApplyResources(this.rbInstallBrowser, "rbInstallBrowser");
		    this.rbInstallBrowser.Name = "rbInstallBrowser";
		    this.rbInstallBrowser.TabStop = true;
		    this.rbInstallBrowser.UseVisualStyleBackColor = true;
		    this.rbInstallBrowser.CheckedChanged += new System.EventHandler(this.operationCheckedChanged);
		    // 
		    // pictureBoxNoJavaInstallationFound
		    // 
		    resources.ApplyResources(this.pictureBoxNoJavaInstallationFound, "pictureBoxNoJavaInstallationFound");
		    this.pictureBoxNoJavaInstallationFound.Image = Images.InstrumentationWizard_JavaWarning48;
		    this.pictureBoxNoJavaInstallationFound.Name = "pictureBoxNoJavaInstallationFound";
		    this.pictureBoxNoJavaInstallationFound.TabStop = false;
		    // 
		    // labelNoJavaInstallationFound
		    // 
		    resources.ApplyResources(this.labelNoJavaInstallationFound, "labelNoJavaInstallationFound");
		    this.labelNoJavaInstallationFound.ForeColor = System.Drawing.Color.FromArgb(225, 0, 0);
		    this.labelNoJavaInstallationFound.Name = "labelNoJavaInstallationFound";
		    // 
		    // pUserApk
		    // 
		    this.pUserApk.Controls.Add(this.label1);
		    this.pUserApk.Controls.Add(this.cbDeploy);
		    this.pUserApk.Controls.Add(this.btnOpenApk);
		    this.pUserApk.Controls.Add(this.cbInstrument);
		    this.pUserApk.Controls.Add(this.tbOpenApk);
		    this.pUserApk.Controls.Add(this.buttonAdvancedOptions);
		    resources.ApplyResources(this.pUserApk, "pUserApk");
		    this.pUserApk.Name = "pUserApk";
		    // 
		    // label1
		    // 
		    resources.ApplyResources(this.label1, "label1");
		    this.label1.Name = "label1";
		    // 
		    // cbDeploy
		    // 
		    resources.ApplyResources(this.cbDeploy, "cbDeploy");
		    this.cbDeploy.Checked = true;
		    this.cbDeploy.CheckState = System.Windows.Forms.CheckState.Checked;
		    this.cbDeploy.Name = "cbDeploy";
		    this.cbDeploy.UseVisualStyleBackColor = true;
		    this.cbDeploy.CheckedChanged += new System.EventHandler(this.checkBoxDeploy_CheckedChanged);
		    // 
		    // btnOpenApk
		    // 
		    resources.ApplyResources(this.btnOpenApk, "btnOpenApk");
		    this.btnOpenApk.Name = "btnOpenApk";
		    this.btnOpenApk.UseVisualStyleBackColor = true;
		    this.btnOpenApk.Click += new System.EventHandler(this.btnOpenApk_Click);
		    // 
		    // cbInstrument
		    // 
		    resources.ApplyResources(this.cbInstrument, "cbInstrument");
		    this.cbInstrument.Checked = true;
		    this.cbInstrument.CheckState = System.Windows.Forms.CheckState.Checked;
		    this.cbInstrument.Name = "cbInstrument";
		    this.cbInstrument.UseVisualStyleBackColor = true;
		    this.cbInstrument.CheckedChanged += new System.EventHandler(this.cbInstrument_CheckedChanged);
		    // 
		    // tbOpenApk
		    // 
		    resources.ApplyResources(this.tbOpenApk, "tbOpenApk");
		    this.tbOpenApk.Name = "tbOpenApk";
		    this.tbOpenApk.TextChanged += new System.EventHandler(this.tbOpenApk_TextChanged);
		    // 
		    // buttonAdvancedOptions
		    // 
		    resources.ApplyResources(this.buttonAdvancedOptions, "buttonAdvancedOptions");
		    this.buttonAdvancedOptions.Name = "buttonAdvancedOptions";
		    this.buttonAdvancedOptions.UseVisualStyleBackColor = true;
		    this.buttonAdvancedOptions.Click += new System.EventHandler(this.buttonAdvancedOptions_Click);
		    // 
		    // pDevices
		    // 
		    this.pDevices.Controls.Add(this.btnEndpoints);
		    this.pDevices.Controls.Add(this.controlHost);
		    this.pDevices.Controls.Add(this.labelDeploy);
		    resources.ApplyResources(this.pDevices, "pDevices");
		    this.pDevices.Name = "pDevices";
		    // 
		    // btnEndpoints
		    // 
		    resources.ApplyResources(this.btnEndpoints, "btnEndpoints");
		    this.btnEndpoints.Name = "btnEndpoints";
		    this.btnEndpoints.UseVisualStyleBackColor = true;
		    this.btnEndpoints.Click += new System.EventHandler(this.btnEndpoints_Click);
		    // 
		    // controlHost
		    // 
		    this.controlHost.BackColor = System.Drawing.SystemColors.Window;
		    resources.ApplyResources(this.controlHost, "controlHost");
		    this.controlHost.Name = "controlHost";
		    // 
		    // labelDeploy
		    // 
		    resources.ApplyResources(this.labelDeploy, "labelDeploy");
		    this.labelDeploy.Name = "labelDeploy";
		    // 
		    // panelAdvancedOptions
		    // 
		    this.panelAdvancedOptions.Controls.Add(this.buttonBack);
		    resources.ApplyResources(this.panelAdvancedOptions, "panelAdvancedOptions");
		    this.panelAdvancedOptions.Name = "panelAdvancedOptions";
		    // 
		    // buttonBack
		    // 
		    resources.ApplyResources(this.buttonBack, "buttonBack");
		    this.buttonBack.Name = "buttonBack";
		    this.buttonBack.UseVisualStyleBackColor = true;
		    this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
		    // 
		    // AndroidWifiDeploymentPage
		    // 
		    resources.ApplyResources(this, "$this");
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		    this.BackColor = System.Drawing.SystemColors.Window;
		    this.Controls.Add(this.panelMainControls);
		    this.Controls.Add(this.panelAdvancedOptions);
		    this.Name = "AndroidWifiDeploymentPage";
		    this.Load += new System.EventHandler(this.AndroidWifiDeploymentPage_Load);
		    this.panelMainControls.ResumeLayout(false);
		    this.panelMainControls.PerformLayout();
		    ((System.ComponentModel.ISupportInitialize)(this.pictureBoxNoJavaInstallationFound)).EndInit();
		    this.pUserApk.ResumeLayout(false);
		    this.pUserApk.PerformLayout();
		    this.pDevices.ResumeLayout(false);
		    this.pDevices.PerformLayout();
		    this.panelAdvancedOptions.ResumeLayout(false);
		    this.ResumeLayout(false);

		}
		#endregion
	}
}
