using System;
using System.Collections.Generic;
using Ranorex.Plugin.Mobile.Capabilities;
using Ranorex.Plugin.Mobile.Capabilities.Android;
using Ranorex.Plugin.Mobile.Device;
using Ranorex.Plugin.Mobile.Utils;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Plugin.Mobile.JalvaLor.Rules;
using Ranorex.Plugin.Mobile.Device.Channels;
using Ranorex.Plugin.Mobile.Device.Cache;
using Ranorex.Plugin.Mobile.Device.Storage;
using Ranorex.Plugin.Mobile.Device.Compatibility;
using Ranorex.Plugin.Mobile.PlatformComponents;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Libs;
using Ranorex.Libs.Xml;
using static Ranorex.Core.Configuration;
using Ranorex.Plugin.Mobile.Capabilities.ConfigParams;
using Ranorex.Core.Repository;
using static Ranorex.Core.AttributeDescriptor;
using Ranorex.Plugin.Mobile.Capabilities.Ios;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.JalvaLor
{
	/// <summary>Mobile Plugin implementation</summary>
	public class MobilePlugin : FlavorPlugin
	{
		#region Fields

		/// <summary>The static Logging Instance</summary>
		private static readonly IMobileLogger logger = new MobileLogger(NLog.LogManager.GetCurrentClassLogger());

		#endregion //Fields

		#region Props

		/// <summary>Name of the plugin</summary>
		public static readonly string PluginName;

		/// <summary>Cleaning Manager</summary>
		internal static ICleanupManager CleanupManager { get; }

		internal static IMobileDevicesService DeviceService { get; private set; }

		#endregion //Props

		#region Construction

		/// <summary>
		/// Static constructor
		/// </summary>
		static MobilePlugin()
		{
			PluginName = "Mobile";

			//Clean Tempfile upon process exit.
			CleanupManager = new CleanupManager();

			//Resource Manager to Cache
			CachedResourceManager.EnsureActive(typeof(MobileResources));

			var releaseCompatibility = new ReleaseCompatibilityDefinition();

			var deviceFactory = new MobileDeviceFactory(new ChannelFactory(CleanupManager, new ChannelCacheFactory()), releaseCompatibility);

			if (!FeatureFlags.WebDriver)
			{
				DeviceService = new MobileDevicesService(new DeviceStore(new XmlEndpointConfig()), deviceFactory, logger);
			}
			else
			{
				DeviceService = new Bridge.RemotePluginToMobileDeviceServiceBridge(deviceFactory);
			}

			EnumLocalizer.AddLocalizationResource(MobileResources.ResourceManager);
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public MobilePlugin()
			:base(PluginName, MobileResources.DescMobilePlugin, MobileResources.HelpUrl, new Capability[]
			                                          {
			                                          	new MobileDeviceCapability(),
			                                          	new MobileUiElementCapability(),
			                                          	new MobileApplicationCapability(),
			                                          	new ToggleButtonCapability(),
			                                          	new MobileFormCapability(),
			                                          	new AndroidUIElementCapability(),
			                                          	new AndroidAppCapability(),
			                                          	new IosUIElementCapability(),
			                                          	new IosAppCapability(),
			                                          	new IosUIPickerCapability(),
			                                          	new IosTableCapability(),
			                                          	new IosScrollViewCapability(),
			                                          	new MobileWebDocumentCapability(),
			                                          	new IosSegmentedControlCapability()
			                                          },
			      new Flavor[]
			                                          {
			                                          	MobileFlavor.Instance
			                                          }, new LineageGlueRule[]
			                                                            {
			                                                            	new MobileDeviceAppRule(),
			                                                            	new MobileRootDeviceAppRule(),
			                                                            	new MobileDeviceRule(),
			                                                            	new MobileDeviceUiRule(),
			                                                            	new MobileWebRule(),
			                                                            	new EmulatorWindowRule()
			                                                            },
			      new List<KeyValuePair<string, Type>>
			                                                     {
			                                                     	new KeyValuePair<string, Type>("MobileDevice", typeof(Ranorex.MobileDevice)),
			                                                     	new KeyValuePair<string, Type>("MobileUiElement", typeof(MobileUiElement)),
			                                                     	new KeyValuePair<string, Type>("MobileApp", typeof(MobileApp)),
			                                                     	new KeyValuePair<string, Type>("ToggleButton", typeof(ToggleButton)),
			                                                     	new KeyValuePair<string, Type>("MobileForm", typeof(MobileForm)),
			                                                     	new KeyValuePair<string, Type>(IosUIElementCapability.NAME, typeof(IosElement)),
			                                                     	new KeyValuePair<string, Type>("AndroidElement", typeof(AndroidElement)),
			                                                     	new KeyValuePair<string, Type>("AndroidApp", typeof(AndroidApp)),
			                                                     	new KeyValuePair<string, Type>(IosAppCapability.NAME, typeof(IosApp)),
			                                                     	new KeyValuePair<string, Type>(IosUIPickerCapability.CapabilityName, typeof(IosPicker)),
			                                                     	new KeyValuePair<string, Type>(IosSegmentedControlCapability.CapabilityName, typeof(IosSegmentedControl)),
			                                                     	new KeyValuePair<string, Type>("IosTable", typeof(IosTable)),
			                                                      new KeyValuePair<string, Type>("IosScrollView", typeof(IosScrollView)),
			                                                      new KeyValuePair<string, Type>("MobileWebDocument", typeof(MobileWebDocument))
			                                                     },
			      new CustomConfigurationParam[]
			                                                             {
			                                                              	new JrePathParam(),
			                                                              	new StoredDevicesConfigParam(),
			                                                              	new AndroidInstrumentationConfigParam(),
			                                                              	new IosInstrumentationConfigParam(),
			                                                              	new ConnectTimeoutParam(),
			                                                              	new RpcCallTimeoutParam(),
			                                                              	new DiscoveryTimeoutParam(),
			                                                              	new AutoReconnectAttemptsParam(),
			                                                              	new PromptOnIpAddressChangeParam(),
			                                                              	new DeployTimeoutParam(),																		
			                                                              	new InstrumentTimeoutParam(),
			                                                              	new UsbDiscoveryTimeoutParam(),
			                                                              	new GeneralToolTimeoutParam(),
			                                                              	new Capabilities.ConfigParams.MaxCollectionViewCellCountParam(),
			                                                              	new UseAndroidOSParam(),
			                                                              	new Capabilities.ConfigParams.ForceAndroidOSParam(),
			                                                                new FetchAndroidOSScreenshotsParam(),
			                                                             })
		{
			AppDomain.CurrentDomain.ProcessExit += OnCurrentDomainProcessExit;
		}

		#endregion Construction

		#region Methods

		/// <summary>
		/// Called by an Ranorex instance upon plugin initialization.
		/// </summary>
		public override void Initialize()
		{
			logger.LogInfo("Initializing mobile plugin.");

			RemoteServiceLocator.Register(DeviceService);
			
			base.Initialize();

			if (!FeatureFlags.WebDriver)
			{
				UpdateDeviceInfoTask.Start();
			}

			ElementEngine.Instance.Capabilities["text"].Attributes["caption"].WeightResolving += HandleWeightResolving;
			ElementEngine.Instance.Capabilities["webdocument"].Attributes["domain"].WeightResolving += HandleWeightResolvingWeb;
			foreach (var capability in ElementEngine.Instance.Capabilities)
			{
				if (capability.Value.Attributes.ContainsKey("title"))
				{
					capability.Value.Attributes["title"].WeightResolving += HandleWeightResolvingWebTitle;
				}
			}

			// Connect to mobile devices.
			DeviceService.Refresh();
		}

		/// <summary>
		/// will be called upon process termination to dispose the plugin.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void OnCurrentDomainProcessExit(object sender, EventArgs e)
		{
			DisposePlugin();
		}

		private static void HandleWeightResolving(object sender, WeightResolvingEventArgs e)
		{
			var sourceElement = e.Element;
			if (sourceElement != null && sourceElement.FlavorName == PluginName.ToLowerInvariant())
			{
				// make sure the mobile "dom" is preferred over whatever is found with the uia capability
				e.Weight = 160;
			}
		}

		private static void HandleWeightResolvingWeb(object sender, WeightResolvingEventArgs e)
		{
			if (e.Element.HasCapability("MobileWebDocument".ToLowerInvariant()))
			{
				e.Weight = 190;
			}
		}

		private static void HandleWeightResolvingWebTitle(object sender, WeightResolvingEventArgs e)
		{
			var ele = e.Element;
			if (ele.HasCapability("mobileuielement")
			  && ele.HasCapability("webelement")
			  && (ele.GetAttributeValue("title") as string) == string.Empty)
			{
				e.Weight = 0;
			}
		}

		private static void DisposePlugin()
		{
			CleanupManager.Cleanup();
		}

		#endregion //Methods
	}

	/// <summary>
	///   Configuration of <see cref="MobilePlugin" />.
	/// </summary>
	public static class MobilePluginConfig
	{

		#region Fields

		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		#endregion

		#region Properties

		/// <summary>
		///   Gets or sets a value whether it's necessary to check for a changed remote report address when reporting datamodel information
		/// </summary>
		public static bool AutoCheckNewAddress
		{
			get { return Configuration.Current.Get<bool>("ranorex.mobile.AutoCheckChangedAddress"); }
			set { SaveConfigParameterSafe("ranorex.mobile.AutoCheckChangedAddress", value); }
		}

		/// <summary>
		///   Gets or sets the number of automatic reconnect attempts.
		/// </summary>
		public static int AutoReconnectAttempts
		{
			get { return Configuration.Current.Get<int>("plugin.mobile.AutoReconnectAttempts"); }
			set { SaveConfigParameterSafe("plugin.mobile.AutoReconnectAttempts", value); }
		}

		/// <summary>
		///   Gets or sets the service timeout.
		/// </summary>
		public static Duration ConnectTimeout
		{
			get { return GetConfigParameterSafe("plugin.mobile.android.ConnectTimout", ConnectTimeoutParam.ParamDefaultValue); }
			set { SaveConfigParameterSafe("plugin.mobile.android.ConnectTimout", value); }
		}

		/// <summary>
		///   Gets or sets List of stored devices.
		/// </summary>
		public static XmlNode StoredDevices
		{
			get { return Configuration.Current.Get<XmlNode>("plugin.mobile.android.Devices"); }
			set { SaveConfigParameterSafe("plugin.mobile.android.Devices", value); }
		}

		public static Duration DiscoveryTimeout
		{
			get { return GetConfigParameterSafe("plugin.mobile.DiscoveryTimeout", DiscoveryTimeoutParam.ParamDefaultValue); }
			set { SaveConfigParameterSafe("plugin.mobile.DiscoveryTimeout", value); }
		}

		public static Duration GeneralToolTimeout
		{
			get { return GetConfigParameterSafe("plugin.mobile.generaltooltimeout", GeneralToolTimeoutParam.ParamDefaultValue); }
			set { SaveConfigParameterSafe("plugin.mobile.generaltooltimeout", value); }
		}

		public static Duration InstrumentTimeout
		{
			get { return GetConfigParameterSafe("plugin.mobile.instrumenttimeout", InstrumentTimeoutParam.ParamDefaultValue); }
			set { SaveConfigParameterSafe("plugin.mobile.instrumenttimeout", value); }
		}

		public static Duration DeployTimeout
		{
			get { return GetConfigParameterSafe("plugin.mobile.deploytimeout", DeployTimeoutParam.ParamDefaultValue); }
			set { SaveConfigParameterSafe("plugin.mobile.deploytimeout", value); }
		}

		/// <summary>
		///   Gets or sets the service timeout.
		/// </summary>
		public static Duration RpcCallTimeout
		{
			get { return GetConfigParameterSafe("plugin.mobile.android.rpccalltimeout", RpcCallTimeoutParam.ParamDefaultValue); }
			set { SaveConfigParameterSafe("plugin.mobile.android.rpccalltimeout", value); }
		}

		/// <summary>
		///   Gets or sets the Port number to use by the ranorex report daemon for device discovery
		/// </summary>
		public static int DiscoveryPort
		{
			get { return EndpointInformation.DefaultDiscoveryPort; }
		}

		/// <summary>
		///		Get or set the Timeout to try to get usb devices
		/// </summary>
		public static Duration UsbDiscoveryTimeout
		{
			get => GetConfigParameterSafe("plugin.mobile.usbdiscoverytimeout", UsbDiscoveryTimeoutParam.ParamDefaultValue);
			set => SaveConfigParameterSafe("plugin.mobile.usbdiscoverytimeout", value);
		}

		/// <summary>
		/// Specifies after how many table cell need we stop enumerating. Using index the element is not considered unexisting
		/// </summary>
		public static int MaxTableCellCount
		{
			get { return GetConfigParameterSafe(Capabilities.ConfigParams.MaxCollectionViewCellCountParam.ParamName, 50); }
			set { Configuration.Current[Capabilities.ConfigParams.MaxCollectionViewCellCountParam.ParamName] = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets a configuration parameter. If the value cannot be accessed the specified
		/// default value is returned.
		/// </summary>
		/// <typeparam name="T">Parameter type.</typeparam>
		/// <param name="paramName">The parameter name to get.</param>
		/// <param name="defaultValue">The default value returned if it cannot be accessed.</param>
		/// <returns>The parameter value.</returns>
		private static T GetConfigParameterSafe<T>(string paramName, T defaultValue)
		{
			try
			{
				return Configuration.Current.Get<T>(paramName);
			}
			catch (Exception e)
			{
				logger.Warn(e, string.Format(MobileResources.ExcLoadConfigParamFailed2A, paramName, defaultValue));
				return defaultValue;
			}
		}

		/// <summary>
		/// Sets a configuration parameter safely. If writing the parameter failes an entry 
		/// is written into the log.
		/// </summary>
		/// <typeparam name="T">Parameter type.</typeparam>
		/// <param name="paramName">The parameter name to set.</param>
		/// <param name="value">The value to save.</param>
		private static void SaveConfigParameterSafe<T>(string paramName, T value)
		{
			try
			{
				Configuration.Current[paramName] = value;
				Configuration.Current.TrySaveToUserSettings();
			}
			catch (Exception e)
			{
				logger.Warn(e, string.Format(MobileResources.ExcSaveConfigParamFailed1A, paramName));
			}
		}

		#endregion

		#region Sub Classes

		/// <summary>
		///   Configuration of Android Support
		/// </summary>
		public static class Android
		{
			#region Properties

			/// <summary>
			///   Gets or sets configuration of java runtime (if not on the path).
			/// </summary>
			public static string JrePath
			{
				get { return Configuration.Current.Get<string>("plugin.mobile.android.JavaRuntimePath"); }
				set { SaveConfigParameterSafe("plugin.mobile.android.JavaRuntimePath", value); }
			}

			/// <summary>
			/// Gets or sets a value whether to fetch android os screenshots
			/// </summary>
			public static bool FetchAndroidOSScreenshots
			{
				get { return Configuration.Current.Get<bool>("plugin.mobile.android.FetchAndroidOSScreenshots"); }
				set { SaveConfigParameterSafe("plugin.mobile.android.FetchAndroidOSScreenshots", value); }
			}

			/// <summary>
			///		Gets or sites a value whether Ranorex should use the Android System for highlighting etc.
			/// </summary>
			public static bool UseAndroidOS
			{
				get { return Configuration.Current.Get<bool>("plugin.mobile.android.UseAndroidOS"); }
				set { SaveConfigParameterSafe("plugin.mobile.android.UseAndroidOS", value); }
			}

			/// <summary>
			///		Gets or sets a value whether the use of the Android System is forced.
			/// </summary>
			public static bool ForceAndroidOS
			{
				get { return Configuration.Current.Get<bool>("plugin.mobile.android.ForceAndroidOS"); }
				set { SaveConfigParameterSafe("plugin.mobile.android.ForceAndroidOS", value); }
			}

			/// <summary>
			///   Gets or sets Android instrumentation Settings.
			/// </summary>
			public static XmlNode AndroidInstrumentationSettings
			{
				get { return Configuration.Current.Get<XmlNode>("plugin.mobile.android.instrumentation"); }
				set { SaveConfigParameterSafe("plugin.mobile.android.instrumentation", value); }
			}

			#endregion
		}

		/// <summary>
		///   Configuration of iOS Support
		/// </summary>
		public static class Ios
		{
			#region Properties

			/// <summary>
			///   Gets or sets ios instrumentation Settings.
			/// </summary>
			public static XmlNode InstrumentationSettings
			{
				get { return Configuration.Current.Get<XmlNode>("plugin.mobile.ios.instrumentation"); }
				set { SaveConfigParameterSafe("plugin.mobile.ios.instrumentation", value); }
			}

			#endregion
		}
		#endregion
	}

    internal sealed class TechnologyLimitationStore : ITechnologyLimitationSink, ITechnologyLimitationSource
    {
        private readonly Dictionary<string, TechnologyLimitation> limitations = new Dictionary<string, TechnologyLimitation>();

        public IEnumerable<TechnologyLimitation> Limitations
        {
            get
            {
                return limitations.Values;
            }
        }

        public void Clear()
        {
            limitations.Clear();
        }

        public void Add(TechnologyLimitation limitation)
        {
            if(limitation == null)
            {
                throw new ArgumentNullException(nameof(limitation));
            }

            limitations[limitation.Name] = limitation;
        }
    }
}
