/*
 * Glue rule that adds the application frame window's children as elements when the source is a
 * frame-hosted app element. Children with the core window or input sink class are skipped, and the
 * title bar child is wrapped so that it reports the TitleBar role. Sources of another type, or
 * frames without a UI Automation element or children, add nothing.
 */
using System.Collections.Generic;
using System.Windows.Automation;
using Ranorex.Core;

namespace Ranorex.Plugin.WinApp
{
    /// <summary>
    /// Glue rule for applications within an <c>ApplicationFrameWindow</c>. Adds elements from
    /// the <c>ApplicationFrameWindow</c>, like the <c>ApplicationFrameTitleBarWindow</c>, as sibling
    /// element of the <c>Core.WinUiWindow</c> that implements the Windows App.
    /// </summary>
    internal sealed class WinAppWithFrameRule : UiaBaseRule
    {
        private const string RuleName = "uia_winappwithframe";
        private const string InputSinkClassName = "ApplicationFrameInputSinkWindow";

        /// <summary>
        /// Children with these class names are skipped; children with a null class name are never
        /// skipped.
        /// </summary>
        private readonly IList<string> filteredClassNames = new[]
        {
            Win32Flavor.WinUiCoreWindowClassname,
            InputSinkClassName,
        };

        public WinAppWithFrameRule()
            : base(RuleName,
                "Adds elements from the Windows Application Frame to a WinApp window.",
                UiaFlavor.Instance.Name, UiaFlavor.Instance.Name,
                Action.Create,
                new[] { "uia_child" },
                null)
        {
        }

        protected override void ExecuteUia(GlueRuleExecutionState state)
        {
            var uiaWindow = state.SourceFlavorElement as WinAppWithFrameFlavorElement;
            // The frame property returns null when the frame or its UI Automation element cannot
            // be found, which ends the rule here.
            var children = (uiaWindow != null) ? uiaWindow.ApplicationFrameWindow?.Children : null;
            if (children == null)
                return;

            foreach (var child in children)
            {
                var childClassName = child.ClassName;
                if (childClassName != null && filteredClassNames.Contains(childClassName))
                    continue;

                // Create returns null for any class other than the title bar, so those children
                // are added unchanged.
                state.AddElement(WinAppWithFrameTitleBarFlavorElement.Create(child, childClassName) ?? child);
            }
        }
    }

    /// <summary>
    /// Uia flavor element for the title bar of an application hosted in the <c>ApplicationFrameWindow</c>.
    /// </summary>
    internal sealed class WinAppWithFrameTitleBarFlavorElement : UiaFlavorElement
    {
        private const string TitleBarClassName = "ApplicationFrameTitleBarWindow";

        /// <summary>
        /// Reuses the child's UI Automation element and top-level ancestor; only the role changes.
        /// </summary>
        private WinAppWithFrameTitleBarFlavorElement(UiaFlavorElement child)
            : base(child.UiElement, child.TopLevelAncestor)
        {
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);

            role = Role.TitleBar;
        }

        internal static WinAppWithFrameTitleBarFlavorElement Create(UiaFlavorElement child, string className)
        {
            return (className == TitleBarClassName) ? new WinAppWithFrameTitleBarFlavorElement(child) : null;
        }
    }
}
