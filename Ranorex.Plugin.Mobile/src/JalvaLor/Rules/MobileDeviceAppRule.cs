/*
 * Glue rule within the mobile flavor that links a device element and its app element in either
 * direction, and carries device compatibility errors and device limitations onto the resulting
 * element. Starting from a device, it adds the app flavor element that the device reports.
 * Starting from an app whose device reports no app flavor element, it adds a new device element.
 * Any exception is logged as a warning and not rethrown, so a failing device never stops the glue
 * pass.
 */
using System;
using System.Collections.Generic;

using NLog;

using Ranorex.Core;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Remoting;
using Ranorex.Core.Utils;
using Ranorex.Core.Utils.Help;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;
using Ranorex.Plugin.Mobile.Utils;

namespace Ranorex.Plugin.Mobile.JalvaLor.Rules
{
	/// <summary>
	/// Glue rule to connect device and application
	/// </summary>
	internal sealed class MobileDeviceAppRule : LineageGlueRule
	{
		#region Const

		public new const string MobileDeviceAppRuleName = @"MobileDeviceAppRule";

		#endregion

		#region Fields

		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
		#endregion

		#region Constructor

		public MobileDeviceAppRule() : base(MobileDeviceAppRuleName, MobileResources.DescMobileDeviceUiRule, @"mobile", @"mobile", LineageGlueRule.Action.Create)
		{
		}

		#endregion

		#region Methods

		/// <inheritdoc />
		public override void Execute(GlueRuleExecutionState state)
		{
			try
			{
				// Elements under a remote root are skipped entirely, with no elements added and no
				// limitations set.
				if (RemotePluginService.Instance.IsCurrentRootARemote) return;

				var sourceDeviceFlavorElement = state.SourceFlavorElement as MobileDeviceFlavorElement;
				var sourceElement = (Element) state.SourceElement;

				// These empty defaults make the later checks do nothing when the source is neither
				// a device nor an app element.
				IList<CompatibilityCheckError> compatibilityErrors = new List<CompatibilityCheckError>();
				IEnumerable<TechnologyLimitation> sourceDeviceLimitations = new List<TechnologyLimitation>();

				// Sources can be devices ...
				if(sourceDeviceFlavorElement != null)
				{
					var device = sourceDeviceFlavorElement.MobileDevice;

					compatibilityErrors = device.CheckCompatibility();

					var deviceAppElement = device.GetAppFlavorElement();
					if(deviceAppElement != null)
					{
						// AddElement hands back the added element in sourceElement, so the
						// limitations added below land on the app element and not on the device.
						state.AddElement(deviceAppElement, out sourceElement);
					}
				}

				// ... or apps
				var sourceAppFlavorElement = state.SourceFlavorElement as MobileAppFlavorElement;
				if(sourceAppFlavorElement != null)
				{
					sourceDeviceLimitations = sourceAppFlavorElement.Device.Limitations;


					if(sourceAppFlavorElement.Device.GetAppFlavorElement() == null)
					{
						var deviceElement = new MobileDeviceFlavorElement(sourceAppFlavorElement.Device);
						state.AddElement(deviceElement, out sourceElement);
					}
				}

				if (compatibilityErrors.Count > 0 && sourceElement != null)
				{
					// Only the first compatibility error becomes a limitation. Its ErrorType is
					// appended to RanorexDeviceVersionMismatch to form the name, and its HelpLink
					// is used as an absolute help URL.
					sourceElement.Limitations.Add(TechnologyLimitation.Build($@"RanorexDeviceVersionMismatch{compatibilityErrors[0].ErrorType}", @"Mobile", compatibilityErrors[0].Message)
						.Help(HelpKeyword.FromAbsoluteUrl(compatibilityErrors[0].HelpLink))
						.Create());
				}

				foreach(var limitation in sourceDeviceLimitations)
				{
					sourceElement.Limitations.Add(limitation);
				}
			}
			catch (Exception ex)
			{
				logger.Warn(() => $@"MobileDeviceAppRule not executed: {ex}");
			}
		}

		#endregion //METHODS
	}
}
