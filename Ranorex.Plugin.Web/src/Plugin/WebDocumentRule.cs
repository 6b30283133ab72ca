using System;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Implements the LineageGlueRule that creates web documents for Internet Explorer server windows
    /// </summary>
    public class WebDocumentRule : LineageGlueRule
    {
        public WebDocumentRule()
            : base("web_documents", "Creates the default top level web document.", "win32", "web", LineageGlueRule.Action.Replace)
        {
        }
        /// <summary>
        /// Implements LineageGlueRule.Execute()
        /// </summary>
        public override void Execute(GlueRuleExecutionState state)
        {
            var statev = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
            if (statev != null &&
                statev.ClassName == "Internet Explorer_Server" &&
                !Win32Flavor.Instance.IsFilteredWindow(statev.Handle, false) &&
                ((uint)Win32.GetWindowStyle(statev.Handle) & 0x80000000) == 0)
            {
                var ieElement = Configuration.Current.Get<bool>("plugins.web.EnableIeAddon") ? WebFlavor.GetIEProxyElement(statev, out _, out _) : null;
                if (ieElement != null)
                {
                    // Use the proxy element only if the add-on is functioning correctly.
                    state.AddElement(ieElement);
                    return;
                }

                // it's either no IE element or non-functional addon (direct trident injection)

                IntPtr hwnd = statev.Handle;
                IntPtr parent = Win32.GetAncestor(
                    statev.Handle,
                    Win32.GetAncestorFlag.GetParent);
                if (parent != IntPtr.Zero && parent != Win32.GetDesktopWindow())
                {
                    SHDocVw.IWebBrowser2 browser;
                    mshtml.IHTMLDocument2 browserDocument;
                    browser = ComUtil.GetBrowserFromHandle(hwnd, out browserDocument);
                    if (browser != null)
                    {
                        // Legacy IE browser
                        state.AddElement(new WebDocumentFlavorElement(hwnd, browser, null));
                    }
                    else if (browserDocument != null)
                    {
                        // The in-process COM implementation of IE11 does not work in windows-10-systems.
                        // The "downgrade" Microsoft suggests is GetBrowserFromHandle returns null and the found HtmlDocument is passed in here.
                        state.AddElement(new WebDocumentFlavorElement(hwnd, null, browserDocument));
                    }
                }
            }
        }
    }
}
