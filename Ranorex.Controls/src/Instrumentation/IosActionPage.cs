/*
 * Wizard page where the user chooses between instrumenting an iOS app and deploying the Ranorex
 * apps to a device, and records that choice in the shared IosOptions. Activate resets the options
 * to defaults, then refreshes the controls. Most control changes go through HandleUIChange, which
 * copies control state into the options and calls UpdateUIState. UpdateUIState writes the options
 * back into the controls with enableEvents cleared, so the CheckedChanged events it triggers do
 * not re-enter HandleUIChange. NextPage then picks the config or result page from whichever radio
 * button is checked.
 */
using System;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Utils.Help;

namespace Ranorex.Controls.Instrumentation
{
    using CheckBox = System.Windows.Forms.CheckBox;
    using RadioButton = System.Windows.Forms.RadioButton;
	internal partial class IosActionPage : WizardPageControl
	{
		/// <summary>
		/// Set only through CanGoNext, so that status listeners are notified of every change.
		/// </summary>
		bool canGoNext;
		bool enableEvents = true;

		public IosActionPage (IosOptions options) : base(options)
		{
			InitializeComponent();
		}

		#region Properties

		public override WizardPageControl NextPage
		{
			get
			{
				// Returning null keeps the wizard from advancing while the page is not ready.
				if (!CanGoNext)
					return null;

				if (radioButtonInstrument.Checked)
					return new IosConfigPage(IosOptions);

				if (radioButtonDeployRanorexApps.Checked)
					return new IosResultPage(IosOptions);

				return null;
			}
		}

		bool CanGoNext
		{
			get { return canGoNext; }
			set
			{
				canGoNext = value;
				// Raised on every assignment, even when the value is unchanged.
				OnStatusChanged(this, EventArgs.Empty);
			}
		}

		IosOptions IosOptions
		{
			// The cast assumes the base class received IosOptions through the constructor.
			get { return (IosOptions)Properties; }
			set { Properties = value; }
		}

		#endregion

		public override void Activate ()
		{
			SetInitialIosOptions();
			UpdateUIState();
		}

		void SetInitialIosOptions()
		{
			IosOptions.SkipInstrumentation = true;
			IosOptions.SkipDeployment = true;
			IosOptions.InputPath = "";
			IosOptions.AppId = "";
			IosOptions.UninstallBrowser = IosOptions.UninstallService = false;
			IosOptions.DeployBrowser = IosOptions.DeployService = true;
			IosOptions.EntitlementsPath = "";
		}

		void HandleUIChange (object sender, EventArgs e)
		{
			if (!enableEvents)
				return;

			// Both skip flags are true only when the deploy radio button is checked.
			IosOptions.SkipInstrumentation = IosOptions.SkipDeployment = radioButtonDeployRanorexApps.Checked;
			IosOptions.UninstallBrowser = IosOptions.UninstallService = checkBoxUninstall.Checked;
			IosOptions.DeployBrowser = checkBoxDeployBrowser.Checked;
			IosOptions.DeployService = checkBoxDeployService.Checked;
			// Udid becomes null when no device is selected, for example while devices are still
			// being fetched.
			IosOptions.Udid = selectIosDevice.Selected?.Metadata;
			UpdateUIState();
		}

		void HandleRadioButtonDeployAppsCheckedChanged (object sender, EventArgs e)
		{
			// A fetch starts only when switching to deploy mode, and never while another fetch is
			// running.
			if (radioButtonDeployRanorexApps.Checked && !selectIosDevice.IsFetchingDevices)
				selectIosDevice.FetchDevicesAsync();
			UpdateUIState();
		}

		/// <summary>
		/// Updates the UI state.
		/// </summary>
		void UpdateUIState ()
		{
			try
			{
				enableEvents = false;

				// Instrument mode can always go on, while deploy mode needs a selected device and
				// at least one checked action.
				CanGoNext = radioButtonInstrument.Checked || IsReadyToDeployRanorexApps();

				bool enable;
				selectIosDevice.Enabled = checkBoxUninstall.Enabled = checkBoxDeployService.Enabled = checkBoxDeployBrowser.Enabled =
					enable = radioButtonDeployRanorexApps.Checked;

				checkBoxUninstall.Checked = IosOptions.UninstallBrowser | IosOptions.UninstallService;
				checkBoxDeployBrowser.Checked = IosOptions.DeployBrowser;
				checkBoxDeployService.Checked = IosOptions.DeployService;

				// Both radio buttons stay locked while a device fetch is in progress.
				radioButtonDeployRanorexApps.Enabled = radioButtonInstrument.Enabled = enable = !selectIosDevice.IsFetchingDevices;
			}
			finally
			{
				enableEvents = true;
			}

			OnStatusChanged(this, EventArgs.Empty);
		}

		bool IsReadyToDeployRanorexApps ()
		{
			// cancel if settings to instrument selected
			if (!radioButtonDeployRanorexApps.Checked)
				return false;

			// cancel if no applications to deploy
			if (!checkBoxDeployBrowser.Checked && !checkBoxDeployService.Checked && !checkBoxUninstall.Checked)
				return false;

			// cancel if no devices to deploy to
			if (selectIosDevice.IsFetchingDevices || selectIosDevice.Selected == null)
				return false;

			return true;
		}

		void linkGuide_LinkClicked (object sender, LinkLabelLinkClickedEventArgs e)
		{
			HelpService.ShowOnlineHelp(HelpKeywords.InstrumentationWizardIos);
		}
	}
}
