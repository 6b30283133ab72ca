/*
 * Lets the user pick a mobile device and one of its visible apps, and hands the choice to callers
 * through the remote configuration interface. When the device selection changes, the control turns
 * the selected device into an endpoint through the service, loads that endpoint's visible apps
 * into the combo box, and reselects the app picked earlier by matching its platform name. The
 * updateLastSelectedApp flag is cleared while the list is rebuilt in code, so those index changes
 * don't overwrite the remembered app. The deploy button opens the instrumentation wizard on a page
 * chosen from the device's platform.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Core.Recorder;
using Ranorex.Plugin.Mobile.Device;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Controls;
using static Ranorex.Core.Util;
using Microsoft.Win32;
using Ranorex.Libs;

namespace Ranorex.Plugin.Mobile.Controls
{
	using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
	public partial class MobileRemoteEndpointUI : UserControl, IRemoteConfigurationControl
	{
		internal MobileRemoteEndpointUI(IMobileDevicesService service) {
			this.service = service;

			// Must be created before InitializeComponent, because the designer code sets
			// properties on this control and adds it to Controls without creating it, so a null
			// here would throw there.
			deviceSelection1 = new DeviceSelection(service);

			InitializeComponent();

			// Register callbacks
			deviceSelection1.OnDeviceSelectionChanged += new EventHandler<DeviceSelectionChangedEventArgs>( deviceSelection1_OnDeviceSelectionChanged );
		}

		/// <summary>
		/// Write-only; only forwards the flag to the device selection control.
		/// </summary>
		public bool AllowDeviceSelection {
			set { deviceSelection1.AllowDeviceSelection = value; }
		}

		public Control Control {
			get { return this; }
		}

		public bool ReadyForRecording {
			get { return true; }
		}

		/// <summary>
		/// Indexes appInfos with the combo's selected index, which works because UpdateAppList adds
		/// one item per app in the same order; returns null when no apps are loaded or nothing is
		/// selected (index -1).
		/// </summary>
		public AppInformation RunApplicationArgument {
			get {
				if( appInfos != null && appInfos.Count > 0 && cbApplication.SelectedIndex >= 0 ) {
					return appInfos[cbApplication.SelectedIndex];
				}
				return null;
			}
		}

		public IRemoteEndpointInformation EndpointInformation {
			get { return deviceSelection1.Selected; }
		}

		/// <summary>
		/// Show the device manager
		/// </summary>
		public DialogResult ShowDeviceManager( IWin32Window owner ) {
			return deviceSelection1.ShowDeviceManager( owner );
		}

		protected override void OnLoad( EventArgs e ) {
			base.OnLoad( e );
		}

		/// <summary>
		/// Page names passed to the wizard; GetInitialInstrumentationPageSelection picks one of
		/// them.
		/// </summary>
		private const string WizardPageMobile = "mobileselect";
		private const string WizardPageAndroid = "android";
		private const string WizardPageIos = "iOS";

		private readonly IMobileDevicesService service;
		private IList<AppInformation> appInfos;

		/// <summary>
		/// While false, SelectedIndexChanged leaves lastSelectedApp alone; callers clear it around
		/// list rebuilds, where SelectedIndex is set by code rather than by the user.
		/// </summary>
		private bool updateLastSelectedApp = true;
		/// <summary>
		/// Platform name of the app the user last picked; it is kept across device changes so the
		/// same app is reselected on a new device when that device has it.
		/// </summary>
		private string lastSelectedApp;

		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Returns an empty list for a null endpoint, so callers can read Count without a null
		/// check.
		/// </summary>
		private static IList<AppInformation> GetVisibleApps( IRemoteEndpoint endpoint ) {
			if( endpoint == null ) {
				return new List<AppInformation>();
			}
			return endpoint.RanorexCompatibleApps.Where( a => a.Visible ).ToList();
		}

		private void deviceSelection1_OnDeviceSelectionChanged( object sender, DeviceSelectionChangedEventArgs e ) {
			updateLastSelectedApp = false;

			var endpoint = GetEndpoint();
			appInfos = GetVisibleApps( endpoint );
			// Refresh only makes sense with a resolved endpoint.
			buttonRefreshAppList.Enabled = endpoint != null;

			UpdateAppList();
			TrySelectLastApp();

			updateLastSelectedApp = true;

			UpdateUserInterfaceState();
		}

		/// <summary>
		/// Any exception while resolving is shown to the user and turned into null, so callers only
		/// need to check for null.
		/// </summary>
		private IRemoteEndpoint GetEndpoint() {
			try {
				var epi = deviceSelection1.Selected;
				if( epi != null ) {
					return service.GetRemoteEndpointFromInfo( epi );
				}
				return null;
			}
			catch( Exception ex ) {
				MessageBox.Show( this, ExceptionHelper.GetExceptionFullMessage( ex ), "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error );
				return null;
			}
		}

		/// <summary>
		/// Needs appInfos to be set. For an app with DisplayName "Shop" and PlatformName "shop.app"
		/// the item reads "Shop (shop.app)". Index 0 is selected first; TrySelectLastApp then moves
		/// the selection to the remembered app if it is in the list.
		/// </summary>
		private void UpdateAppList() {
			cbApplication.Items.Clear();
			if( appInfos.Count > 0 ) {
				for( int i = 0; i < appInfos.Count; i++ ) {
					cbApplication.Items.Add( string.Format( "{0} ({1})", appInfos[i].DisplayName, appInfos[i].PlatformName ) );
				}
			}
			else {
				cbApplication.Items.Clear();
				// With no apps, the editable text shows a hint instead of an item.
				cbApplication.Text = "Select Instrumented APK on device...";
			}

			// Pre-select first app if there is any
			if( cbApplication.Items.Count > 0 ) {
				// This fires SelectedIndexChanged, which is why callers turn off
				// updateLastSelectedApp around this method.
				cbApplication.SelectedIndex = 0;
			}
			TrySelectLastApp();
		}

		/// <summary>
		/// Passes the key "d" holding the selected device's display name wrapped in double quotes,
		/// or an empty string when no device is selected.
		/// </summary>
		private void StartInstrumentationWizard() {
			var data = new Dictionary<string, string> {{"FromNewRecording", "true"}, {
				"d", deviceSelection1.Selected != null ? "\"" + deviceSelection1.Selected.DisplayName + "\"" : string.Empty
					}};
			ControlsUtil.StartRanorexInstrumentationWizard( GetInitialInstrumentationPageSelection(), data );
		}

		/// <summary>
		/// Android maps to the Android page and iOS to the iOS page; no device, any other platform,
		/// or an exception while reading the platform falls back to the generic mobile page, and
		/// the exception is logged as a warning.
		/// </summary>
		private string GetInitialInstrumentationPageSelection() {
			try {
				var epi = deviceSelection1.Selected;
				if( epi == null ) {
					return WizardPageMobile;
				}

				switch( epi.Platform.MobilePlatform ) {
					case Core.Remoting.RemotePlatform.Android:
					return WizardPageAndroid;
					case Core.Remoting.RemotePlatform.Ios:
					return WizardPageIos;
					default:
					return WizardPageMobile;
				}
			}
			catch( Exception ex ) {
				logger.Warn( ex.ToString() );
				return WizardPageMobile;
			}
		}

		private void btnDeploy_Click( object sender, EventArgs e ) {
			StartInstrumentationWizard();
		}

		private void deviceSelection1_Load( object sender, EventArgs e ) {

		}

		private void cbApplication_KeyDown( object sender, KeyEventArgs e ) {
			// Every key other than the arrows, Escape and Enter is dropped, so the text can't be
			// typed and only listed entries can be chosen.
			if( e.KeyCode != Keys.Up && e.KeyCode != Keys.Down && e.KeyCode != Keys.Escape && e.KeyCode != Keys.Enter ) {
				e.SuppressKeyPress = true;
			}
		}

		private void buttonRefreshAppList_Click( object sender, EventArgs e ) {
			try {
				// Does nothing when no endpoint resolves; any failure, including the forced
				// refresh, is logged and reported with a generic error box.
				using( new CursorContext( Cursors.WaitCursor ) ) {
					var endpoint = GetEndpoint();
					if( endpoint != null ) {
						endpoint.RefreshRanorexCompatibleApps( true );
						appInfos = GetVisibleApps( endpoint );
						updateLastSelectedApp = false;
						try {
							UpdateAppList();
						}
						finally {
							// Restored in finally so that a failing rebuild doesn't leave user
							// selections unrecorded.
							updateLastSelectedApp = true;
						}
					}
				}
			}
			catch( Exception exc ) {
				logger.Warn( () => exc.ToString() );
				MessageBox.Show( this, MobileResources.ErrorFailedToRetrieveApps, MobileResources.CapError, MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		private void cbApplication_SelectedIndexChanged( object sender, EventArgs e ) {
			if( updateLastSelectedApp ) {
				// Index -1, meaning nothing is selected, clears the remembered app.
				lastSelectedApp = cbApplication.SelectedIndex >= 0
					? appInfos[cbApplication.SelectedIndex].PlatformName : null;
			}
		}

		/// <summary>
		/// Returns false when nothing is remembered, the combo is empty, no app matches, or an
		/// exception occurs; on a match the first app with that platform name is selected.
		/// </summary>
		private bool TrySelectLastApp() {
			try {

				if( lastSelectedApp == null || cbApplication.Items.Count <= 0 ) {
					return false;
				}

				for( int i = 0; i < appInfos.Count; i++ ) {
					if( appInfos[i].PlatformName == lastSelectedApp ) {
						cbApplication.SelectedIndex = i;
						return true;
					}
				}

				return false;
			}
			catch( Exception ) {
				// We might not be in the GUI thread, so better safe then sorry!
				return false;
			}
		}

		/// <summary>
		/// Calls from another thread re-queue this method on the UI thread and return at once.
		/// </summary>
		private void UpdateUserInterfaceState() {
			if( InvokeRequired ) {
				BeginInvoke( new MethodInvoker( UpdateUserInterfaceState ) );
				return;
			}

			// Deploy is disabled only for an iOS device that isn't an emulator; with no device or
			// an Android device it stays enabled.
			var isRanorexTWA = deviceSelection1.Selected != null
							 && deviceSelection1.Selected.Platform.MobilePlatform == RemotePlatform.Ios
							 && deviceSelection1.Selected.ConnectionType != RemoteConnectionType.Emulator;

			btnDeploy.Enabled = !isRanorexTWA;
		}
	}
}
