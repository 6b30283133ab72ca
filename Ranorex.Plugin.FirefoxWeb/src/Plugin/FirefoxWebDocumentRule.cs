/*
 * Glue rule from win32 to firefoxweb that inspects each Win32 source element and decides which
 * firefoxweb element, if any, replaces it. For MozillaWindowClass windows it works out whether the
 * window is top-level (its parent is the desktop) and whether it is a drop-down (a popup with the
 * no-activate style). When the Firefox plugin answers a ping in that process, a window that is
 * neither adds a null element. Inside a Ranorex application without the plugin, a Firefox
 * limitation is attached instead, and top-level drop-downs of either popup class become
 * FirefoxDropDownFlavorElement wrappers.
 */
using System;
using Ranorex.Core;
using static Ranorex.Core.IpcRemotingService;
using Ranorex.Libs;
using Win = Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
    public class FirefoxWebDocumentRule : LineageGlueRule
	{
		public FirefoxWebDocumentRule() : base("firefox_web_documents", 
            "Creates the default top level web document for the Firefox DOM.",
            "win32", "firefoxweb", Action.Replace)
		{
		}

		public override void Execute(GlueRuleExecutionState state)
		{
			var srcElem = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
			if (srcElem != null)
			{
				var className = srcElem.ClassName;
				// collect all top-level windows
				if (className == "MozillaWindowClass")
				{
					var isTopLevel = Win.Win32.GetAncestor(srcElem.Handle, Win.Win32.GetAncestorFlag.GetParent) == Win.Win32.GetDesktopWindow();
                    var isDropDown = (Win.Win32.GetWindowStyle(srcElem.Handle) & Win.Win32.WS_POPUP) != 0 &&
                                     (Win.Win32.GetWindowExtendedStyle(srcElem.Handle) & Win.Win32.WS_EX_NOACTIVATE) != 0;

					if (IsFirefoxPluginActive(srcElem.ProcessId))
					{
						if (!isDropDown && !isTopLevel)
						{
							state.AddElement(null);
						}
					}
					else if (RanorexEnvironment.IsRanorexApplication && srcElem.ProcessName == "firefox")
					{
						// The limitation records the process name and id, and is added only for
						// processes named firefox.
						var limitation = TechnologyLimitation.Build("FirefoxAddon", "Firefox",
							string.Format(Core.CoreResourcesLimitationWarnings.BrowserLimitation, "Firefox"))
							.WizardInfo("firefox")
							.Help(Core.Utils.Help.HelpKeywords.LimitationFirefox)
							.ProcessInfo(srcElem.ProcessName, srcElem.ProcessId).Create();
						state.SourceElement.Limitations.Add(limitation);
					}
					// This check is independent of the plugin check, so drop-down wrappers are
					// created with or without the plugin.
					if (isDropDown && isTopLevel)
					{
						state.AddElement(new FirefoxDropDownFlavorElement(srcElem));
					}
				}

				// collect all top-level windows
				if (className == "WebKit2WebPopupMenuProxyWindowClass")
				{
					var isTopLevel = Win.Win32.GetAncestor(srcElem.Handle, Win.Win32.GetAncestorFlag.GetParent) == Win.Win32.GetDesktopWindow();

					if (isTopLevel)
					{
						state.AddElement(new FirefoxDropDownFlavorElement(srcElem));
					}
				}
			}
		}

        /// <summary>
        /// Determines whether the firefox plugin is active in the specified process.
        /// </summary>
        /// <param name="processId">The process id.</param>
        /// <returns>
        /// <c>true</c> if [is firefox plugin active] [the specified process id]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsFirefoxPluginActive(int processId)
        {
            // The plugin counts as active only if the client interface can be obtained and answers
            // a ping; any exception, including a failed cast to IPingable, yields false.
            try
            {
                var firefoxClientInterface = FirefoxDomManager.GetFirefoxClientInterface(processId);
				((IPingable)firefoxClientInterface).Ping();
				return true;
            }
            catch
            {
            }
            return false;
        }
    }
}
