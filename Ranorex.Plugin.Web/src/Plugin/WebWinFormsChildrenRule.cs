/*
 * Adds the WinForms windows found among a web document's browser child windows as win32 children
 * of that document. It handles local and remote documents alike.
 */
namespace Ranorex.Plugin
{
    using System;

    using NLog;

    using Ranorex.Core;
    using Ranorex.Core.WinApi;

    /// <summary>
    /// Rule that creates known Win32 windows as Win32 elements contained in the browser display elements.
    /// </summary>
    public class WebWinFormsChildrenRule : LineageGlueRule
    {
        public WebWinFormsChildrenRule()
            : base(
                "web_winform_child_elements",
                "Creates the win32 child element for winforms child elements.",
                "web",
                "win32",
                LineageGlueRule.Action.Create,
                new string[0],
                new string[0]
        )
        {
            // Empty
        }

        /// <summary>
        /// Any source other than a local or remote document returns with no children. Class names
        /// are lowered with the invariant culture, so any casing of the "windowsforms" prefix
        /// matches.
        /// </summary>
        public override void Execute(GlueRuleExecutionState state)
        {
            var webDocument = state.SourceFlavorElement as WebDocumentFlavorElement;
            var remoteDocument = state.SourceFlavorElement as WebDocumentRemoteFlavorElement;
            var ieHandle = IntPtr.Zero;

            if (webDocument != null)
            {
                ieHandle = webDocument.IeHandle;
            }
            else if (remoteDocument != null)
            {
                ieHandle = remoteDocument.IeHandle;
            }
            else
            {
                return;
            }

            // Only the handles returned by GetChildWindowHandles for the document's ieHandle are
            // checked.
            foreach (var hwnd in Win32Flavor.GetChildWindowHandles(ieHandle))
            {
                if (Win32Flavor.GetClassName(hwnd).ToLowerInvariant().StartsWith("windowsforms"))
                {
                    state.AddElement(new Win32FlavorElement(hwnd));
                }
            }
        } // Execute
    } // WebWinFormsChildrenRule
}
