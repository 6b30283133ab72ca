/*
 * A singleton firefoxweb flavor that hooks into the Win32 flavor to create Firefox web document
 * elements. The private constructor, run once by the static instance field, subscribes to the
 * Win32 point-lookup extension and to the top-level rule's CreateMultiple event, removing the
 * handler first so that it is attached only once. Both hooks end in CreateFirefoxDoms, which gets
 * the process's DOM proxy, matches the window to one browser window, records the
 * handle-to-window-id mapping and adds one FirefoxWebDocumentFlavorElement per tab. A
 * thread-static flag stops reentrant CreateMultiple calls on the same thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core;
using Ranorex.Core.WinApi;
using HwndDic = System.Collections.Generic.Dictionary<System.IntPtr, int>;

using NLog;
using Ranorex.Libs;
using Ranorex.Libs.Extensions;

namespace Ranorex.Plugin
{
    public class FirefoxWebFlavor : Flavor
    {
        #region Constructors
        private FirefoxWebFlavor()
            : base("firefoxweb", "The Mozilla Firefox DOM flavor.")
        {
            Win32Flavor.Instance.GetChildLineageFromPointExtension += Win32_GetChildLineageFromPointExtension;
			Win32Flavor.Instance.TopLevelRule.CreateMultiple -= TopLevelRule_CreateMultiple;
			Win32Flavor.Instance.TopLevelRule.CreateMultiple += TopLevelRule_CreateMultiple;
        }
        #endregion

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private static readonly FirefoxWebFlavor instance = new FirefoxWebFlavor();

        public const string FirefoxTargetClassName =  "MozillaWindowClass";
        public const string FirefoxContentTargetClassName =  "MozillaContentWindowClass";
        private const string CreateDomErrorMessage =  "Failed to create Firefox DOMs: ";
        /// <summary>
        /// Key prefix for DebugOnce; pid and hwnd are appended so each window's failure is logged
        /// once.
        /// </summary>
        private const string DomErrorMessageDataString = "Logging_FirefoxWeb_" + CreateDomErrorMessage;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static FirefoxWebFlavor Instance { get { return instance; } }

        public override bool UseDesktopImageCapture { get { return true; } }

        public override string UidAttributeName { get { return "id"; } }

        internal static string GetJavascriptCallWrapper(string code)
        {
            // For example, "return 5" becomes "(function() {\r\nreturn 5\r\n})()+''", and
            // concatenating the empty string turns the result into the text "5".
            return "(function() {\r\n" + code + "\r\n})()+''";
        }

        /// <summary>
        /// Gets the element from UID.
        /// </summary>
        /// <param name="uidValue">The UID value.</param>
        /// <param name="parentDoc">The parent doc.</param>
        /// <param name="parentFrame">The parent frame.</param>
        /// <param name="result">The result.</param>
        internal static LinkedList<FlavorElement> GetElementFromUid(string uidValue, FirefoxWebDocumentFlavorElement parentDoc, FirefoxWebFlavorElement parentFrame, out UidFindResult result)
        {
            return PluginOperations.GetElementFromUid<FirefoxWebDocumentFlavorElement, FirefoxWebFlavorElement>(
                uidValue,
                parentDoc.Proxy,
                parentDoc,
                parentFrame,
                (pd, pe, pfe, eleId) => new FirefoxWebFlavorElement(pd, pe, pfe, eleId),
                out result);
        }

        private static bool IsFirefoxWin32Window(IntPtr hwnd)
        {
            return Win32Window.MatchesAnyClassName(hwnd, FirefoxTargetClassName, FirefoxContentTargetClassName);
        }

        private static void CreateFirefoxDoms(IntPtr hwnd, IList<FlavorElement> flavorElements)
        {
            if (!IsFirefoxWin32Window(hwnd))
                return;
            Win32.GetWindowThreadProcessId(hwnd, out var pid);

            try
            {
                // A process id of 0 ends the call without contacting any proxy.
                if (pid == 0)
                    return;
                var proxy = FirefoxDomManager.GetFirefoxClientInterface(pid);
                // SingleOrDefault throws when several windows match, which the catch below logs;
                // no match simply returns.
                var matchedWindow = MatchStrategies.MatchWithStandardStrategies(proxy, hwnd).SingleOrDefault();
                if (matchedWindow == null)
                    return;

                // The mapping is stored before any elements are created, so it exists even if
                // creating the elements fails.
                HwndToWindowId.Store(hwnd, matchedWindow.WindowId);
                foreach (var f in TabsToFlavorElements(matchedWindow, hwnd, proxy))
                {
                    logger.Debug("Add dom for: " + hwnd.ToString());
                    flavorElements.Add(f);
                }
            }
            catch (Exception ex)
            {
                // Logged once per match.
                logger.DebugOnce(() => CreateDomErrorMessage + ex?.ToString(), DomErrorMessageDataString + "_" + pid + "_" + hwnd);
            }

        }

        private static IList<FirefoxWebDocumentFlavorElement> TabsToFlavorElements(
            BrowserWindow matchedWindow,
            IntPtr hwnd,
            IDom proxy)
        {
            // The parent of the matched window serves as the tab window for every tab, and the
            // matched window itself is passed as the plugin window from which the root is
            // computed.
            var firefoxTabHwnd = Win32.GetAncestor(hwnd, Win32.GetAncestorFlag.GetParent);
            return matchedWindow.Tabs.Select(t => new FirefoxWebDocumentFlavorElement(
                proxy, firefoxTabHwnd, hwnd, t.WindowId, t.Index, t.Id, HwndToForm.GetFormForHwnd(hwnd))).ToList();
        }


        private void Win32_GetChildLineageFromPointExtension(object sender, Win32Flavor.GetChildLineageFromPointExtensionEventArgs e)
        {
            bool FirefoxWindowFilter(IntPtr hwnd)
            {
                var windowClassName = Win32.GetClassName(hwnd);
                return windowClassName == FirefoxTargetClassName || windowClassName == FirefoxContentTargetClassName;
            }

            // Does nothing while the flavor is disabled.
            if (!Enabled)
                return;
            var className = e.FlavorElement.ClassName;
            if (Enabled)
            {
                if (className == FirefoxTargetClassName || className == FirefoxContentTargetClassName)
                {
                    if (FirefoxWebDocumentRule.IsFirefoxPluginActive(e.FlavorElement.ProcessId))
                    {
						// Documents are created only for Firefox class names and only when the
						// plugin responds in the element's process; the filter accepts the same
						// two class names.
						PluginOperations.CreateDoms(CreateFirefoxDoms, FirefoxWindowFilter, e);
					}
				}
            }
        }
		
		private bool TopLevelRule_CreateMultiple(IntPtr hwnd, IList<FlavorElement> flavorElements)
		{
			if (!Enabled)
				return false;
			// The lock serialises callers on different threads; since it is reentrant on one
			// thread, the flag below catches recursive calls, which return false.
			lock (instance)
			{
				if (inCreateMultiple)
					return false;
				inCreateMultiple = true;
				try
				{
					CreateFirefoxDoms(hwnd, flavorElements);
				}
				finally
				{
					inCreateMultiple = false;
				}
			}
			// True once an attempt has run, even if no documents were added; false only when
			// disabled or reentrant.
			return true;
		}
		/// <summary>
		/// Each thread has its own flag, so reentry detection on one thread never blocks another.
		/// </summary>
		[ThreadStatic]
		private static bool inCreateMultiple;
    }
}
