/*
 * Adds Windows Forms elements for controls hosted inside a WPF WindowsFormsHost that is found
 * through UI Automation. The rule acts only on UIA source elements whose class name is
 * WindowsFormsHost. It scans the bucket for elements with a nonzero native window handle and
 * builds a WinForms element from each handle. Successful elements are inserted at the front of the
 * bucket in scan order. When a handle yields no WinForms element, the creation limitations are
 * added to that bucket element instead.
 */
using System;
using System.Collections.Generic;

using Ranorex.Core;

namespace Ranorex.Plugin
{
    public class WinFormsWpfHostRule : LineageGlueRule
    {
        public WinFormsWpfHostRule() :
            base("winforms_wpfhost", "Creates elements for .NET Windows Forms controls that are hosted by a WPF application.",
                UiaFlavor.Instance.Name, WinFormsFlavor.name,
                Action.Create,
                new string[0], new string[] { "uia_child" })
        {
        }

        public override void Execute(GlueRuleExecutionState state)
        {
            var sourceElement = state.SourceFlavorElement as UiaFlavorElement;
            if (sourceElement == null || sourceElement.ClassName != "WindowsFormsHost")
                return;

            // New elements are collected first and inserted afterwards, so no insertion happens
            // while the loop over state.Bucket is running.
            List<KeyValuePair<WinFormsBaseFlavorElement, System.Collections.Generic.IList<TechnologyLimitation>>> newElements = new List<KeyValuePair<WinFormsBaseFlavorElement, System.Collections.Generic.IList<TechnologyLimitation>>>();
            foreach (var element in state.Bucket)
            {
                var uia = element.As<UIAutomation>();
                if (uia != null)
                {
                    var h = uia.NativeWindowHandle;
                    // A zero handle gives no native window to build from, so such elements are
                    // skipped.
                    if (h != 0)
                    {
                        System.Collections.Generic.IList<TechnologyLimitation> elementLimitations;
                        var wfe = WinFormsFlavorElement.FromWin32Element(
                            new Win32FlavorElement(new IntPtr(h)),out elementLimitations);
                        if (wfe != null)
                        {
                            newElements.Add(new KeyValuePair<WinFormsBaseFlavorElement, System.Collections.Generic.IList<TechnologyLimitation>>(wfe, elementLimitations));
                        } else
                        {
                            foreach (var c2 in elementLimitations)
                            {
                                element.Limitations.Add(c2);
                            }
                        }
                    }
                }
            }
            // Positions count up from 0, so three new elements land at 0, 1 and 2, ahead of the
            // existing entries and in the order they were scanned.
            var pos = 0;

            foreach (var c in newElements)
            {
                Element e;
                state.InsertElement(pos++, c.Key, out e);
                foreach (var c2 in c.Value)
                {
                    e.Limitations.Add(c2);
                }
            }
        }
    }
}
