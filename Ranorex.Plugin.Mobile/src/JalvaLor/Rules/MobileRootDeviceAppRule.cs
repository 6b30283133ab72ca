/*
 * Links mobile device and app elements in the element tree and attaches technology limitations to
 * them. The rule acts only when the current root is remote and the WebDriver feature flag is set.
 * A device element gets its app element added below it, along with the device's compatibility
 * errors. An app element contributes its device's limitations, and gets a device element added
 * below it when its device reports no app element. Limitations go to the element added last, or to
 * the source element when nothing was added. Exceptions are logged as warnings and not rethrown.
 */
using System;
using System.Collections.Generic;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Remoting;
using Ranorex.Core.Utils.Help;

using Ranorex.Plugin.Mobile.JalvaLor.Elements;
using Ranorex.Libs;

namespace Ranorex.Plugin.Mobile.JalvaLor.Rules
{
    /// <summary>
    /// Lineage rule for mobile device with MobileApp.
    /// This rule adds the app element below a device element, or a device element below an app element
    /// whose device has no app element. </summary>
    internal sealed class MobileRootDeviceAppRule : LineageGlueRule
    {
        /// <summary>
        /// Records failures of Execute as warnings.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileRootDeviceAppRule"/> class.
        /// </summary>
        public MobileRootDeviceAppRule()
            : base(nameof(MobileRootDeviceAppRule), MobileResources.DescMobileDeviceUiRule, "Mobile".ToLowerInvariant(), "Mobile".ToLowerInvariant(), Action.Create)
        {
        }

        public override void Execute(GlueRuleExecutionState state)
        {
            try
            {
                if (RemotePluginService.Instance.IsCurrentRootARemote && FeatureFlags.WebDriver)
                {
                    var mobileDevice = state.SourceFlavorElement as MobileDeviceFlavorElement;
                    // Starts as the source element and is replaced by whatever AddElement returns,
                    // so limitations land on a newly added child when there is one.
                    var element = (Element)state.SourceElement;
                    // These empty defaults mean an element of neither type receives no
                    // limitations.
                    IList<CompatibilityCheckError> mismatches = new List<CompatibilityCheckError>();
                    IEnumerable<TechnologyLimitation> limitations = new List<TechnologyLimitation>();

                    if (mobileDevice != null)
                    {
                        var device = mobileDevice.MobileDevice;
                        // Compatibility errors are collected only for device elements.
                        mismatches = device.CheckCompatibility();
                        var deviceAppElement = device.GetAppFlavorElement();
                        if (deviceAppElement != null)
                        {
                            state.AddElement(deviceAppElement, out element);
                        }
                    }

                    if (state.SourceFlavorElement is MobileAppFlavorElement appElement)
                    {
                        limitations = appElement.Device.Limitations;
                        if ((appElement.Device.GetAppFlavorElement()) == null)
                        {
                            var child = new MobileDeviceFlavorElement(appElement.Device);
                            state.AddElement(child, out element);
                        }
                    }

                    // Only the first mismatch becomes a limitation. Its error type is appended to
                    // a fixed prefix to form the name, and its message and help link are carried
                    // over.
                    if (mismatches.Count > 0 && element != null)
                    {
                        element.Limitations.Add(
                            TechnologyLimitation
                                .Build($"RanorexDeviceVersionMismatch{mismatches[0].ErrorType}",
                                    "Mobile", mismatches[0].Message)
                                .Help(HelpKeyword.FromAbsoluteUrl(mismatches[0].HelpLink))
                                .Create());
                    }

                    // The app device's limitations are added one at a time to the target element.
                    foreach (var limitation in limitations)
                    {
                        element.Limitations.Add(limitation);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Warn($"MobileDeviceAppRule not executed: {ex}");
            }
        }
    }
}
