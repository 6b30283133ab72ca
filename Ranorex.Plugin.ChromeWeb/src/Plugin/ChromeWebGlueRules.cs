using System;
using Ranorex;
using Ranorex.Core;
using System.Linq;
using Ranorex.Core.Injection;
using System.IO;
using Ranorex.Plugin.ChromeIpc;
using Ranorex.Core.WinApi;
using System.Security.Cryptography.X509Certificates;

namespace Ranorex.Plugin {
	/// <summary>
	/// Facility to find chrome plugin instances.
	/// </summary>
	public class ChromeWebDocumentRule : Ranorex.Core.LineageGlueRule {
		private const string WebKitPopupMenuProxyWindowClassName = "WebKit2WebPopupMenuProxyWindowClass";

		/// <summary>
		/// Creates a new instance of the <see cref="ChromeWebDocumentRule"/> class.
		/// </summary>
		public ChromeWebDocumentRule()
			: base(
				"chrome_web_documents",
				"Creates the default top level web document for the chrome DOM.",
				"win32",
				"chromeweb",
				Action.Replace
			) {
		}

		/// <summary>
		/// Executes a lineage glue rule.
		/// </summary>
		/// <param name="state">Structure that holds incoming and outgoing information for the glue rule execution.</param>
		public override void Execute(GlueRuleExecutionState state) {
			Win32FlavorElement wfe = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
			if(wfe == null)
				return;

			var className = wfe.ClassName;
			if (IsChromePopupCandidate(wfe)) {
				state.AddElement(new ChromeDropDownFlavorElement(wfe));
			} else if (IsChromeWidgetClass(className)) {
				var isToplevel = IsTopLevelWindow(wfe);
				var isPopup = IsPopupWindow(wfe);

				Win32.GetWindowThreadProcessId(wfe.Handle, out int processId);
				if (IsChromePluginActive(processId)) {
					// we must make sure that this element is not matched twice (as popup element and as document root element)
					// and therefore we have to check if it's not a popup windows, not the Chrome_WidgetWin_1 class and has the
					// parent window as source element.
					if (!isPopup && className != "Chrome_WidgetWin_1" && !isToplevel) {
						state.AddElement(null);
						return;
					}
				}

				// if there's no plugin but there's the chrome class, check if the ipc plugin is needed and display an appropriate warning
				else if (Ranorex.Libs.RanorexEnvironment.IsRanorexApplication && wfe.ProcessName == "chrome") {
					var limit = TechnologyLimitation.Build(
						"ChromeAddon",
						"Chrome",
						string.Format(CoreResourcesLimitationWarnings.BrowserLimitation, "Chrome"))
						.WizardInfo("chrome")
						.Help(Core.Utils.Help.HelpKeywords.LimitationChrome)
						.ProcessInfo(wfe.ProcessName, wfe.ProcessId)
						.Create();
					state.SourceElement.Limitations.Add(limit);
				}
			}
		}

		internal static bool IsChromePluginActive(int browserProcessId) {
			try {
				var result = ChromeDom.GetChromeClientInterface(browserProcessId);
				var windows = result.GetAllWindows();
				return true;
			} catch {
				return false;
			}
		}

		private static bool IsChromePopupCandidate(Win32FlavorElement wfe) {
			if(!IsTopLevelWindow(wfe))
				return false;

			var className = wfe.ClassName;
			var isWebKitPopupMenu = className == WebKitPopupMenuProxyWindowClassName;
			var isChromioPopup = IsChromeWidgetClass(className) && IsPopupWindow(wfe);

			return isWebKitPopupMenu || isChromioPopup;
		}

		private static bool IsChromeWidgetClass(string className) {
			return className == "Chrome_WidgetWin_1" ||
					(!string.IsNullOrEmpty(className) && className.StartsWith("Chrome_WidgetWin_", StringComparison.Ordinal));
		}

		private static bool IsPopupWindow(Win32FlavorElement wfe) {
			if((Win32.GetWindowStyle(wfe.Handle) & Win32.WS_POPUP) == 0)
				return false;

			return (Win32.GetWindowExtendedStyle(wfe.Handle) & Win32.WS_EX_NOACTIVATE) != 0;
		}

		private static bool IsTopLevelWindow(Win32FlavorElement wfe) {
			return Win32.GetAncestor(wfe.Handle, Win32.GetAncestorFlag.GetParent) == Ranorex.Core.WinApi.Win32.GetDesktopWindow();
		}
	}

	/// <summary>
	/// Addd msaa child elements to a chrome dropdown.
	/// </summary>
	public class ChromeWebDropDownMsaaRule : Ranorex.Core.LineageGlueRule {
		/// <summary>
		/// Creates a new instance of the <see cref="ChromeWebDropDownMsaaRule"/> class.
		/// </summary>
		public ChromeWebDropDownMsaaRule()
			: base(
				"chrome_web_dropdown_msaa_children",
				"Creates MSAA child elements for Chrome dropdown popups.",
				"chromeweb",
				MsaaFlavor.Instance.Name,
				Action.Create,
				new[] { "chrome_web_child_elements" }, new string[0]) {
		}

		/// <summary>
		/// Executes a lineage glue rule.
		/// </summary>
		/// <param name="state">Structure that holds incoming and outgoing information for the glue rule execution.</param>
		public override void Execute(GlueRuleExecutionState state) {
			if(!(state.SourceFlavorElement is ChromeDropDownFlavorElement))
				return;

			Win32FlavorElement wfe = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
			if(wfe == null)
				return;

			new MsaaWindowRule().Execute(state);
		}
	}
}
