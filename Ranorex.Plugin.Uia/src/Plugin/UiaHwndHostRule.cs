/*
 * Creates win32 flavor elements for the native windows inside WPF HwndHost elements that were
 * found through UI Automation. The rule acts only when the source element's class name is
 * "HwndHost". It then scans the execution state's bucket for UIAutomation elements that have a
 * nonzero integer window handle and inserts one UiaHwndHostFlavorElement per handle into the
 * state. Each new element counts as able to replace a UIA element that carries the same window
 * handle.
 */
using System;
using System.Collections.Generic;
using Ranorex;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    internal static class StringExtensions
    {
        /// <summary>
        /// Gets the string if it is not empty or null otherwise.
        /// </summary>
        /// <remarks>UIAutomation elements fallback to empty strings instead of null</remarks>
        /// <param name="value">The value.</param>
        public static string EmptyToNull(this string value)
        {
            // Only the exact empty string becomes null; null stays null and whitespace-only
            // strings are returned unchanged.
            return value == string.Empty ? null : value;
        }
    }

    public class UiaHwndHostFlavorElement : Win32FlavorElement
    {
        /// <summary>
        /// Fixes the flavor name to "win32", the same target flavor the rule declares.
        /// </summary>
        public UiaHwndHostFlavorElement(IntPtr handle) : this(handle, "win32")
        {
        }

        protected UiaHwndHostFlavorElement(IntPtr handle, string flavorName) : base(handle, flavorName)
        {
        }

        public override bool CanReplace(FlavorElement flavorElem)
        {
            if (flavorElem is UiaFlavorElement uiaFlavorElement)
            {
                // A UIA element whose handle is missing or not an int is never replaceable; it
                // does not fall through to the base check.
                if (uiaFlavorElement.NativeWindowHandle is int handle)
                {
                    return new IntPtr(handle) == this.Handle;
                }
                return false;
            }
            return base.CanReplace(flavorElem);
        }
    }

    /// <summary>
    /// A rule to generate win32 elements from uia HwndHost elements.
    /// </summary>
    public class UiaHwndHostRule : UiaBaseRule
    {
        public UiaHwndHostRule() :
            base(
                "uia_hwndhost",
                "Creates elements for native windows that are hosted by a WPF application.",
                UiaFlavor.Instance.Name,
                "win32",
                LineageGlueRule.Action.Create,
                new string[] { },
                new string[] { "uia_child" })
        {
        }

        protected override void ExecuteUia(GlueRuleExecutionState state)
        {
            if (state.SourceFlavorElement is UiaFlavorElement e &&
                e.ClassName == "HwndHost")
            {
                var wpfHwndHosts = new List<UiaHwndHostFlavorElement>();
                foreach (var element in state.Bucket)
                {
                    var uiaElement = element.As<UIAutomation>();
                    if (uiaElement != null)
                    {
                        // A zero handle or a non-int value creates no element.
                        if (uiaElement.NativeWindowHandle is int handle && handle != 0)
                        {
                            var hwndElement = new UiaHwndHostFlavorElement(new IntPtr(handle));
                            wpfHwndHosts.Add(hwndElement);
                        }
                    }
                }

                // Indexes count up from 0, so handles A then B land at 0 and 1 and keep their
                // bucket order.
                var insertIndex = 0;
                foreach (var hwndHost in wpfHwndHosts)
                {
                    state.InsertElement(insertIndex++, hwndHost);
                }
            }
        }
    }
}
