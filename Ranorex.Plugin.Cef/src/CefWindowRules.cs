/*
 * Builds cefweb root elements from host windows of several UI frameworks (Win32, WPF, WinForms,
 * Qt, Java). Each concrete rule only passes names, flavors, ordering and an IWindowStrategy to
 * CefWindowRuleBase. Its Execute takes one shared lock and then runs these gates in order: the
 * plugin must be enabled, the process must not be blacklisted, the strategy must match, and the
 * top-level ancestor must be enabled. It then gets a DOM proxy for the strategy's chosen window
 * handle, calls PreExecution, adds the created elements except blacklisted documents, and calls
 * PostExecution. The Qt drop-down rule overrides Execute to wrap top-level popup windows instead.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core;
using Ranorex.Core.Injection;
using Ranorex.Core.Injection.Pipes;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using Ranorex.Plugin.CefHost;
using Ranorex.Plugin.WinForms;
using Ranorex.Plugin.Wpf;
using Ranorex.Plugin.Wpf.Core;
using NLog;
using System.Collections.Generic;
using System.Management;

namespace Ranorex.Plugin
{
    /// <summary> Defines the abstract base class for all rules that create Cef root windows. </summary>
    public abstract class CefWindowRuleBase : LineageGlueRule
    {
        /// <summary>
        /// Supplies the element match test, the window handle to inject into and the pre/post hooks
        /// used by Execute; set once in the constructor.
        /// </summary>
        private readonly IWindowStrategy windowStrategy;
        /// <summary>
        /// Static and protected, so one lock object is shared by every derived rule, including
        /// CefQtDropDownWindowRule, and their Execute calls never overlap.
        /// </summary>
        protected static readonly object lockObj = new object();

        /// <summary> Initializes a new instance of the <see cref="CefWindowRuleBase"/> class.</summary>
        internal CefWindowRuleBase(string name, string description, string sourceFlavorName, string outputFlavorName,
                                   Action action, string[] after, string[] before, IWindowStrategy windowStrategy)
            : base(name, description, sourceFlavorName, outputFlavorName, action, after, before)
        {
            this.windowStrategy = windowStrategy;
        }

        /// <inheritdoc />
        public override void Execute(GlueRuleExecutionState state)
        {
            // Proxy lookup, debugger start and element creation all happen under the shared lock,
            // so concurrent glue-rule runs for different windows wait on each other.
            lock (lockObj)
            {
                if (!CefUtil.CefPluginEnabled)
                    return;

                state.CheckNotNull(nameof(state));
                // The process name is read from the top-level ancestor's "processname" attribute;
                // if it is null, the blacklist check is skipped and the rule continues.
                var processName = GetProcessName(state);
                var pn = processName?.ToCaseInsensitiveString();
                if ((pn != null) && CefConfiguration.ProcessNameBlackList.Any(p => p.Equals(pn)))
                    return;

                // The strategy decides whether the source element hosts an embedded browser view,
                // for example by class-name prefix.
                if (!this.windowStrategy.IsMatchingElement(state))
                    return;

                //check if ancestor disabled
                if (!state.SourceElement.TopLevelAncestor.Enabled)
                    return;

                // A null proxy ends the rule with no elements added; TryGetProxy may already have
                // attached a limitation to the source element.
                var proxy = TryGetProxy(state, this.windowStrategy);
                if (proxy == null)
                    return;

                // PreExecution sees the proxy before any flavor elements are built from it; the
                // early returns above skip both hooks.
                this.windowStrategy.PreExecution(state, proxy);

                // Each element from StrategyUtil is added individually so that blacklisted web
                // documents can be dropped without stopping the others.
                foreach (var flavorElement in StrategyUtil.GetCefFlavorElements(state, this.windowStrategy, proxy))
                {
                    // check if the flavorElement is web document which should be blacklisted
                    if (IsWebDocumentOnBlackList(flavorElement))
                        continue;

                    state.AddElement(flavorElement);
                }

                // Reached only when a proxy was obtained, so PostExecution never runs without a
                // matching PreExecution.
                this.windowStrategy.PostExecution(state);
            }
        }

        /// <summary> Determines whether the web-document is on the black list.</summary>
        /// <returns> True if the web-document is on the black list.</returns>
        private static bool IsWebDocumentOnBlackList(FlavorElement flavorElement)
        {
            // An empty pattern list returns early, before the proxy is asked for tab info.
            if(!CefConfiguration.DomCaseInsensitiveRegexBlackList.Any())
                return false;

            // Only web document elements are filtered; all other flavor elements are always kept.
            if (!(flavorElement is CefWebDocumentFlavorElement cefFlavorElement))
                return false;

            // Starts empty so the error log below still has an input value if GetTabInfo throws.
            var url = string.Empty;
            try
            {
                // Any exception here or in the regex evaluation (such as an invalid pattern) is
                // caught and logged, and the element is then kept rather than excluded.
                url = cefFlavorElement.Proxy.GetTabInfo().Success.Url;
                // Patterns are not anchored and ignore case, so a pattern matches if it occurs
                // anywhere in the URL; "login" excludes a tab whose URL contains "LOGIN" in its
                // path.
                if (CefConfiguration.DomCaseInsensitiveRegexBlackList.Any(r => Regex.IsMatch(url, r,
                        RegexOptions.IgnoreCase)))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                logger.Error(e,
                    $"Could not evaluate regex IsMatch function for regex=" +
                    $"{string.Join(", ", CefConfiguration.DomCaseInsensitiveRegexBlackList)} and input={url}.");
            }

            return false;
        }

        private static string GetProcessName(GlueRuleExecutionState state)
        {
            // Returns null when the source element or its top-level ancestor is null, which makes
            // Execute skip the blacklist check.
            return state.SourceElement?.TopLevelAncestor?.GetAttributeValueText("processname");
        }

        private static ICefDom TryGetProxy(GlueRuleExecutionState state, IWindowStrategy windowStrategy)
        {
            // These defaults remain when no element in the ancestor chain has a Win32 equivalent:
            // zero handle, empty name, process id 0.
            nint hwnd = IntPtr.Zero;
            var pName = "";
            var pid = 0;

            // The process name, id and handle come from the nearest element, searching from the
            // source element upward, that has a Win32 equivalent.
            if (GetFirstElementInTreeWithHandle(state.SourceElement)?.FlavorElement
                    ?.AsEquivalentWin32FlavorElement() is Win32FlavorElement win32FlavorElement)
            {
                pName = win32FlavorElement.ProcessName;
                pid = win32FlavorElement.ProcessId;
                hwnd = win32FlavorElement.Handle;
            }

            // The strategy may replace the handle; the Java strategy picks a child-process window,
            // while the JCef and Qt strategies return it unchanged.
            hwnd = windowStrategy.GetHwndToInject(hwnd, pid, state.SourceFlavorElement);

            try
            {
                // A null result is not an error here: it records an "ipc" CEF limitation with the
                // process name and id on the source element, and null is still returned.
                var res = CefUtil.TryGetProxyAndStartDebuggerClient(state, hwnd);
                if (res == null)
                {
                    var limit = CefUtil
                                .BuildLimitation("ipc", CoreResourcesLimitationWarnings.CEFLimitation)
                                .ProcessInfo(pName, pid)
                                .Create();
                    state.SourceElement.Limitations.Add(limit);
                }
                return res;
            }
            catch (PipeTransportException e)
            {
                logger.Warn($"Failed to get proxy object for process: {pid}:{pName}. {ExceptionHelper.PrettyExceptionToString(e)}");
                return null;
            }
        }

        private static IElement GetFirstElementInTreeWithHandle(IElement element)
        {
            // The walk includes the starting element itself and climbs through Parent until it
            // reaches the root, returning null if no Win32 equivalent is found.
            for (var current = element; current != null; current = current.Parent)
            {
                if (current?.FlavorElement?.AsEquivalentWin32FlavorElement() is Win32FlavorElement e)
                {
                    return current;
                }
            }

            return null;
        }

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
    }

    /// <summary>
    /// Rule to populate the children of the Win32 Flavor.
    /// </summary>
    public sealed class Win32WindowRule : CefWindowRuleBase
    {
        /// <summary>
        /// Default constructor, setting up the instance specific configuration.
        /// </summary>
        public Win32WindowRule() : base("cef_win32_rule", "CEF root window rule", "win32",
                                        "cefweb", Action.Replace,
                                        new[] {"win32_child_windows"},
                                        new[] {"chrome_web_documents", "uia_win32_child"},
                                        new Win32WindowStrategy())
        {
        }
    }

    /// <summary>
    /// Rule to populate the children of the Wpf Flavor.
    /// </summary>
    public sealed class WpfWindowRule : CefWindowRuleBase
    {
        /// <summary>
        /// Default constructor, setting up the instance specific configuration.
        /// </summary>
        public WpfWindowRule() : base("cef_wpf_rule", "CEF root window rule", "wpf",
                                      "cefweb", Action.Create, new string[] {}, new string[] {},
                                      new WpfWindowStrategy())
        {
        }
    }

    /// <summary>
    /// Rule to populate the children of the WpfCore Flavor.
    /// </summary>
    public sealed class WpfCoreWindowRule : CefWindowRuleBase
    {
        /// <summary>
        /// Default constructor, setting up the instance specific configuration.
        /// </summary>
        public WpfCoreWindowRule() : base("cef_wpf_core_rule", "CEF root window rule", "wpf.core",
                                      "cefweb", Action.Replace, new string[] {}, new string[] {},
                                      new WpfCoreWindowStrategy())
        {
        }
    }

    /// <summary>
    /// Rule to populate the children of the WinForms Flavor.
    /// </summary>
    public sealed class WinFormsWindowRule : CefWindowRuleBase
    {
        /// <summary>
        /// Default constructor, setting up the instance specific configuration.
        /// </summary>
        public WinFormsWindowRule() : base("cef_winforms_rule", "CEF root window rule", WinFormsConstants.FlavorName,
                                      "cefweb", Action.Replace, new string[] {}, new string[] {},
                                      new WinFormsWindowStrategy())
        {
        }
    }

    /// <summary>
    /// Rule to populate the children of the Qt Flavor.
    /// </summary>
    public sealed class CefQtWindowRule : CefWindowRuleBase
    {
        /// <summary>
        /// Default constructor, setting up the instance specific configuration.
        /// </summary>
        public CefQtWindowRule() : base("cef_qt_rule", "CEF root window rule", "qt",
                                      "cefweb", Action.Replace, new string[] {}, new string[] {},
                                      new QtWindowStrategy())
        {
        }
    }

    /// <summary>
    /// Rule to create the native dropdown popup windows of the Qt Flavor.
    /// </summary>
    public sealed class CefQtDropDownWindowRule : CefWindowRuleBase
    {
        /// <summary>
        /// A separate instance from the base class's private strategy field, which this class
        /// cannot reach; here it is used only for the PostExecution call.
        /// </summary>
        private readonly IWindowStrategy windowStrategy;

        /// <summary>
        /// Default constructor, setting up the instance specific configuration.
        /// </summary>
        public CefQtDropDownWindowRule() : base("cef_qt_dropdown_popup_rule", "CEF popup window rule for native dropdown list", "qt",
                                                "cefweb", Action.Replace, new string[] { }, new string[] { },
                                                    new QtWindowStrategy())
        {
            this.windowStrategy =
                new QtWindowStrategy();
        }

        /// <summary>
        /// Execute this rule for the element.
        /// </summary>
        /// <param name="state">The state of the current glue rule for the element.</param>
        public override void Execute(GlueRuleExecutionState state)
        {
            // Uses the same static lock as every other CEF window rule.
            lock (lockObj)
            {
                if (!CefUtil.CefPluginEnabled)
                    return;

                state.CheckNotNull(nameof(state));
                // Only source elements that have a Win32 equivalent are examined; otherwise no
                // element is added.
                if (state.SourceFlavorElement.AsEquivalentWin32FlavorElement() is Win32FlavorElement win32FlavorElement)
                {
                    // True when the window's parent, as returned by GetAncestor with the parent
                    // flag, is the desktop window, meaning it is a top-level window.
                    var ancestorDesktop = Ranorex.Core.WinApi.Win32.GetAncestor(win32FlavorElement.Handle, Ranorex.Core.WinApi.Win32.GetAncestorFlag.GetParent) == Ranorex.Core.WinApi.Win32.GetDesktopWindow();

                    // search for popup window
                    var window = Ranorex.Core.WinApi.Win32.GetWindowStyle(win32FlavorElement.Handle);
                    // WS_POPUPWINDOW combines several style bits, and the non-zero test succeeds
                    // if any one of them is set on the window.
                    var isPopupWindow = ((int)window & unchecked((int)Ranorex.Core.WinApi.Win32.WS_POPUPWINDOW)) != 0;
                    // Compared below with ==, so the class name must match exactly, including
                    // case.
                    var className = win32FlavorElement.ClassName; 

                    if (ancestorDesktop && isPopupWindow && className == "Qt5QWindowToolSaveBitsOwnDC" &&
                        Ranorex.Core.WinApi.Win32.GetAncestor(win32FlavorElement.Handle, Ranorex.Core.WinApi.Win32.GetAncestorFlag.GetParent) == Ranorex.Core.WinApi.Win32.GetDesktopWindow())
                    {
                        // The drop-down element wraps the native Win32 element; no proxy or DOM
                        // access is involved.
                        state.AddElement(
                                new CefDropDownFlavorElement(win32FlavorElement));
                    }
                }

                // Runs whether or not an element was added; QtWindowStrategy's PostExecution has
                // an empty body.
                this.windowStrategy.PostExecution(state);
            }
        }
    }

    /// <summary>
    /// Rule to populate the children of the Java Flavor.
    /// </summary>
    public sealed class CefJavaWindowRule : CefWindowRuleBase
    {
        /// <summary>
        /// Default constructor, setting up the instance specific configuration.
        /// </summary>
        public CefJavaWindowRule() : base("cef_java_rule", "CEF root window rule", "java",
                                          "cefweb", Action.Replace,
                                          new string[] {},
                                          new string[] {}, new JavaWindowStrategy())
        {
        }
    }

    /// <summary>
    /// Rule to populate the children of the Java Flavor.
    /// </summary>
    public sealed class CefJCefWindowRule : CefWindowRuleBase
    {
        /// <summary>
        /// Default constructor, setting up the instance specific configuration.
        /// </summary>
        public CefJCefWindowRule() : base("cef_jcef_rule", "CEF root window rule", "java",
                                          "cefweb", Action.Replace,
                                          new string[] {},
                                          new string[] {}, new JCefWindowStrategy())
        {
        }
    }

    /// <summary>
    /// Strategy for Java browser views: it matches by class prefix, takes its id from the browser's
    /// remote-debugging URL, and injects into a child process window.
    /// </summary>
    internal sealed class JavaWindowStrategy : IWindowStrategy
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Matched as prefixes with StartsWith against the Java element's ObjectClazz.
        /// </summary>
        private static readonly List<string> ValidClassNames =
            new List<string>()
            {
                "com.teamdev.jxbrowser.chromium.swing.BrowserView",
                "com.teamdev.jxbrowser.chromium.javafx.BrowserView",
                "com.teamdev.jxbrowser.chromium.swt.BrowserView",
                "com.teamdev.jxbrowser.view.swing.BrowserView",
                "com.teamdev.jxbrowser.view.javafx.BrowserView",
                "com.teamdev.jxbrowser.view.swt.BrowserView",
            };

        public ReplaceSourceFlavor Flavor => ReplaceSourceFlavor.Java;

        public string Url(GlueRuleExecutionState state)
        {
            // This strategy provides no URL.
            return null;
        }

        public Guid Id(GlueRuleExecutionState state)
        {
            try
            {
                // Reads the "browser" property of the Java object and parses the id derived by
                // GetID as a Guid; a failed cast, a null id or an unparsable id all lead to the
                // fallback below.
                return Guid.Parse(GetID((JavaObjectWrapper)((JavaBaseFlavorElement)state.SourceFlavorElement).jow.GetProperty("browser")));
            }
            catch (Exception e)
            {
                logger.Error(e);
                // The fallback hashes the parent element's token values into a Guid, the same way
                // JCefWindowStrategy and QtWindowStrategy compute their ids.
                return ObjectIdHelper.ComputeGuidForObjectContent(state.SourceElement.Parent.FlavorElement.Token.Values);
            }
        }

        /// <summary>
        /// Determines if the rule should be executed on the source element.
        /// </summary>
        /// <param name="state">The current glue rule state.</param>
        /// <returns>True if the rule should be executed.</returns>
        public bool IsMatchingElement(GlueRuleExecutionState state)
        {
            if (!(state.SourceFlavorElement is JavaBaseFlavorElement javaFlavorElement))
                return false;

            // Elements whose class name starts with none of the listed prefixes are left to other
            // rules.
            if(!ValidClassNames.Exists(c => javaFlavorElement.ObjectClazz.StartsWith(c)))
                return false;

            return true;
        }

        public void PostExecution(GlueRuleExecutionState state)
        {
        }

        public void PreExecution(GlueRuleExecutionState state, ICefDom proxy)
        {
        }

        public IntPtr GetHwndToInject(IntPtr hwnd, int processId, FlavorElement sourceFlavorElement)
        {
            // Returns the first window handle found in any child process of the given process, or
            // the original handle when no child process has windows.
            return GetChildHandle(ListChildProcesses(processId), hwnd);
        }

        private static IEnumerable<int> ListChildProcesses(int parentProcessId)
        {
            // The WMI query only runs when the sequence is enumerated, because this is an iterator
            // method; with process id 0 it looks for children of parent id 0.
            var moSearcher = new ManagementObjectSearcher(new ObjectQuery($"select ProcessId from win32_process where ParentProcessId={parentProcessId}"));
            var moCollection = moSearcher.Get();
            foreach (var o in moCollection)
            {
                var moProcessId = (ManagementBaseObject)o;
                // The ProcessId property is read as an object, turned into a string and then
                // converted to an int.
                var processId = moProcessId["ProcessId"].ToString();
                yield return System.Convert.ToInt32(processId);
            }
        }

        private static IntPtr GetChildHandle(IEnumerable<int> processes, IntPtr hwnd)
        {
            foreach (var processId in processes)
            {
                try
                {
                    // GetProcessById throws ArgumentException for a process that is no longer
                    // running; that process is skipped and the loop moves to the next one.
                    var process = Process.GetProcessById(processId);
                    var e = process?.WindowHandles();
                    if (e == null)
                        continue;

                    if (!e.Any())
                        continue;

                    // The first handle from the first thread that has windows is used; the order
                    // follows the process's thread list.
                    return e.First();
                }
                catch (ArgumentException)
                {
                }
            }

            return hwnd;
        }

        private static string GetID(JavaObjectWrapper browser)
        {
            // remove brackets from remote debug url string
            var remote = browser?.GetProperty("RemoteDebuggingURL") as string;
            // Takes the last '/' segment, strips the surrounding parentheses and left-pads it with
            // zeros to 32 characters, so a segment "(1a2b)" becomes 28 zeros followed by "1a2b",
            // which Guid.Parse accepts as a 32-digit hex form.
            var remoteId = remote
                          ?.Split('/')
                           .Last()
                           .TrimStart('(')
                           .TrimEnd(')')
                           .PadLeft(32, '0');

            // A null RemoteDebuggingURL makes remoteId null and moves on to the invoked method
            // below.
            if (!string.IsNullOrEmpty(remoteId))
                return remoteId;

            // The fallback calls remoteDebuggingUrl, takes the last '/' segment of its string form
            // and trims only a trailing ']'; a null result reaches Guid.Parse and triggers the
            // token-hash id.
            var debug_url = browser?.Invoke("remoteDebuggingUrl") as JavaObjectWrapper;
            var url = debug_url
                     ?.ToString()
                     ?.Split('/');
            return url?.Last()?.TrimEnd(']');
        }
    }


    /// <summary>
    /// Strategy for JCef browser components: it matches the listed class prefix, hashes the
    /// parent's token values for the id and injects into the handle it receives.
    /// </summary>
    internal sealed class JCefWindowStrategy : IWindowStrategy
    {
        private static readonly List<string> ValidClassNames =
            new List<string>()
            {
                "org.cef.browser.CefBrowser",
            };

        public ReplaceSourceFlavor Flavor => ReplaceSourceFlavor.Java;

        public string Url(GlueRuleExecutionState state)
        {
            return null;
        }

        public Guid Id(GlueRuleExecutionState state)
        {
            // Only the parent element's token values feed the hash, so the id changes when those
            // values change.
            return ObjectIdHelper.ComputeGuidForObjectContent(state.SourceElement.Parent.FlavorElement.Token.Values);
        }

        /// <summary>
        /// Determines if the rule should be executed on the source element.
        /// </summary>
        /// <param name="state">The current glue rule state.</param>
        /// <returns>True if the rule should be executed.</returns>
        public bool IsMatchingElement(GlueRuleExecutionState state)
        {
            if (!(state.SourceFlavorElement is JavaBaseFlavorElement javaFlavorElement))
                return false;

            if(!ValidClassNames.Exists(c => javaFlavorElement.ObjectClazz.StartsWith(c)))
                return false;

            return true;
        }

        public void PostExecution(GlueRuleExecutionState state)
        {
        }

        public void PreExecution(GlueRuleExecutionState state, ICefDom proxy)
        {
        }

        public IntPtr GetHwndToInject(IntPtr hwnd, int processId, FlavorElement sourceFlavorElement)
        {
            // The handle found by CefWindowRuleBase is used unchanged.
            return hwnd;
        }
    }

    internal static class ProcessExtensions
    {
        /// <summary>
        /// Callback for EnumThreadWindows; returning true keeps the enumeration going.
        /// </summary>
        private delegate bool EnumThreadDelegate(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "EnumThreadWindows")]
        private static extern bool EnumThreadWindows(uint dwThreadId, EnumThreadDelegate lpfn, IntPtr lParam);

        /// <summary>
        /// Collects the window handles of all threads of the process.
        /// </summary>
        internal static IEnumerable<IntPtr> WindowHandles(this Process process)
        {
            // Handles from all threads go into one list, in thread order and then in the order
            // each enumeration reports them.
            var handles = new List<IntPtr>();
            foreach (ProcessThread thread in process.Threads)
            {
                // EnumThreadWindows calls the lambda synchronously, so the captured list is
                // complete once the loop ends; its boolean result is ignored.
                EnumThreadWindows((uint)thread.Id, (hWnd, lParam) =>
                {
                    handles.Add(hWnd);
                    return true;
                }, IntPtr.Zero);
            }

            return handles;
        }
    }
}
