/*
 * Glue rule from win32 top-level host elements to the mobile flavor that adds one device flavor
 * element for each device the plugin's device service reports. Each added element gets a
 * limitation built from its first compatibility error, plus the device's own limitations. An iOS
 * device on USB is not added when iTunes is not installed; the host element gets a limitation
 * instead. Helper methods search a device's element tree for a node with an RxDom attribute to
 * expose as a web element. Exceptions are logged as warnings.
 */
using System;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Core.Utils;
using Ranorex.Core.Utils.Domain;
using Ranorex.Core.Utils.Help;
using Ranorex.Plugin.Mobile.Device;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;
using Ranorex.Plugin.Mobile.Tools.Ios;
using Ranorex.Plugin.Mobile.Utils;

namespace Ranorex.Plugin.Mobile.JalvaLor.Rules
{
	using MobileDevice = Ranorex.Plugin.Mobile.Device.MobileDevice;
	/// <summary>
	/// Glue rule applied on win32 top level windows
	/// </summary>
	internal sealed class MobileDeviceRule : LineageGlueRule
	{
		#region Const

		public new const string MobileDeviceRuleName = @"MobileDeviceRule";

		#endregion

		#region Fields

		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
		#endregion

		#region Constructor

		public MobileDeviceRule()
			: base(MobileDeviceRuleName, MobileResources.DescMobileDeviceRule, @"win32", @"mobile", LineageGlueRule.Action.Create, new[] { @"win32_top_level" }, new[] { @"win32_child_windows" })
		{
		}

		#endregion

		#region Methods

		/// <inheritdoc />
		public override void Execute(GlueRuleExecutionState state)
		{
			try
			{
				var sourceElement = (Element) state.SourceElement;
				var element = state.SourceElement;

			    // Only an element with the Host role counts as the root; every other win32 element
			    // is left unchanged.
			    if (element != null && IsRootElement(element))
				{
					foreach (var device in MobilePlugin.DeviceService.Devices)
					{
						if (device.RemoteInfo.Platform.MobilePlatform == RemotePlatform.Ios
							&& device.RemoteInfo.ConnectionType == RemoteConnectionType.Usb
							&& !IosToolRunner.IsITunesInstalled())
						{
							state.SourceElement.Limitations.Add(
								TechnologyLimitation.Build(@"MobileIos", @"Mobile",
									CoreResourcesLimitationWarnings.MobileIOSLimitation)
						                           .Help(HelpKeywords.MobileConnection).Create());
							// This skips only the current device; the loop goes on, so one iOS
							// device without iTunes does not keep the other devices from being
							// added.
							continue;
						}

						// AddElement hands back the new device element in sourceElement, so the
						// limitations below attach to it and not to the win32 host.
						state.AddElement(new MobileDeviceFlavorElement(device), out sourceElement);

						var compatibilityErrors = device.CheckCompatibility();

						if (compatibilityErrors.Count > 0 && sourceElement != null)
						{
							sourceElement.Limitations.Add(TechnologyLimitation.Build($@"RanorexDeviceVersionMismatch{compatibilityErrors[0].ErrorType}", @"Mobile", compatibilityErrors[0].Message)
								.Help(HelpKeyword.FromAbsoluteUrl(compatibilityErrors[0].HelpLink))
								.Create());
						}

						foreach(var limitation in device.Limitations)
						{
							sourceElement.Limitations.Add(limitation);
						}
					}
				}
			}
			catch (Exception ex)
			{
				logger.Warn(() => $@"MobileDevice rule not executed: {ex}");
			}
		}

		private static MobileWebFlavorElement FindWebDomFlavorElement(Ranorex.Plugin.Mobile.Device.MobileDevice device)
		{
			foreach (var element in device.GetChildren())
			{
				return FindWebDomFlavorElement(device, element);
			}

			return null;
		}

		private static MobileWebFlavorElement FindWebDomFlavorElement(Ranorex.Plugin.Mobile.Device.MobileDevice device, MobileFlavorElement currentElement)
		{
			// An element matches when it is non-null, has an RxDom attribute, and is not already a
			// MobileWebFlavorElement. It is then wrapped in a new web element under the same
			// parent; otherwise the search goes depth-first through its children.
			if (currentElement != null && currentElement.GetAttributeValue((Element) null, @"RxDom") != null && currentElement.GetType() != typeof(MobileWebFlavorElement))
			{
				return new MobileWebFlavorElement(currentElement, currentElement.Parent);
			}
			foreach (var child in device.GetChildren(currentElement))
			{
				var webFlavorElement = FindWebDomFlavorElement(device, child);
				if (webFlavorElement != null)
				{
					return webFlavorElement;
				}
			}
			return null;
		}

		private static bool IsRootElement(IElement ele)
		{
			return ele.Role == Ranorex.Core.Role.Host;
		}

		private void TryPropagateDomNodeToHost(Ranorex.Plugin.Mobile.Device.MobileDevice device, GlueRuleExecutionState state)
		{
			// Acts only when the running app is the RxBrowser app. The web element that is found
			// is marked as a host-child duplicate before it is added to the state.
			if (device.RunningApp != null && device.RunningApp.PlatformName == AppNames.RxBrowser)
			{
				var webFlavorElement = FindWebDomFlavorElement(device);
				if (webFlavorElement != null)
				{
					webFlavorElement.ConfigureAsHostChildDuplicate();
					state.AddElement(webFlavorElement);
				}
			}
		}
		#endregion //METHODS
	}
}
