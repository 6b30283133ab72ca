/*
 * For a WPF root element, decides which requests the strategy answers itself, which go to the
 * containing native window and which fall through to the element's role. GetAttributeHandler and
 * GetInvokeHandler choose a handler by upper-cased name. TryGetAttributeValue then answers the two
 * synthetic Win32 window-level attributes through the remote object, and answers the native-lookup
 * flag as true. Bounds and title bar children also come from the containing window. A single
 * shared instance serves every root element, since the type keeps no per-element state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// The strategy of WPF root elements: the window's native attributes and actions go to the containing window.
    /// </summary>
    internal sealed class WpfRootElementStrategy : IWpfElementStrategy
    {
        /// <summary>
        /// Stored upper-cased so they match incoming names after ToUpperInvariant, which makes the
        /// lookup case-insensitive.
        /// </summary>
        private static readonly string[] syntheticAttributes =
        {
            WpfCapabilities.Win32OwnerWindowLevelAttributeName.ToUpperInvariant(),
            WpfCapabilities.Win32ParentWindowLevelAttributeName.ToUpperInvariant(),
        };

        /// <summary>
        /// Private so that Instance stays the only object of this type.
        /// </summary>
        private WpfRootElementStrategy()
        {
        }

        public static IWpfElementStrategy Instance { get; } = new WpfRootElementStrategy();

        IEnumerable<string> IWpfElementStrategy.CapabilityNames =>
            new[] { "nativewindow", WpfCapabilities.wpfWin32Capability.Name };

        int IWpfElementStrategy.MinimumPathAttributeCount => 0;

        bool? IWpfElementStrategy.CacheElementForRelativePathRoot(WpfFlavorElement element)
        {
            return null;
        }

        bool IWpfElementStrategy.CanReplace(WpfFlavorElement self, FlavorElement other)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));
            // An identical element can always replace itself.
            if (self.IsEqual(other))
                return true;
            var otherWin32 = other.AsEquivalentWin32FlavorElement();
            // Otherwise a native window can be replaced only if it is a WPF candidate and its
            // handle equals that of this root's containing window, so the root stands in for
            // exactly the window it wraps.
            return otherWin32 != null && WpfFlavor.IsWpfCandidate(otherWin32) && otherWin32.Handle == self.ContainingElement.Handle;
        }

        WpfRequestHandler IWpfElementStrategy.GetAttributeHandler(string attributeName)
        {
            // Comparing upper-cased names lets "appIcon" and "APPICON" pick the same handler.
            var name = attributeName.ToUpperInvariant();
            if (syntheticAttributes.Contains(name) || name == WpfCapabilities.IsWpfNativeLookupName)
                return WpfRequestHandler.Strategy;
            // The capability lookup is passed the caller's original spelling, not the upper-cased
            // name.
            if (name == "APPICON" || ElementEngine.Instance.Capabilities["nativewindow"].Attributes.ContainsKey(attributeName))
                return WpfRequestHandler.ContainingElement;
            return WpfRequestHandler.Role;
        }

        WpfRequestHandler IWpfElementStrategy.GetInvokeHandler(string actionName)
        {
            // Only Close goes to the window; every other action goes to the role.
            return actionName.ToUpperInvariant() == "CLOSE" ? WpfRequestHandler.ContainingElement : WpfRequestHandler.Role;
        }

        bool IWpfElementStrategy.TryGetAttributeValue(WpfFlavorElement self, string name, out object result)
        {
            var upperCaseName = name.ToUpperInvariant();
            if (syntheticAttributes.Contains(upperCaseName))
            {
                // The remote call gets the original spelling; if it does not return Ok, control
                // drops to the false return below.
                var value = self.WpfRemoteObject.Remote.GetSyntheticPropertyValue(name);
                if (value.IsOk)
                {
                    result = value.Unwrap();
                    return true;
                }
            }
            else if (upperCaseName == WpfCapabilities.IsWpfNativeLookupName)
            {
                // Answered true for every root element without a remote call.
                result = true;
                return true;
            }

            result = null;
            return false;
        }

        /// <summary>
        /// The root reports the containing window's bounds.
        /// </summary>
        Rectangle IWpfElementStrategy.GetElementRectangle(WpfFlavorElement self) => self.ContainingElement.ElementRectangle;

        LinkedList<FlavorElement> IWpfElementStrategy.GetLineageToPoint(WpfFlavorElement root, Point screenLocation, out FindRefineMode refineMode)
        {
            // Gives no lineage and tells the caller to search the hierarchy instead.
            refineMode = FindRefineMode.SearchHierarchy;
            return null;
        }

        void IWpfElementStrategy.OnChildrenElementsCreated(WpfFlavorElement self, GlueRuleExecutionState state)
        {
            // Adds the containing window's title bar elements among this root's children.
            MsaaWindowRule.AddTitleBarElements(state, self.ContainingElement);
        }
    }
}
