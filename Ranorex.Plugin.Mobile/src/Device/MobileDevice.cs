/*
 * Wraps one remote mobile device and drives its connection through an IDeviceStateManager. Each
 * state change swaps in a new IDeviceState, which supplies the device channel, app channel,
 * running app, app list and platform info that most members read. Connection calls either block on
 * GotoState or start GotoStateAsync and recognise the completion event by a Guid in UserState.
 * App-level queries use the app channel only when it exists and is not disposed, and otherwise
 * fall back to an empty or null result. Remote calls arriving on either channel are handled one at
 * a time by handlers chosen by method name, and status and record events are raised on thread-pool
 * threads.
 */
using System.Diagnostics;
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Data;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using Ranorex.Libs.Threading;
using Ranorex.Plugin.Mobile.Device.Channels;
using Ranorex.Plugin.Mobile.Device.Compatibility;
using Ranorex.Plugin.Mobile.Device.RequestHandlers;
using Ranorex.Plugin.Mobile.Device.State;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.PlatformComponents;
using Ranorex.Plugin.Mobile.PlatformComponents.Conversion;
using Ranorex.Plugin.Mobile.PlatformComponents.Tools;
using Ranorex.Plugin.Mobile.JalvaLor;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;
using Ranorex.Plugin.Mobile.Tools;
using Ranorex.Plugin.Mobile.Tools.Android;
using Ranorex.Plugin.Mobile.Utils;
using Ranorex.Plugin.Mobile.XmlRpc;

using IRemoteEndpoint = Ranorex.Core.Remoting.IRemoteEndpoint;

