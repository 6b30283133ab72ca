/*
 * Decides whether a plain Win32 window element hosts a Chromium render surface, and supplies the
 * window id, flavor and injection handle used by the shared CEF lookup. Matching relies on the
 * window's class-name prefix and on the styles and title of its top-level window. The id is a GUID
 * derived from the element's token values, so equal token values give equal ids. No URL is
 * supplied, and the pre- and post-execution hooks do nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using Ranorex.Common.Extensions;
using Ranorex.Core;
using Ranorex.Core.Proxy;
using Ranorex.Core.WinApi;
using Ranorex.Plugin.CefHost;

namespace Ranorex.Plugin {
    internal sealed class Win32WindowStrategy : IWindowStrategy {
        /// <summary>
        /// Prefixes of window classes treated as Chromium render hosts, compared ordinally and
        /// case-sensitively; Chrome_WidgetWin_ matches any suffixed variant.
        /// </summary>
        private static readonly string[] ValidClassNames = {
            "Chrome_RenderWidgetHostHWND",
            "Chrome_WidgetWin_",
            "CefBrowserWindow",
            "ChromiumBrowserWindow",
        };

        /// <summary>
        /// Windows whose class starts with one of these prefixes are declined after a null element
        /// is added to the state.
        /// </summary>
        private static readonly string[] InvalidClassNames = {
            "Intermediate D3D Window",
        };
        
        ReplaceSourceFlavor IWindowStrategy.Flavor => ReplaceSourceFlavor.Win32;

        public string Url(GlueRuleExecutionState state) {
            return null;
        }

        Guid IWindowStrategy.Id(GlueRuleExecutionState state) {
            return ObjectIdHelper.ComputeGuidForObjectContent(state.SourceFlavorElement.Token.Values);
        }

        /// <summary>
        /// Checks run in order: the flavor is Win32-equivalent, the element is not a form, and a
        /// candidate exists. The class must not be excluded and must be a render host. Finally, the
        /// top-level window must be neither a devtools window nor a visible transparent tool
        /// window.
        /// </summary>
        bool IWindowStrategy.IsMatchingElement(GlueRuleExecutionState state) {
            if (state.SourceFlavorElement is not IWin32FlavorElementEquivalent) {
                return false;
            }

            if (state.SourceElement.Role == Role.Form) {
                return false;
            }

            var candidate = GetCandidate(state);
            if (candidate is null) {
                return false;
            }

            if (InvalidClassNames.Any(n => candidate.ClassName.StartsWith(n, StringComparison.Ordinal))) {
                state.AddElement(null);
                return false;
            }

            // not a render widget host
            if (GetChromiumRenderWidgetTab(candidate) == IntPtr.Zero) {
                return false;
            }
            
            // the cef optin
            if (state.SourceElement.TopLevelAncestor?.FlavorElement.AsEquivalentWin32FlavorElement() is {Handle: var hwndFF} topLevelCandidate) {
                // A top-level window whose text starts with the devtools scheme is declined; a
                // null Text counts as no match.
                if(topLevelCandidate.Text?.StartsWith("chrome-devtools://") ?? false) {
                    return false;
                }
                var wsFF = Win32.GetWindowStyle(topLevelCandidate.Handle);
                var extWSFF = Win32.GetWindowExtendedStyle(topLevelCandidate.Handle);

                // Chrome_WidgetWin_ top level window with No-Redirection-Bitmap and Transparent-Set
                if ((wsFF & Win32.WS_VISIBLE) > 0 &&
                    (extWSFF & Win32.WS_EX_TOOLWINDOW) > 0 &&
                    (extWSFF & Win32.WS_EX_TRANSPARENT) > 0) {
                    state.AddElement(null);
                    return false;
                }
            }

            return true;
        }

        void IWindowStrategy.PreExecution(GlueRuleExecutionState state, ICefDom proxy) {
        }

        /// <summary>
        /// When the process has exactly one msedgewebview2.exe child, that child's first window
        /// handle is returned. With zero or several children, or no handles, the given hwnd is
        /// used.
        /// </summary>
        public IntPtr GetHwndToInject(IntPtr hwnd, int processId, FlavorElement sourceFlavorElement) {
            var childWebViews = ListChildWebView2Processes(processId).ToList();
            if (childWebViews.Count == 1) {
                var firstChildProcess = childWebViews.First();
                // GetProcessById throws ArgumentException when no process has that id; the
                // exception is swallowed and the given hwnd is returned.
                try {
                    var windowHandles = Process.GetProcessById(firstChildProcess)?.WindowHandles();

                    if (windowHandles != null && windowHandles.Any()) {
                        return  windowHandles.First();
                    }
                }
                catch (ArgumentException) {
                }
            }

            return hwnd;
        }

        void IWindowStrategy.PostExecution(GlueRuleExecutionState state) {
        }

        private static Win32FlavorElement GetCandidate(GlueRuleExecutionState state) {
            return state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
        }

        private static IntPtr GetChromiumRenderWidgetTab(Win32FlavorElement candidate) {
            return ValidClassNames.Any(n => candidate.ClassName.StartsWith(n, StringComparison.Ordinal))
                ? candidate.Handle
                : IntPtr.Zero;
        }

        /// <summary>
        /// Runs, on enumeration, a WMI query for direct children of the given process named
        /// msedgewebview2.exe and yields their process ids.
        /// </summary>
        private static IEnumerable<int> ListChildWebView2Processes(int parentProcessId) {
            var myWmiQuery = $"select ProcessId from win32_process where ParentProcessId={parentProcessId} and Name='msedgewebview2.exe'";

            var searcher = new ManagementObjectSearcher(new ObjectQuery(myWmiQuery));
            var processes = searcher.Get();

            foreach (var managementBaseObject in processes) {
                var processId = managementBaseObject["ProcessId"].ToString();
                yield return System.Convert.ToInt32(processId);
            }
        }
    }
}
