using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.WinApi;
using Ranorex.Libs.Extensions;
using Ranorex.Plugin.ChromeIpc;

namespace Ranorex.Plugin
{
    /// <summary>
    /// The Chrome-specific web flavor.
    /// </summary>
    public class ChromeWebFlavor
		: Flavor
    {
		#region Static members
		
	    private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

	    private static readonly ChromeWebFlavor instance = new ChromeWebFlavor();
		
		#region Flavor properties

		/// <summary>
		/// Returns the singleton instance of <see cref="ChromeWebFlavor"/>.
		/// </summary>
		public static ChromeWebFlavor Instance { get { return instance; } }
 
		#endregion

		#endregion

        /// <inheritdoc />
        public override string UidAttributeName { get { return "id"; } }

        #region Constructor
        
        private ChromeWebFlavor()
            : base("ChromeWeb", "The Google Chrome DOM flavor.")
        {
            Win32Flavor.Instance.GetChildLineageFromPointExtension += Win32_GetChildLineageFromPointExtension;
            Win32Flavor.Instance.TopLevelRule.CreateMultiple -= TopLevelRule_CreateMultiple;
            Win32Flavor.Instance.TopLevelRule.CreateMultiple += TopLevelRule_CreateMultiple;
        }

        #endregion

        #region Public constants

        /// <summary>
        /// The <see cref="Flavor.ClassName"/> of a legacy Chrome target
        /// that can be found from a given point.
        /// Legacy refers to a deprecated Chrome window that contains the actual content
        /// and was replaced with Chrome_WidgetWin_1 (see ChromeTargetClassName) in later
        /// versions of Chrome.
        /// Does not contain any web content itself and must be refined to a target with
        /// one of the supported web flavors.
        /// </summary>
        public const string ChromeLegacyTargetClassName = "Chrome_RenderWidgetHostHWND";

        /// <summary>
        /// The <see cref="Flavor.ClassName"/> of a Chrome target.
        /// Does not contain any web content itself and must be refined to a target with
        /// one of the supported web flavors.
        /// </summary>
        public const string ChromeTargetClassName = "Chrome_WidgetWin_1";

        /// <summary>
        /// The <see cref="Flavor.ClassName"/> of a browser target that can be found from a given point.
        /// Same as ChromeTargetClassName in versions 101 and higher.
        /// </summary>
        public const string ChromeTargetFromPointClassName = "Chrome_WidgetWin_1";

        /// <summary>
        /// The process name of Google Chrome.
        /// </summary>
        public const string ChromeProcessName = "chrome";

        /// <summary>
        /// The process name of Microsoft Edge.
        /// </summary>
        public const string EdgeProcessName = "msedge";

        /// <summary>
        /// The process name of Chromium.
        /// </summary>
        public const string ChromiumProcessName = "chromium";

        #endregion

        private const string CreateDomErrorMessage = "Failed to create Chrome DOMs: ";
        private const string DomErrorMessageDataString = "LoggingChromeWeb_Failed to create Chrome DOMs: ";

		#region Internal methods
		
        internal static string GetJavascriptCallWrapper(string code)
        {
            return "(function() {\r\n"
                + code + "\r\n"
                + "})()+''";
        }

        internal static LinkedList<FlavorElement> GetElementFromUid(string uidValue, ChromeWebDocumentFlavorElement parentDoc, ChromeWebFlavorElement parentFrame, out UidFindResult result)
        {
            return PluginOperations.GetElementFromUid(uidValue, parentDoc.Proxy, parentDoc, parentFrame, (pd, pe, pfe, eleId) => new ChromeWebFlavorElement(pd, pe, pfe, eleId, null), out result);
        }

        #endregion

		#region Private methods

		internal static IntPtr GetChildWindowByClassName(IntPtr parent, string className) { return GetChildWindowByClassName(parent, className, null); }
        internal static IntPtr GetChildWindowByClassName(IntPtr parent, string className, Predicate<IntPtr> pred)
        {
            var pluginTargetHwnd = IntPtr.Zero;
            Win32.EnumChildWindows(parent, delegate (IntPtr hwnd, object state)
            {
                if (Win32.GetClassName(hwnd) == className && (pred == null || pred(hwnd)))
                {
                    pluginTargetHwnd = hwnd;
                    return false;
                }

                return true;
            }, false);

            return pluginTargetHwnd;
        }

        private static bool IsChromeWin32Window(IntPtr hwnd)
        {
            return Win32Window.MatchesEndingRootWindowText(hwnd, ChromeProcessName, EdgeProcessName, ChromiumProcessName) &&
                Win32Window.MatchesAnyClassName(hwnd, ChromeTargetClassName);
        }

        #region Form generation

        private static void CreateChromeDoms(IntPtr hwnd, IList<FlavorElement> flavorElements)
        {
            if (!IsChromeWin32Window(hwnd))
            {
                return;
            }

            Win32.GetWindowThreadProcessId(hwnd, out var pid);

            try
            {
                var proxy = ChromeDom.GetChromeClientInterface(pid);

                var matchedWindow = MatchStrategies.MatchWithStandardStrategies(proxy, hwnd).SingleOrDefault();
                if (matchedWindow == null)
                    return;
                HwndToWindowId.Store(hwnd, matchedWindow.WindowId);
                foreach (var flavorElement in TabsToFlavorElements(matchedWindow, hwnd, proxy))
                {
                    logger.Debug("Add dom for: " + hwnd.ToString());
                    flavorElements.Add(flavorElement);
                }
            }
            catch (Exception ex)
            {
                ChromeDom.InvalidateChromeClientInterface(pid);
                logger.DebugOnce((NLog.LogMessageGenerator)(() => CreateDomErrorMessage + ex), DomErrorMessageDataString + "_" + pid + "_" + hwnd);
                // Ignore occasional communication errors. Presumably, this happens when there
                // are multiple, consecutive CreateDom calls on the same Chrome window. The
                // second call presumably tries to access a pipe that has already been closed
                // by the first call.
            }
        }

        private static IList<ChromeWebDocumentFlavorElement> TabsToFlavorElements(BrowserWindow matchedWindow, IntPtr hwnd, IDom proxy)
        {
            var tabHwnd = Win32.GetAncestor(hwnd, Win32.GetAncestorFlag.GA_PARENT);
            if (tabHwnd == Win32.GetDesktopWindow())
            {
                tabHwnd = hwnd;
            }
            return matchedWindow.Tabs.Select(t => new ChromeWebDocumentFlavorElement(proxy, tabHwnd, hwnd, t.WindowId, t.Index, t.Id, HwndToForm.GetFormForHwnd(hwnd))).ToList();
        }
        #endregion

        #endregion

        #region Event handling

        void Win32_GetChildLineageFromPointExtension(object sender, Win32Flavor.GetChildLineageFromPointExtensionEventArgs e)
        {
            if (!Enabled)
                return;

            var lastElementClassName = e.FlavorElement.ClassName;

            if (Enabled)
            {
                Win32.GetWindowThreadProcessId(e.FlavorElement.Handle, out var pid);
                var active = ChromeWebDocumentRule.IsChromePluginActive(pid);

                if (lastElementClassName == ChromeLegacyTargetClassName && active)
                {
                    // Eliminate Chrome-internal legacy render windows.
                    // Allow popup windows (e.g. web-notifications)
                    var popup = IsPopup(e.FlavorElement.Handle);
                    var root = GetRoot(e.FlavorElement.Handle);
                    if (!popup && !IsPopup(root))
                    {
                        e.AbortRefineMode = FindRefineMode.SearchAll;
                        e.Abort = true;
                    }
                }

                if (lastElementClassName == ChromeTargetFromPointClassName && active)
                {
                    PluginOperations.CreateDoms(
                        CreateChromeDoms,
                        (hwnd) =>Win32.GetClassName(hwnd) == ChromeTargetFromPointClassName,
                        e);
                }
            }

            IntPtr GetRoot(IntPtr i)
            {
                return Win32.GetAncestor(i, Win32.GetAncestorFlag.GA_ROOT);
            }

            bool IsPopup(IntPtr k)
            {
                const int WS_POPUP = unchecked((int)0x80000000);
                return ((int)Win32.GetWindowStyle(k) & WS_POPUP) != 0;
            }
        }

        // Support multiple chrome windows.
        [ThreadStatic] static bool inCreateMultiple = false;
        private bool TopLevelRule_CreateMultiple(IntPtr hwnd, IList<FlavorElement> flavorElements)
        {
            if (!Enabled)
                return false;

            lock (instance)
            {
                if (inCreateMultiple)
                    return false;

                inCreateMultiple = true;
                try
                {
                    CreateChromeDoms(hwnd, flavorElements);
                }
                finally
                {
                    inCreateMultiple = false;
                }
                return true;
            }
        }

        #endregion
    }
}
