/*
 * Identifies WPF browser hosts for the CEF window mapping. IsMatchingElement accepts only "wpf"
 * flavor elements whose fulltype attribute contains an allow-list entry. Url reads the element's
 * address or source attribute, and Id is computed from the flavor element's token values. The
 * window handle is injected unchanged, and nothing runs before or after execution.
 */
using System;
using System.Linq;
using Ranorex.Core;
using Ranorex.Plugin.CefHost;

namespace Ranorex.Plugin {
    /// <summary>
    /// Matches WPF browser elements whose full type name holds an entry of the configured allow
    /// list.
    /// </summary>
    internal sealed class WpfWindowStrategy : IWindowStrategy {
        ReplaceSourceFlavor IWindowStrategy.Flavor => ReplaceSourceFlavor.Wpf;

        /// <summary>
        /// "address" takes precedence over "source" when both are present.
        /// </summary>
        public string Url(GlueRuleExecutionState state) {
            if (state.SourceElement.DynamicCapability.Attributes.ContainsKey("address")) {
                return state.SourceElement.GetAttributeValueText("address");
            }

            if (state.SourceElement.DynamicCapability.Attributes.ContainsKey("source")) {
                return state.SourceElement.GetAttributeValueText("source");
            }

            // Null when the element has neither attribute.
            return null;
        }

        bool IWindowStrategy.IsMatchingElement(GlueRuleExecutionState state) {
            // Elements of any other flavor are rejected before any attribute is read.
            if (state.SourceFlavorElement.FlavorName != "wpf") {
                return false;
            }

            var fulltype = state.SourceElement.GetAttributeValue("fulltype") as string;
            // A missing fulltype attribute, or one that is not a string, rejects the element.
            if (fulltype == null) {
                return false;
            }

            // This is a substring match that ignores case, so an entry matches any full type name
            // containing it anywhere. An empty allow list matches nothing.
            return CefConfiguration.WpfFullTypeWhiteList.Any(x => fulltype.IndexOf(x, StringComparison.OrdinalIgnoreCase) != -1);
        }

        Guid IWindowStrategy.Id(GlueRuleExecutionState state) {
            return ObjectIdHelper.ComputeGuidForObjectContent(state.SourceFlavorElement.Token.Values);
        }

        void IWindowStrategy.PreExecution(GlueRuleExecutionState state, ICefDom proxy) {
        }

        void IWindowStrategy.PostExecution(GlueRuleExecutionState state) {
        }

        /// <summary>
        /// The element's own handle is used as is, and processId and sourceFlavorElement are not
        /// read.
        /// </summary>
        public IntPtr GetHwndToInject(IntPtr hwnd, int processId, FlavorElement sourceFlavorElement) {
            return hwnd;
        }
    }
}