namespace Ranorex.Plugin.Mobile.Device
{
	using DateTime = System.DateTime;
	/// <summary>
	/// A class to manage a mobile device/target.
	/// </summary>
	internal sealed class MobileDevice :
		IMobileDevice,
		IRemoteEndpoint,
		IScreenshotSource,
		ITechnologyLimitationSource,
		ITechnologyLimitationSink
	{
		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Shared fallback returned by GetChildren when no usable app channel exists; every caller
		/// gets the same instance, so callers must treat it as read-only.
		/// </summary>
		private static readonly IList<MobileFlavorElement> NoElementsAvailable = new List<MobileFlavorElement>();
		/// <summary>
		/// One factory for all devices; GetConverter asks it for a new converter on each call.
		/// </summary>
		private static readonly IPlatformConverterFactory converterFactory = new PlatformConverterFactory();

		/// <summary>
		/// Created by the factory in the constructor with this device passed in; its
		/// StateChangedEvent is what replaces currentState.
		/// </summary>
		private readonly IDeviceStateManager deviceStateManager;
		/// <summary>
		/// Collects technology limitations reported through Add; cleared at the start of every
		/// connect and reconnect.
		/// </summary>
		private readonly TechnologyLimitationStore limitationStore = new TechnologyLimitationStore();
		private readonly CompatibilityDefinition compatibility;
		/// <summary>
		/// Serializes HandleChannelRemoteCallEvent so that remote requests from the device and app
		/// channels run one at a time.
		/// </summary>
		private readonly QueuedLock requestHandlerLock = new QueuedLock();
		private readonly IToolRunner toolRunner;
		/// <summary>
		/// Used as the monitor that guards swapping currentState together with rewiring the channel
		/// events.
		/// </summary>
		private readonly QueuedLock changeStateLock = new QueuedLock();
		/// <summary>
		/// Callback that receives the endpoint info after DisconnectAndDisable changes it; may be
		/// null.
		/// </summary>
		private readonly Action<IRemoteEndpointInformation> update;
		private readonly Dictionary<string, object> deviceProperties;

		/// <summary>
		/// Snapshot of the device state, starting at the manager's initial state and replaced only
		/// in HandleDeviceStateManagerStateChangedEvent; Channel, AppChannel, RunningApp,
		/// PlatformInformation and the app list all read through it.
		/// </summary>
		private IDeviceState currentState = DeviceStateManager.InitialState;
		/// <summary>
		/// Stays null until GetElementInfo finds a matching element, and is kept from then on.
		/// </summary>
		private ElementInfo cachedInfo;

		/// <summary>
		/// Every event starts with an empty handler, so the Invoke and direct calls below never
		/// meet a null delegate.
		/// </summary>
		public event EventHandler<FailureEventArgs> FailureEvent = (a, b) => { };
		public event EventHandler<EventArgs> StatusChangedEvent = (a, b) => { };
		public event EventHandler<EventArgs> ConnectionLostEvent = (a, b) => { };
		public event EventHandler<RemoteRecordEventArgs> RecordItemEvent = (a,b) => { };
		public event EventHandler<AsyncCompletedEventArgs> DisconnectAsyncCompletedEvent = (a, b) => { };
		public event EventHandler<AsyncCompletedEventArgs> ReconnectAsyncCompletedEvent = (a, b) => { };

		/// <summary>
		/// Host and Port are copied from info once at construction. Both state manager events are
		/// subscribed here for the lifetime of the device.
		/// </summary>
		public MobileDevice(EndpointInformation info, IDeviceStateManagerFactory stateManagerFactory, CompatibilityDefinition compatibility, IToolRunner toolRunner, Action<IRemoteEndpointInformation> update)
		{
			RemoteInfo = info ?? throw new ArgumentNullException(nameof(info));
			Host = info.Host;
			Port = info.Port;
			this.compatibility = compatibility ?? throw new ArgumentNullException(nameof(compatibility));
			this.toolRunner = toolRunner ?? throw new ArgumentNullException(nameof(toolRunner));
			this.update = update;

			deviceStateManager = stateManagerFactory.Create(info, this);
			deviceStateManager.GotoStateAsyncCompletedEvent += HandleDeviceStateManagerGotoStateAsyncCompletedEvent;
			deviceStateManager.StateChangedEvent += HandleDeviceStateManagerStateChangedEvent;
		}

		public IDeviceLogicChannel Channel => currentState.DeviceChannel;
		public IAppLogicChannel AppChannel => currentState.AppChannel;
		public AppInformation RunningApp => currentState.ActiveApp;
		/// <summary>
		/// Maps the state id to the coarser ChannelState. NotConnected with an Error gives
		/// ConnectFailed and without one gives Dead; any id not listed maps to Connected.
		/// currentState is copied to a local first so that Id and Error come from the same state.
		/// Comparisons such as Status &gt;= ChannelState.ChannelConnected elsewhere rely on the
		/// ChannelState ordering.
		/// </summary>
		public ChannelState Status
		{
			get
			{
				var current = currentState;

				switch (current.Id)
				{
					case DeviceStateId.NotConnected:
						return current.Error == null ? ChannelState.Dead : ChannelState.ConnectFailed;
					case DeviceStateId.DeviceConnected:
						return ChannelState.ChannelConnected;
					case DeviceStateId.AppConnected:
						return ChannelState.ConnectionEstablished;
					default:
						return ChannelState.Connected;
				}
			}
		}

		public Platform PlatformInformation => currentState.RuntimePlatformInfo;
		public int InvalidConnectAttempts { get; private set; }
		public bool IsSynchronizingEvents { get; private set; }

		/// <summary>
		/// True only for Android devices connected over USB.
		/// </summary>
		public bool IsCrossAppRecordingSupported
		{
			get
			{
				return RemoteInfo.ConnectionType == RemoteConnectionType.Usb
					&& RemoteInfo.Platform.MobilePlatform == RemotePlatform.Android;
			}
		}

		public string DisplayName => RemoteInfo.DisplayName;
		public RemotePlatform Platform => RemoteInfo.Platform.MobilePlatform;
		public string DevicePlattform => Platform.ToString();

		/// <summary>
		/// Returns null when deviceProperties is null, when the "Device" key is missing or when its
		/// value is not a string; the two properties below follow the same pattern with their own
		/// keys.
		/// </summary>
		public string DeviceName
		{
			get
			{
				if (deviceProperties == null)
				{
					return default;
				}

				deviceProperties.TryGetValue("Device", out var val);
				return val as string;
			}
		}

		public string DeviceManufacturer
		{
			get
			{
				if (deviceProperties == null)
				{
					return default;
				}

				deviceProperties.TryGetValue("Manufacturer", out var val);
				return val as string;
			}
		}

		public string DeviceId
		{
			get
			{
				if (deviceProperties == null)
				{
					return default;
				}

				deviceProperties.TryGetValue("DeviceId", out var val);
				return val as string;
			}
		}

		public string ErrorReason => deviceStateManager.ErrorMessage;
		public IRemoteEndpointInformation RemoteInfo { get; private set; }
		public MobileDeviceFlavorElement FlavorElement { get; set; }
		public string Host { get; private set; }
		public int DefaultPort => EndpointInformation.DefaultDevicePort;
		public int Port { get; private set; }
		public IList<AppInformation> RanorexCompatibleApps => currentState.RanorexCompatibleApps;
		/// <summary>
		/// Formats the manager's error message into the resource text, with a line break passed as
		/// the first argument.
		/// </summary>
		public string StatusMessage => string.Format(MobileResources.MsgErrorReason2A, Environment.NewLine, ErrorReason);

		/// <summary>
		/// Both overloads return the shared empty list when the app channel is missing or disposed.
		/// </summary>
		public IList<MobileFlavorElement> GetChildren()
		{
			return ExecuteFuncIfAppChannelIsUsable(
				func: appChannel => appChannel.GetChildren(),
				fallback: NoElementsAvailable
			);
		}
		public IList<MobileFlavorElement> GetChildren(IElementWithId element)
		{
			return ExecuteFuncIfAppChannelIsUsable(
				func: ac => ac.GetChildren(element),
				fallback: NoElementsAvailable
			);
		}

		/// <summary>
		/// Null when no usable app channel exists; otherwise the channel's full hierarchy.
		/// </summary>
		public MobileFlavorElement GetUiTree()
		{
			return ExecuteFuncIfAppChannelIsUsable(
				func: appChannel => appChannel.GetFullHierachy(),
				fallback: null
			);
		}

		/// <summary>
		/// The lambda ignores its channel argument and calls GetChildren, which checks usability
		/// again; the first child, if there is one, is wrapped with the current app channel, and no
		/// children gives null.
		/// </summary>
		public MobileAppFlavorElement GetAppFlavorElement()
		{
			return ExecuteFuncIfAppChannelIsUsable(
				func: _ =>
				{
					var children = GetChildren();
					if (children.Count > 0)
					{
						return new MobileAppFlavorElement(this, currentState.AppChannel, children[0]);
					}
					return null;
				},
				fallback: null);
		}

		public IEnumerable<TechnologyLimitation> Limitations => limitationStore.Limitations;

		/// <summary>
		/// Sets the temporary override tree. Forces the appchannel to return the given element instead
		/// of obtaining a o new one. This havior is useful for recording in Override tree mode.
		/// </summary>
		/// <param name="uiElement">The custom tree.</param>
		/// <returns>
		/// Returns an <see cref="IDisposable" /> to reset.
		/// </returns>
		public IDisposable SetTemporaryOverrideTree(MobileFlavorElement uiElement)
		{
			// Without event synchronization no override is applied, but callers still get a no-op
			// IDisposable that they can dispose unconditionally.
			if (!IsSynchronizingEvents)
			{
				return new DisposableCallback(() => { });
			}

			return ExecuteFuncIfAppChannelIsUsable(
				func: ac => ac.SetTemporaryCachedTree(uiElement), // return a Dispose() that unsets tree
				fallback: new DisposableCallback(() => { })
			);
		}

		public void CloseApplication(string appPlatformName)
		{
			Channel.CloseApplication(appPlatformName);
		}

		/// <summary>
		/// Does nothing when no usable app channel exists.
		/// </summary>
		public void EnableMovementCapture(bool enable)
		{
			ExecuteActionIfAppChannelIsUseable(
					appChannel =>
					{
						appChannel.EnableMovementCapture(enable);
					}
			);
		}

		public void EnableEventSynchronization(bool enable)
		{
			// Only stores the flag; SetTemporaryOverrideTree reads it.
			IsSynchronizingEvents = enable;
		}

		/// <summary>
		/// Disconnects synchronously before disabling, then passes the changed info to the update
		/// callback. The cast relies on RemoteInfo having been set from the EndpointInformation
		/// given to the constructor.
		/// </summary>
		public void DisconnectAndDisable()
		{
			GotoState(DeviceStateId.NotConnected);
			var info = RemoteInfo as EndpointInformation;
			info.Enabled = false;
			UpdateInfo(info);
			RaiseStatusChangedEvent();
		}

		public void DisconnectAsync()
		{
			// A fresh id per call lets the handler recognise its own completion among other
			// GotoStateAsync completions and then remove itself.
			var taskId = Guid.NewGuid();
			EventHandler<AsyncCompletedEventArgs> continuation = null;
			// Declared first and assigned afterwards so that the lambda can unsubscribe itself.
			continuation = (s, e) =>
			{
				if ((Guid)e.UserState == taskId)
				{
					deviceStateManager.GotoStateAsyncCompletedEvent -= continuation;
					RaiseDisconnectAsyncCompletedEvent(e);
				}
			};
			deviceStateManager.GotoStateAsyncCompletedEvent += continuation;
			deviceStateManager.GotoStateAsync(DeviceStateId.NotConnected, taskId);
		}

		public void AbortConnect()
		{
		}

		/// <summary>
		/// Compares status case-insensitively. "stopped" or "pause" drops back to DeviceConnected
		/// asynchronously. "running" or "started" first moves to DeviceConnected synchronously and
		/// then starts an asynchronous move to AppConnected, so the app connection is rebuilt from
		/// device level. Any other status is ignored.
		/// </summary>
		public void AppStatusChanged(string appName, int port, string status)
		{
			if(status.Equals("stopped", StringComparison.InvariantCultureIgnoreCase) ||
				status.Equals("pause", StringComparison.InvariantCultureIgnoreCase))
			{
				deviceStateManager.GotoStateAsync(DeviceStateId.DeviceConnected, Guid.NewGuid());
			}
			else if (status.Equals("running", StringComparison.InvariantCultureIgnoreCase) ||
				status.Equals("started", StringComparison.InvariantCultureIgnoreCase))
			{
				deviceStateManager.GotoState(DeviceStateId.DeviceConnected);
				deviceStateManager.GotoStateAsync(DeviceStateId.AppConnected, Guid.NewGuid());
			}
		}


		/// <summary>
		/// Blocks until the manager has handled the move to AppConnected, then raises
		/// StatusChangedEvent.
		/// </summary>
		public void Connect()
		{
			limitationStore.Clear();
			GotoState(DeviceStateId.AppConnected);
		}

		public void ConnectAsync()
		{
			limitationStore.Clear();
			// Unlike DisconnectAsync, this handler does not compare UserState, so it unsubscribes
			// on the first completion raised after subscribing and only raises a status change.
			EventHandler<AsyncCompletedEventArgs> continuation = null;
			continuation = (s, e) =>
			{
				deviceStateManager.GotoStateAsyncCompletedEvent -= continuation;
				RaiseStatusChangedEvent();
			};
			deviceStateManager.GotoStateAsyncCompletedEvent += continuation;
			deviceStateManager.GotoStateAsync(DeviceStateId.AppConnected, Guid.NewGuid());
		}

		public ElementInfo GetElementInfo()
		{
			if (cachedInfo == null)
			{
				var rxPath = new RxPath(string.Format("/mobiledevice[@host='{0}' and @port='{1}']", Host, Port));
				var elements = ElementEngine.Instance.RootElement.Find(rxPath);

				if (elements.Count >= 1)
				{
					var info = CreateElementInfo(elements[0]);
					cachedInfo = info;

					return info;
				}
			}

			return cachedInfo;
		}

		public override string ToString()
		{
			return string.Format("[MobileDevice Platform={0}; Host={1}; Port={2}]", Platform, Host, Port);
		}

		/// <summary>
		/// Starts the application with given platform application name on the mobile device.
		/// </summary>
		/// <param name="platformAppName">The app platform name.</param>
		/// <param name="resetInitialState">Determines if initial state should be resetted (i.e. clear cache/database, reset user input...)</param>
		public void StartApplication(string platformAppName, bool resetInitialState = true)
		{

			// Matches PlatformName with case-sensitive ordinal equality and starts the first
			// match; no match throws.
			foreach (var item in RanorexCompatibleApps)
			{
				if (platformAppName.Equals(item.PlatformName))
				{
					StartApplication(item, resetInitialState, "");
					return;
				}
			}

			throw new Exception(MobileResources.ErrApplicationNotFoundOnDevice);
		}

		/// <summary>
		/// Starts the application with given platform application name on the mobile device.
		/// </summary>
		/// <param name="platformAppName">The app platform name.</param>
		/// <param name="resetInitialState">Determines if initial state should be resetted (i.e. clear cache/database, reset user input...)</param>
		/// <param name="url">An URL to open in Browser.</param>
		public void StartApplication(string platformAppName, bool resetInitialState = true, string url = "")
		{

			// Same matching as the overload above, but passes the URL on.
			foreach (var item in RanorexCompatibleApps)
			{
				if (platformAppName.Equals(item.PlatformName))
				{
					StartApplication(item, resetInitialState, url);
					return;
				}
			}

			throw new Exception(MobileResources.ErrApplicationNotFoundOnDevice);
		}

		/// <summary>
		/// Starts the application with given app information on the mobile device.
		/// </summary>
		/// <param name="appInfo">The app information.</param>
		/// <param name="resetInitialState">Determines if initial state should be resetted (i.e. clear cache/database, reset user input...)</param>
		/// <param name="url">And URL to open in Browser.</param>
		public void StartApplication(AppInformation appInfo, bool resetInitialState = true, string url = "")
		{
			// Extra start time reported by the device channel; it stays zero when no channel
			// exists, so only ConnectTimeout applies.
			TimeSpan wait = TimeSpan.Zero;
			// Makes this device the primary device before the restart decision.
			MobilePlugin.DeviceService.MakePrimaryDevice(this);
			// ShouldRestartApp first waits for ChannelConnected; when no restart is needed, the
			// running app is left untouched.
			if (ShouldRestartApp(appInfo, resetInitialState))
			{
				// Drops to DeviceConnected before launching, so the app is started from device
				// level.
				GotoState(DeviceStateId.DeviceConnected);
				if (Channel != null)
				{
					wait = Channel.StartApplication(appInfo, resetInitialState, url);
				}
				// Example: a ConnectTimeout of 30 s and a returned wait of 10 s give a 40 s limit.
				WaitForAppStartedEvent(appInfo, MobilePluginConfig.ConnectTimeout.TimeSpan, wait);
			}
		}

		/// <summary>Refreshes the list of compatibility apps.</summary>
		/// <param name="NotFetchStartableApp">If NotFetchStartableApp = false and Device is android, it will fetch the list of startable apps</param>
		public ICollection<AppInformation> RefreshRanorexCompatibleApps(bool NotFetchStartableApp = true)
		{
			// The list is refreshed unless NotFetchStartableApp is false and the device is iOS
			// over USB; in that case the cached list is returned. Any failure is rethrown wrapped
			// as a lost connection.
			try
			{
				bool iOSWifi = RemoteInfo.Platform.MobilePlatform == RemotePlatform.Ios && RemoteInfo.ConnectionType == RemoteConnectionType.Usb;
				if (NotFetchStartableApp || !iOSWifi)
				{
					currentState.UpdateAppList();
				}

				return currentState.RanorexCompatibleApps;
			}
			catch (Exception ex)
			{
				throw new Exception("Failed to update app list. Connection to device lost.", ex);
			}
		}

		/// <summary>
		/// Deploys an application.
		/// </summary>
		/// <param name="binaryPackagePath">Path to the application package. Platform architecture has to match the device architecture.</param>
		/// <param name="appId">The app id.</param>
		/// <param name="progressChanged">The progress changed delegate.</param>
		/// <exception cref="System.NotSupportedException">Is thrown when device does not support app deployment.</exception>
		public void DeployApplication(string binaryPackagePath, string appId, DeployProcessChangedDelegate progressChanged = null)
		{
			// Relative package paths are resolved against the process working directory before any
			// deployment.
			if (FileSystem.IsRelativePath(binaryPackagePath))
			{
				binaryPackagePath = Path.Combine(Directory.GetCurrentDirectory(), binaryPackagePath);
			}

			// USB installs go through the tool runner and report 10 and then 100 percent; the tool
			// runner's own progress is not forwarded.
			if ((RemoteInfo.Platform.MobilePlatform == RemotePlatform.Android && (RemoteInfo.ConnectionType == RemoteConnectionType.Usb || RemoteInfo.ConnectionType == RemoteConnectionType.UsbRanorexScripting)) ||
				(RemoteInfo.Platform.MobilePlatform == RemotePlatform.Ios && RemoteInfo.ConnectionType == RemoteConnectionType.Usb))
			{
				RaiseDeployProgressChanged(progressChanged, 10, "Deploying application via USB.");
				toolRunner.InstallApp(RemoteInfo.Metadata, binaryPackagePath);
				RaiseDeployProgressChanged(progressChanged, 100, "Application was deployed successfully.");
				return;
			}
			else if (RemoteInfo.Platform.MobilePlatform == RemotePlatform.Android && RemoteInfo.ConnectionType == RemoteConnectionType.Wifi)
			{
				// The error callback only records the exception, which is checked after Deploy
				// returns and rethrown wrapped. Progress percentages are forwarded with an empty
				// message.
				Exception deployError = null;
				WifiDeploymentService.OnError onError = (error) => deployError = error;
				WifiDeploymentService deploymentService = new WifiDeploymentService(new RanorexConfigToolConfig(), RemoteInfo.Port);
				deploymentService.ProgressChanged += (o, e) => progressChanged?.Invoke(e.ProgressPercentage, string.Empty);
				deploymentService.Deploy(RemoteInfo.Address, binaryPackagePath, onError, appId, RemoteInfo.Metadata);

				if (deployError != null)
				{
					throw new Exception("Failed to deploy app.", deployError);
				}
				return;
			}
			else if (RemoteInfo.Platform.MobilePlatform == RemotePlatform.Ios)
			{
				// iOS over any connection other than USB is rejected with a hint, and any
				// remaining combination is rejected below.
				throw new NotSupportedException($"Failed to deploy application to iOS device '{RemoteInfo.DisplayName}'. Please make sure device was added as a USB connected device.");
			}

			throw new NotSupportedException($"Failed to deploy application to device '{RemoteInfo.DisplayName}'.");
		}

		/// <summary>
		/// Chains two transitions under one id. The outer handler waits for the NotConnected
		/// completion, then swaps itself for the inner handler and starts the move to AppConnected
		/// with the same id. The inner handler is subscribed before that GotoStateAsync call so
		/// that its completion is observed, and only the inner handler raises
		/// ReconnectAsyncCompletedEvent.
		/// </summary>
		public void ReconnectAsync()
		{
			limitationStore.Clear();
			var taskId = Guid.NewGuid();
			EventHandler<AsyncCompletedEventArgs> innerContinuation = null;
			innerContinuation = (s, e) =>
			{
				if ((Guid)e.UserState == taskId)
				{
					deviceStateManager.GotoStateAsyncCompletedEvent -= innerContinuation;
					RaiseReconnectAsyncCompletedEvent(e);
				}
			};

			EventHandler<AsyncCompletedEventArgs> continuation = null;
			continuation = (s, e) =>
			{
				if ((Guid)e.UserState == taskId)
				{
					deviceStateManager.GotoStateAsyncCompletedEvent -= continuation;
					deviceStateManager.GotoStateAsyncCompletedEvent += innerContinuation;
					deviceStateManager.GotoStateAsync(DeviceStateId.AppConnected, taskId);
				}
			};
			deviceStateManager.GotoStateAsyncCompletedEvent += continuation;
			deviceStateManager.GotoStateAsync(DeviceStateId.NotConnected, taskId);
		}

		/// <summary>
		/// Two blocking transitions, each followed by a queued StatusChangedEvent.
		/// </summary>
		public void Reconnect()
		{
			limitationStore.Clear();
			GotoState(DeviceStateId.NotConnected);
			GotoState(DeviceStateId.AppConnected);
		}

		/// <summary>
		/// Retrieves current platform information from device. Use this method to get the most up to date
		/// data from a device, as <see cref="MobileDevice.PlatformInformation"/> might contain cached
		/// information.
		/// </summary>
		/// <returns>The live platform information.</returns>
		public Platform RetrieveLivePlatformInformation()
		{
			// Asks the device channel directly and returns null when no channel exists;
			// PlatformInformation keeps returning the state's copy.
			Platform platformInfo = null;
			if (Channel != null)
			{
				platformInfo = Channel.RetrievePlatformInformation();
			}

			return platformInfo;
		}

		public Bitmap GetScreenshot()
		{
			// Null when no usable app channel exists.
			return ExecuteFuncIfAppChannelIsUsable(
				func: ac => ac.GetScreenshot("png", 80),
				fallback: null
			);
		}

		/// <summary>
		/// Adds service checks once the status is at least ChannelConnected, and instrumentation
		/// library checks once it is ConnectionEstablished, relying on ChannelState ordering.
		/// Status is read again for each check, so a state change in between can change which
		/// checks run.
		/// </summary>
		public IList<CompatibilityCheckError> CheckCompatibility()
		{
			try
			{
				var result = new List<CompatibilityCheckError>();
				if (Status >= ChannelState.ChannelConnected)
				{
					var platformInfo = currentState.RuntimePlatformInfo;

					var platformErrors = compatibility.CheckCompatibility(
						new Version(platformInfo.RxVersion),
						RemoteInfo.DisplayName,
						string.Empty,
						CompatibilityDefinition.Component.Service,
						RemoteInfo.Platform.MobilePlatform
					);
					result.AddRange(platformErrors);
				}

				if (Status >= ChannelState.ConnectionEstablished)
				{
					var rxVersion = RunningApp.RxVersion;
					// An app without a version string is checked with a null version instead of
					// reaching the Version constructor.
					Version parsedRxVersion = (!string.IsNullOrEmpty(rxVersion)) ? new Version(rxVersion) : null;
					var appErrors = compatibility.CheckCompatibility(
						parsedRxVersion,
						RemoteInfo.DisplayName,
						RunningApp.DisplayName,
						CompatibilityDefinition.Component.InstrumentationLib,
						RemoteInfo.Platform.MobilePlatform
					);
					result.AddRange(appErrors);
				}

				// Warnings are dropped when any error is present.
				result = CompatibilityDefinition.RemoveWarningsIfThereAreErrors(result);
				return result;
			}
			catch (Exception exc)
			{
				// Any failure, such as a version string that the Version constructor rejects, is
				// logged and reported as no compatibility errors.
				logger.Warn(() => "Failed to check compatibility for mobile device: " + exc);
			}

			return CompatibilityDefinition.NoCompatiblityErrors;
		}

		/// <summary>
		/// Gets the sms of the device.
		/// </summary>
		/// <returns>Sms of the device.</returns>
		public SmsCollection GetSms()
		{
			// This call and the action calls below go straight to the device channel by action
			// name, without the app-channel checks used elsewhere.
			return Channel.InvokeAction<SmsCollection>("GetSms", null);
		}

		/// <summary>
		/// Gets the phone calls of the device.
		/// </summary>
		/// <returns>Phone calls of the device.</returns>
		public PhoneCallCollection GetCalls()
		{
			return Channel.InvokeAction<PhoneCallCollection>("GetCalls", null);
		}

		/// <summary>
		/// Gets the contacts of the device.
		/// </summary>
		/// <returns>Contacts of the device.</returns>
		public ContactCollection GetContacts()
		{
			return Channel.InvokeAction<ContactCollection>("GetContacts", null);
		}

		public void EnableWifi(bool enable, int forMilliseconds)
		{
			Channel.InvokeAction<string>("EnableWifi", new object[] { enable, forMilliseconds });
		}

		public void EnableBluetooth(bool enable)
		{
			// The action takes two arguments; the second is sent as an empty string.
			Channel.InvokeAction<string>("EnableBluetooth", new object[] { enable, string.Empty });
		}

		public void MockGps(double lat, double lon)
		{
			Channel.InvokeAction<string>("MockGps", new object[] { lat, lon });
		}

		public void MockGpsOff()
		{
			// Switching mock GPS off reuses the MockGps action with "off" in place of the
			// latitude.
			Channel.InvokeAction<string>("MockGps", new object[] { "off", string.Empty });
		}

		/// <summary>
		/// Gets the device information.
		/// </summary>
		/// <returns>Device information.</returns>
		public DeviceInfo GetDeviceInfo()
		{
			// The same action name returns a platform-specific info type; any platform other than
			// Android or iOS throws NotSupportedException.
			const string methodName = "GetDeviceInfo";

			switch (RemoteInfo.Platform.MobilePlatform)
			{
				case RemotePlatform.Android:
					return Channel.InvokeAction<AndroidDeviceInfo>(methodName, null);

				case RemotePlatform.Ios:
					return Channel.InvokeAction<IosDeviceInfo>(methodName, null);

				default:
					throw new NotSupportedException(
						string.Format(
							MobileResources.MobileDeviceActionNotSupported2A,
							RemoteInfo.Platform.MobilePlatform,
							methodName
						)
					);
			}
		}

		public void SetDeviceOrientation(DeviceOrientation orientation)
		{
			// Throws InvalidOperationException when no usable app channel exists, whereas
			// EnableMovementCapture does nothing in that case.
			ExecuteActionIfAppChannelIsUseable(appChannel => appChannel.SetDeviceOrientation(orientation),
					new InvalidOperationException(MobileResources.ExcNoAppRunningOnDevice));
		}

		public void Add(TechnologyLimitation limitation)
		{
			// Called by limitation sources; the store is cleared on each connect and reconnect.
			limitationStore.Add(limitation);
		}

		#region IRemoteEndpoint Members
		public void Synchronize()
		{
			/* intentionally left blank */
		}

		/// <summary>
		/// Polls Status every 500 ms until it reaches at least the given state, relying on
		/// ChannelState ordering, or until ConnectTimeout has passed. Whether it throws afterwards
		/// depends only on elapsed time, not on Status.
		/// </summary>
		public void WaitFor(ChannelState state)
		{
			var start = Now;
			var timeout = MobilePluginConfig.ConnectTimeout.TimeSpan;
			while (Status < state && (Now - start) < timeout)
			{
				ThreadOps.TracedSleep(500);
			}

			if ((Now - start) > timeout)
			{
				throw new TimeoutException(
					string.Format(
						"Device {2} WaitFor({0}) timed out. ConnectTimeout: {1}",
						state,
						timeout,
						DeviceName
					)
				);
			}
		}

		/// <summary>
		/// Current time taken from BaseServices, in UTC.
		/// </summary>
		private static DateTime Now => BaseServices.Time.UtcNow;
		#endregion

		/// <summary>
		/// Creates a new converter from RemoteInfo on each call.
		/// </summary>
		internal IPlatformRanorexConversion GetConverter()
		{
			return converterFactory.Create(RemoteInfo);
		}

		/// <summary>
		/// Without a device channel, returns a one-line list holding a placeholder message.
		/// </summary>
		internal List<string> GetLogOutput()
		{
			if (Channel != null)
			{
				return Channel.GetLogOutput();
			}

			return new List<string>
			{
				MobileResources.ExcNoLog
			};
		}

		/// <summary>
		/// Only records raised by this device are forwarded. The event runs on a thread-pool
		/// thread, so handlers run off the caller's thread and may run out of order.
		/// </summary>
		internal void FireRecordItemEvent(object sender, Ranorex.Core.Recorder.RecordItem recordItem)
		{
			if (sender == this)
			{
				// for perfomance issue, spawn a thread that fire the recording event.
				ThreadPool.QueueUserWorkItem(_ =>
				{
					RecordItemEvent.Invoke(this, new RemoteRecordEventArgs(recordItem));
				});
			}
		}

		private static ElementInfo CreateElementInfo(Element ele)
		{
			return (ele == null) ? null : ElementInfo.Create(ele, null, null, false, false, null);
		}

		private static void RaiseDeployProgressChanged(DeployProcessChangedDelegate progressChanged, int progress, string msg)
		{
			progressChanged?.Invoke(progress, msg);
		}

		private void UpdateInfo(EndpointInformation info)
		{
			update?.Invoke(info);
		}

		/// <summary>
		/// Hooks or unhooks HandleChannelRemoteCallEvent on the channels currentState holds at that
		/// moment, skipping null ones; Remove must therefore run against the state being left and
		/// Add against the new one.
		/// </summary>
		private void WireUpEvents(EventOperation op)
		{
			op.Do(
				remove: () =>
				{
					var channel = currentState.DeviceChannel;
					var appChannel = currentState.AppChannel;
					if (channel != null)
					{
						channel.RemoteCallEvent -= HandleChannelRemoteCallEvent;
					}
					if (appChannel != null)
					{
						appChannel.RemoteCallEvent -= HandleChannelRemoteCallEvent;
					}
				},
				add: () =>
				{
					var channel = currentState.DeviceChannel;
					var appChannel = currentState.AppChannel;
					if (channel != null)
					{
						channel.RemoteCallEvent += HandleChannelRemoteCallEvent;
					}
					if (appChannel != null)
					{
						appChannel.RemoteCallEvent += HandleChannelRemoteCallEvent;
					}
				}
			);
		}

		/// <summary>
		/// Checks usability and then reads AppChannel again, so both reads go through currentState
		/// at call time.
		/// </summary>
		private T ExecuteFuncIfAppChannelIsUsable<T>(Func<IAppLogicChannel, T> func, T fallback)
		{
			if (IsAppChannelUseable())
			{
				return func(AppChannel);
			}
			return fallback;
		}

		private void ExecuteActionIfAppChannelIsUseable(Action<IAppLogicChannel> action)
		{
			if (IsAppChannelUseable())
			{
				action(AppChannel);
			}
		}

		/// <summary>
		/// The exception is built by the caller before the check and is thrown only when the
		/// channel is unusable.
		/// </summary>
		private void ExecuteActionIfAppChannelIsUseable(Action<IAppLogicChannel> action, Exception toThrowOtherwise)
		{
			if (IsAppChannelUseable())
			{
				action(AppChannel);
				return;
			}

			throw toThrowOtherwise;
		}

		private bool IsAppChannelUseable()
		{
			// Usable means present and not yet disposed.
			return AppChannel != null && !AppChannel.IsDisposed();
		}

		/// <summary>
		/// Under changeStateLock, stores the outgoing state's runtime platform info in RemoteInfo
		/// (keeping the existing value when it is null), unhooks the old channels, swaps the state
		/// and hooks the new channels. Remove must run before the swap because it reads
		/// currentState; otherwise the old channels would keep calling this device.
		/// StatusChangedEvent is queued after the lock is released.
		/// </summary>
		private void HandleDeviceStateManagerStateChangedEvent(object sender, DeviceStateChangedEventArgs e)
		{
			lock (changeStateLock)
			{
				RemoteInfo.Platform = currentState.RuntimePlatformInfo ?? RemoteInfo.Platform;
				WireUpEvents(EventOperation.Remove);
				currentState = e.NewState;
				WireUpEvents(EventOperation.Add);
			}

			RaiseStatusChangedEvent();
		}

		/// <summary>
		/// Runs for every asynchronous transition, including those started by DisconnectAsync,
		/// ConnectAsync and ReconnectAsync, alongside their own one-shot handlers.
		/// </summary>
		void HandleDeviceStateManagerGotoStateAsyncCompletedEvent(object sender, AsyncCompletedEventArgs e)
		{
			RaiseStatusChangedEvent();
		}

		/// <summary>
		/// Handles calls from both channels one at a time under requestHandlerLock. The handler is
		/// chosen by method name, and the XML-RPC parameters are converted to an object array and
		/// executed with this device. Unknown names and handler failures are only logged, and the
		/// lock is released in finally.
		/// </summary>
		private void HandleChannelRemoteCallEvent(object sender, RemoteCallEventArgs e)
		{
			try
			{
				requestHandlerLock.Enter();
				var handler = RemoteEventHandlerFactory.CreateRemotingEventHandler(e.Call.MethodName);
				if (handler != null)
				{
					var objArray = XmlRpcSerializer.XmlRpcParametersToObjectArray(e.Call.Parameters);
					handler.Execute(this, objArray);
				}
				else
					logger.Warn("No remote request handler exists for method with name '{0}'.", e.Call.MethodName);
			}
			catch (Exception exc)
			{
				logger.Warn("Failed to process remote request: " + exc);
			}
			finally
			{
				requestHandlerLock.Exit();
			}
		}

		/// <summary>
		/// Queued on the thread pool so that subscribers never run on the state manager's thread or
		/// inside changeStateLock; consecutive notifications can arrive out of order.
		/// </summary>
		private void RaiseStatusChangedEvent()
		{
			ThreadPool.QueueUserWorkItem(_ =>
			{
				StatusChangedEvent.Invoke(this, EventArgs.Empty);
			});
		}

		#region Private

		/// <summary>
		/// Waits for ChannelConnected, throwing TimeoutException after ConnectTimeout, then
		/// restarts when a reset is requested or the app is not in the foreground.
		/// </summary>
		private bool ShouldRestartApp(AppInformation app, bool resetInitialState)
		{
			WaitFor(ChannelState.ChannelConnected);
			var restart = resetInitialState || !AppAlreadyInForegroud(app);
			WriteDebugState("ShouldRestartApp", restart.ToString());
			return restart;
		}

		private bool AppAlreadyInForegroud(AppInformation app)
		{
			var activeAppName = Channel.GetActiveApplication();
			// A null or empty active app name counts as not in the foreground.
			if (activeAppName == null || activeAppName == string.Empty)
			{
				return false;
			}
			var result = activeAppName.Equals(app.PlatformName);
			WriteDebugState("AppAlreadyInForegroud", string.Format("{0} = {1}", app.PlatformName, result));
			return result;
		}

		/// <summary>
		/// Blocking transition followed by a queued StatusChangedEvent.
		/// </summary>
		private void GotoState(DeviceStateId stateId)
		{
			deviceStateManager.GotoState(stateId);
			RaiseStatusChangedEvent();
		}

		/// <summary>
		/// Passes the predicate, a 300 ms interval and the timeout plus waitTimeCorrection to
		/// SyncContextHelper.WaitForCondition; the predicate also logs what is being awaited each
		/// time it is evaluated.
		/// </summary>
		private void WaitForAppStartedEvent(AppInformation appInfo, TimeSpan timeout, TimeSpan waitTimeCorrection)
		{
			Func<bool> predicate = () =>
			{
				var runningAppStr = RunningApp?.PlatformName ?? "(empty)";
				var appInfoStr = appInfo.PlatformName ?? "(empty)";
				WriteDebugState("WaitForAppStartedEvent", string.Format("Awaiting {1} is {0}", runningAppStr, appInfoStr));
				return !IsAppChannelUseable() && (RunningApp == null || RunningApp.PlatformName != appInfo.PlatformName);
			};

			try
			{
				SyncContextHelper.WaitForCondition(predicate, TimeSpan.FromMilliseconds(300), timeout + waitTimeCorrection);
			}
			catch (TimeoutException ex)
			{
				// The TimeoutException is rethrown with the application name. The message shows
				// the correction only when it is not zero, for example 00:00:30 (+00:00:10).
				if (waitTimeCorrection == TimeSpan.Zero)
				{
					throw new TimeoutException(
							string.Format("Failed to start application '{0}' because the application started event was not received within the specified timeout of '{1}'.",
							appInfo.PlatformName, timeout), ex);
				}
				else
				{
					throw new TimeoutException(
							string.Format("Failed to start application '{0}' because the application started event was not received within the specified timeout of '{1} (+{2})'.",
							appInfo.PlatformName, timeout, waitTimeCorrection), ex);
				}
			}
		}

		private void RaiseDisconnectAsyncCompletedEvent(AsyncCompletedEventArgs args)
		{
			DisconnectAsyncCompletedEvent(this, args);
		}

		private void RaiseReconnectAsyncCompletedEvent(AsyncCompletedEventArgs args)
		{
			ReconnectAsyncCompletedEvent(this, args);
		}

		private void WriteDebugState(string title, string message)
		{
			try
		{
				string runningApp = RunningApp?.PlatformName ?? "(empty)";
				logger.Debug(string.Format("{0}({1}) - State: {2}, RunningApp: {3}",title, message, Status.ToString(), runningApp));
			}
			catch {
				// Catch possible Recursion errors (because logger.Debug cauess an error 
				// when RunningApp is called).
			}
		}

		#endregion
	}
}
