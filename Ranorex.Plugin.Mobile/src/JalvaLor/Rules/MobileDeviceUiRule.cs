/*
 * Grows the element tree by adding the children of mobile elements. Execute picks a handler by the
 * runtime type of the source flavor element. App elements get the children their device reports
 * for them, web elements get their children only when a DOM tree is present, and other mobile
 * elements get their own children. Any exception is logged as a warning and not rethrown, so a
 * failed expansion does not escape Execute.
 */
using System;
using System.Xml.Serialization;
using NLog;
using Ranorex.Core;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;

namespace Ranorex.Plugin.Mobile.JalvaLor.Rules
{
    /// <summary>
    /// Lineage rule for mobile device UI elements.
    /// </summary>
    public class MobileDeviceUiRule : LineageGlueRule
    {
        /// <summary>
        /// The name of this rule when serializing.
        /// </summary>
        public const string MobileDeviceUiRuleName = "mobiledeviceuirule";

        /// <summary>
        /// Used only for the warning written when execution fails.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileDeviceUiRule"/> class.
        /// </summary>
        public MobileDeviceUiRule()
            : base(MobileDeviceUiRuleName, MobileResources.DescMobileDeviceUiRule, "Mobile".ToLowerInvariant(), "Mobile".ToLowerInvariant(), Action.Create)
        {
        }

        public override void Execute(GlueRuleExecutionState state)
        {
            try
            {
                // Checked in this order, so an element matching several of these types is handled
                // by the first matching branch; an element matching none adds nothing.
                var deviceElement = state.SourceFlavorElement as MobileAppFlavorElement;
                var uiElement = state.SourceFlavorElement as MobileFlavorElement;
                var webElement = state.SourceFlavorElement as MobileWebFlavorElement;
                if (deviceElement != null)
                {
                    ExecuteDeviceAppElementRule(deviceElement, state);
                }
                else if (webElement != null)
                {
                    ExecuteWebElementRule(webElement, state);
                }
                else if (uiElement != null)
                {
                    ExecuteUiElementRule(uiElement, state);
                }
            }
            catch (Exception ex)
            {
                logger.Warn($"MobileDeviceUiRule not executed: {ex}");
            }
        }

        private static void ExecuteWebElementRule(MobileWebFlavorElement webElement, GlueRuleExecutionState state)
        {
            // A web element without a DOM tree contributes no children.
            if (webElement != null && webElement.DomTree != null)
            {
                // The typed foreach casts each child, and a child of another type throws; the
                // outer catch then logs it.
                foreach (MobileFlavorElement child in webElement.Children)
                {
                    state.AddElement(child);
                }
            }
        }

        private static void ExecuteDeviceAppElementRule(MobileAppFlavorElement uiElement, GlueRuleExecutionState state)
        {
            var element = uiElement;
            // The children come from the element's device, which is asked for the children of this
            // element.
            foreach (var child in element.Device.GetChildren(element))
            {
                state.AddElement(child);
            }
        }

        private static void ExecuteUiElementRule(MobileFlavorElement uiElement, GlueRuleExecutionState state)
        {
            foreach (MobileFlavorElement child in uiElement.GetChildren())
            {
                state.AddElement(child);
            }
        }
    }
}
