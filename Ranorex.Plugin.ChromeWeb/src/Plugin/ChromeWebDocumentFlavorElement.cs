using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.WinApi;

using Ranorex.Plugin.ChromeIpc;
using NLog;
using System.Diagnostics;
using Ranorex.Core.Injection.Pipes;

namespace Ranorex.Plugin {
	/// <summary>
	/// Provides the root element for a chrome floating web document.
	/// </summary>
	public class ChromeWebDocumentFlavorElement : Ranorex.Core.FlavorElement, IWebDocumentFlavorElement {
		/// <summary>
		/// Holds NLog instance for logging capabilities.
		/// </summary>
		static readonly Logger logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Holds the chrome proxy.
		/// </summary>
		readonly IDom chromeProxy;
		/// <summary>
		/// Holds the chrome window id.
		/// </summary>
		readonly int chromeWindowId;
		/// <summary>
		/// Holds the chrome tab index.
		/// </summary>
		readonly int chromeTabIndex;

		/// <summary>
		/// Holds the chrome browser.
		/// </summary>
		readonly Form browser;

		/// <summary>
		/// Chrome's border width.
		/// </summary>
		private const int ChromeBorderWidth = 6;
	
		/// <summary>
		/// Holds the windowhandle.
		/// </summary>
		nint chromeTabHwnd;

		/// <summary>
		/// The handle of the chrome plugin window active for the tab.
		/// </summary>
		nint chromePluginHwnd;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChromeWebDocumentFlavorElement"/> class.
		/// </summary>
		/// <param name="chromeProxy">Chrome proxy</param>
		/// <param name="chromeTabHwnd">Chrome tab hwnd</param>
		/// <param name="chromePluginHwnd">The handle assigned by the chrome plugin for the tab.</param>
		/// <param name="chromeWindowId">Chrome window id</param>
		/// <param name="chromeTabIndex">Chrome tab index</param>
		/// <param name="tabId">Optional tab id.</param>
		/// <param name="browser">Browser</param>
		internal ChromeWebDocumentFlavorElement(IDom chromeProxy, nint chromeTabHwnd, nint chromePluginHwnd, int chromeWindowId, int chromeTabIndex, int tabId, Form browser)
			: base("chromeweb") {
			this.chromeTabHwnd = chromeTabHwnd;
			this.chromeProxy = chromeProxy;
			this.chromeWindowId = chromeWindowId;
			this.tabId = tabId;
			this.chromeTabIndex = chromeTabIndex;
			this.browser = browser;

			rootHwnd = Ranorex.Core.WinApi.Win32.GetAncestor(chromePluginHwnd != IntPtr.Zero ? chromePluginHwnd : chromeTabHwnd, Win32.GetAncestorFlag.GetRoot);
		}

		/// <summary>
		/// Gets the chrome proxy.
		/// </summary>
		public IDom Proxy { get { return chromeProxy; } }

		/// <summary>
		/// Gets the tab id.
		/// </summary>
		public int TabId {
			get { return tabId; }
		}

		/// <summary>
		/// Gets the chrome window id.
		/// </summary>
		public int WindowId {
			get { return chromeWindowId; }
		}

		/// <summary>
		/// Gets the chrome tab handle.
		/// </summary>
		public nint TabHwnd {
			get {
				RefreshChromePluginWindow();
				return chromeTabHwnd;
			}
			set { chromeTabHwnd = value; }
		}

		/// <summary>
		/// Gets the root hwnd.
		/// </summary>
		public nint RootHwnd {
			get {
				return rootHwnd;
			}
		}

		/// <summary>
		/// Gets the rectangle of the flavor element.
		/// </summary>
		public override Rectangle ElementRectangle {
			get { return RawTabRectangle; }
		}

		/// <summary>
		/// Gets a value indicating whether this element is a client rectangle.
		/// </summary>
		public override bool IsClientRectangle {
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether this element can be interacted with.
		/// </summary>
		public override bool Enabled {
			get {
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating whether flavor element has focus
		/// </summary>
		public override bool HasFocus {
			get {
                RefreshChromePluginWindow();
                return Win32.GetFocus() == chromeTabHwnd;
            }
		}

		/// <summary>
		/// Returns true if the flavor element is still valid. Otherwise false. This property is used for reconnecting to
		/// elements after searching for them again, for example after being invalidated
		/// </summary>
		public override bool Valid {
			get {
				try {
                    RefreshChromePluginWindow();
                    return Win32.IsWindow(chromeTabHwnd) && GetTabInfo() != null;
				} catch(Exception) {
					return false;
				}
			}
		}

		/// <summary>
		/// Gets a value whether the element is visible or not
		/// </summary>
		public override bool Visible {
			get {
				RefreshChromePluginWindow();
				var hwnd = chromeTabHwnd;
				for(int i = 0; i < 4 && (hwnd != IntPtr.Zero); ++i, hwnd = Win32.GetAncestor(hwnd, Win32.GetAncestorFlag.GetParent)) {
					var ws = Win32.GetWindowStyle(hwnd);
					if((ws & Win32.WS_VISIBLE) == 0)
						return false;
					if(Win32.IsIconic(hwnd))
						return false;
				}

				try {
                    var info = GetTabInfo();
					var result = (info != null) ? info.Selected : false;

					return result;
				} catch(Exception) {
					return false;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this element is rootelement.
		/// </summary>
		public override bool IsUidDomainRoot {
			get { return true; }
		}

		/// <summary>
		/// Returnsthe chrome window id.
		/// </summary>
		public int CalcWindowId() {
			return chromeWindowId;
		}

		/// <summary>
		/// Gets the raw rectangle of the chrome tab.
		/// </summary>
		internal Rectangle RawTabRectangle {
			get {
				var rect = Rectangle.Empty;
				RefreshChromePluginWindow();
				if(chromePluginHwnd != IntPtr.Zero) {
					Win32.GetWindowRect(chromePluginHwnd, out rect);
				} else {
					// Since Q4 2015 chrome added a surface container element so that this findpath always works
					if(tabFallbackElement == null && !Ranorex.Host.Local.TryFindSingle(RxPath.Parse("/form[@handle='" + ((IntPtr)this.rootHwnd).ToInt32() + "']/container/container/container/container?/container[@accessiblerole='Document']"), out tabFallbackElement))
						tabFallbackElement = null;
					if(tabFallbackElement != null)
						rect = tabFallbackElement.Parent.ScreenRectangle;
					else {
                        var info = GetTabInfo();
						var borderWidth = (info.WindowWidth - info.Width) / 2;
						return new Rectangle(info.WindowLeft + borderWidth, info.WindowTop + info.WindowHeight - info.Height - borderWidth, info.Width, info.Height);
					}
				}

				cachedRawTabRect = rect;
				return rect;
			}
		}
		/// <summary>
		/// The fallback element.
		/// </summary>
		Element tabFallbackElement;
		/// <summary>
		/// The hwnd of the root window.
		/// </summary>
		nint rootHwnd;
		/// <summary>
		/// The id of the tab.
		/// </summary>
		int tabId;
		Rectangle cachedRawTabRect;

		/// <summary>
		/// Gets the browser.
		/// </summary>
		internal Form Browser {
			get { return browser; }
		}

		/// <summary>
		/// Do not cache this element.
		/// </summary>
		protected internal override bool DontCache
		{
			get { return true; }
		}

		/// <summary>
		/// Gets a value element capabilities.
		/// </summary>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap) {
			role = Role.Container;
			capabilities = new[] { "webdocument" };
			preferredCap = "webdocument";
		}


		/// <summary>
		/// Provide dynamic descriptors for the Chrome WebDocument
		/// </summary>
		/// <param name="attributes"></param>
		/// <param name="actions"></param>
		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions) {
			base.GetDynamicDescriptors(out attributes, out actions);
			actions.Add(new ActionDescriptor("EnableAccessibleRenderer", "Enables the Chrome accessible renderer mode.", null, new ActionDescriptor.Argument[0]));
		}

		/// <summary>
		/// Gets an attribute value.
		/// </summary>
		/// <param name="element">The associated element.</param>
		/// <param name="name">The attribute name.</param>
		public override object GetAttributeValue(Element element, string name) {
			this.CalcWindowId();
			if(element.Role == Role.Container && name == "caption") {
				var info = GetTabInfo();
				return info != null ? info.Title : string.Empty;
			}

			if(name == "pageurl") {
				var tabInfo = GetTabInfo();
				if(tabInfo == null)
					return string.Empty;
				return tabInfo.Url;
			}

			if (name == "domain") {
				var info = GetTabInfo();
				return WebFlavor.GetDomainFromUrl(info != null ? info.Url : string.Empty);

			}
			if (name == "path") {
				var info = GetTabInfo();
				return WebFlavor.GetPathFromUrl(info != null ? info.Url : string.Empty);
			}

			if(name == "page") {
				var info = GetTabInfo();
				return WebFlavor.GetPageFromUrl(info != null ? info.Url : string.Empty);
			}
			if(name == "state") {
				var info = GetTabInfo();
				if(info == null)
					return "invalid";
				var status = info.Status;
				return string.IsNullOrEmpty(status) ? "complete" : status;
			}

			if(name == "fullscreen")
				return false;
			if(name == "browser")
				return Browser;
			if (name == "browsername") {
				var browserName = "Chrome";
				Win32.GetWindowThreadProcessId(this.TabHwnd, out int pid);
				var pr = Process.GetProcessById(pid);
				if(pr != null && pr.ProcessName == "msedge")
					browserName = "Microsoft Edge";
				else if (pr != null && pr.MainWindowTitle.EndsWith("- Chromium"))
					browserName = "Chromium";
				return browserName;
			}

			if (name == "browserversion") {
				if(this.browserVersion == null) {
					this.browserVersion = this.GetTabInfo()?.BrowserVersion;
				}

				return this.browserVersion;
            }

			if(name == "handle") {
				RefreshChromePluginWindow();
				return chromeTabHwnd;
			}

			if(name == "processid") {
				Win32.GetWindowThreadProcessId(TabHwnd, out int res);
				return res.ToString();
			}
			if(name == "zoom") {
				return this.GetZoom();
			}
			return null;
		}

		/// <summary>
		///  Sets an attribute value.
		/// </summary>
		/// <param name="element">The associated element.</param>
		/// <param name="name">The attribute name.</param>
		/// <param name="value">The attribute value.</param>
		public override void SetAttributeValue(Element element, string name, object value) {
			if(name == "pageurl") {
				if(this.IsRootDisabled())
					throw new RanorexException("Cannot navigate in browser when a modal dialog is open.");
				AssertArgumentType(typeof(string), value);
				this.chromeProxy.SetDocumentValue(this.CalcWindowId(), this.tabId, "pageurl", (string)value);
				return;
			}
			if(name == "fullscreen") {
				AssertArgumentType(typeof(bool), value);
				return;
			}
			throw new NotSupportedException("The operation is not supported.");
		}

		/// <summary>
		/// Invokes an action.
		/// </summary>
		/// <param name="element">The associated element.</param>
		/// <param name="name">The action name.</param>
		/// <param name="args">The action arguments.</param>
		public override object InvokeAction(Element element, string name, object[] args) {
			if(name == "reflect") {
				return this.chromeProxy.Reflect((string)args[0], this.CalcWindowId(), this.tabId, (string)args[1]);
			}
			if(name == "gethtml") {
				AssertArgumentTypes(new Type[] {}, args);
				var children = this.chromeProxy.GetDocumentChildren(this.CalcWindowId(), this.tabId, 0);
				if(children != null && children.Count > 0) {
					string retval = null;
					foreach(var childElemId in children) {
						// needs to be here b/c GetElementValue fails otherwise for some reason
						new ChromeWebFlavorElement(this, null, null, childElemId, "tag");

						if(retval == null)
							retval = this.chromeProxy.GetElementValue(childElemId, "#DOCUMENTHTML");
					}
					return retval;
				}
				return null;
			}

			if(name == "executescript") {
				// needs special treatment b/c javascript functions take strings as arguments
				string param = args != null && args.Length > 0 ? (string)args[0] : null;
				if(param != null && param == Js.PageIds) {
					return this.chromeProxy.ExecuteScript(this.CalcWindowId(), this.tabId, 0, NpPtr.Invalid, "getallids");
				} else if(param != null && param == "raiseEvent") {
					return this.chromeProxy.ExecuteScript(this.CalcWindowId(), this.tabId, 0, NpPtr.Invalid, "raiseEvent", (string) args[1], (bool) args[2] ? "true" : "false", (string) args[3]);
				} else if(param != null && param == "scrollToPoint") {
					return this.chromeProxy.ExecuteScript(this.CalcWindowId(), this.tabId, 0, NpPtr.Invalid, "scrollToPoint", args[1].ToString(), args[2].ToString());
				} else if(param != null && param == "enableTransitions") {
					return this.chromeProxy.ExecuteScript(this.CalcWindowId(), this.tabId, 0, NpPtr.Invalid, "enableTransitions");
				} else if(param != null && param == "disableTransitions") {
					return this.chromeProxy.ExecuteScript(this.CalcWindowId(), this.tabId, 0, NpPtr.Invalid, "disableTransitions");
				} else if(param != null && param == "hidePositionFixed") {
					return this.chromeProxy.ExecuteScript(this.CalcWindowId(), this.tabId, 0, NpPtr.Invalid, "hidePositionFixed");
				} else if(param != null && param == "restorePositionFixed") {
					return this.chromeProxy.ExecuteScript(this.CalcWindowId(), this.tabId, 0, NpPtr.Invalid, "restorePositionFixed");
				} else {
					AssertArgumentTypes(new[] { typeof(string) }, args);
					return this.chromeProxy.ExecuteScript(this.CalcWindowId(), this.tabId, 0, NpPtr.Invalid, ChromeWebFlavor.GetJavascriptCallWrapper((string)(args?[0] ?? "")));
				}
			}

			if(name == "close") {
				AssertArgumentTypes(new Type[] { }, args);
				if(this.IsRootDisabled())
					throw new RanorexException("Cannot close tag in browser when a modal dialog is open.");
				try { this.chromeProxy.CloseTab(this.CalcWindowId(), this.tabId); }
				catch(PipeTransportException) { return null; } // already closed
				return null;
			}

			if(name == "enableaccessiblerenderer") {
				Win32.EnumChildWindows(this.rootHwnd, delegate(IntPtr h, object s) {
					Win32.SendMessageWithTimeout(h, 0x003d, IntPtr.Zero, new IntPtr(1), Win32.SendMessageTimeoutFuFlags.SmtoAbortIfHung, 10, out var pRes);
					return true;
				}, null);
				return null;
			}

			throw new NotSupportedException("The operation is not supported.");
		}

		/// <summary>
		/// Ensures that an element is visible.
		/// </summary>
		public override bool EnsureVisible() {
			try {
				Win32.BringToForeground(this.rootHwnd);

				var info = GetTabInfo();
				if(info == null)
					return false;

				// this will never be triggered if the tab is still working in the background
				if(!info.Selected) {
					if(IsRootDisabled())
						return false;
					this.chromeProxy.SelectTab(this.CalcWindowId(), this.tabId);
				}

				return true;
			} catch(Exception) {
				return false;
			}
		}

		/// <summary>
		/// Gives input focus to an element.
		/// </summary>
		public override void Focus() {
			RefreshChromePluginWindow();
			// set focus to chrome tab handle
			Ranorex.Core.WinApi.Win32.SetFocus(this.chromeTabHwnd);

		}

		/// <summary>
		/// Gets a child by points.
		/// </summary>
		/// <param name="screenLocation">The coordinates to search for</param>
		/// <param name="refineMode">The refine mode.</param>
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode) {
			refineMode = FindRefineMode.SearchAll;

			if(!Visible)
				return null;

			var list = new LinkedList<FlavorElement>();

			ChromeWebFlavorElement parentElement = null;
			ChromeWebFlavorElement prevElement = null;

			double zoom = GetZoom();

			ChromeWebFlavorElement current;
			for(; ; ) {
				// if we already have a parent, we are walking down the iframe chain, and we use its rectangle, otherwise our own
				Rectangle rect;
				if(parentElement != null) {
					rect = parentElement.ElementRectangle;
				} else {
					rect = this.ElementRectangle;
				}

				// first, check if the location is at all within in our boundaries
				if(!rect.Contains(screenLocation)) {
					return null;
				}
				// we need to get the point relative to our top left corner
				var location = screenLocation;
				location.Offset(-rect.Left, -rect.Top);

				// then fetch the child element ids at the relative coordinates
				// division by zoom is done to get the right coordinates to use for google image search and other pages that use weird elements.
				var ids = this.chromeProxy.GetElementFromPoint(this.CalcWindowId(), this.tabId, PluginOperations.ToFramePtr(parentElement), (int)(location.X / zoom), (int)(location.Y / zoom));
				if(ids == null) {
					return null;
				}
				// for each id, create a flavorelement and add it to the lineage
				current = null;
				foreach(var id in ids) {
					// set up the tree tree
					var flavorElement = new ChromeWebFlavorElement(this, prevElement, parentElement, id, null);
					prevElement = flavorElement;
					list.AddLast(flavorElement);

					// set the current element
					current = flavorElement;
				}
				// it's somewhat ambigious what to do afterwards, but generally the last element returned is the element that the point was actually on, and the others are parents/ancestors
				// however, iframes are ancestors and sibilings at the same time (they have their own elements instead of using ours like images, buttons, inputs etc)
				// to fix that, we step down the iframe and search again inside of it - rinse and repeat until we in no iframe.
				if(current == null || !current.IsFrameElement)
					break;
				parentElement = current;
			}

			// the (current) last element ought to be the element that yo are actually looking for

			// special case: <img> elements containing a usemap are "clickable" (as an image that loads other documents upon clicking), but there also might be <map> elements that are more precise
			if(current != null && current.Tag == "img") {
				var usemap = this.chromeProxy.GetElementValue(current.ElemId, "usemap");
				if(usemap != null && usemap.Length > 1) {
					list.RemoveLast();
					refineMode = FindRefineMode.SearchHierarchy;
				}
			}
			
			// special case: <map> elements can contain <area> elements which are more precise. we don't know, however, until we actually search.
			if(current != null) {
				if(current.Tag == "map" || current.Tag == "option") {
					refineMode = FindRefineMode.SearchHierarchy;
				}
			}

			// remove options, we can get a click with just the select.
			if(list.Count > 0 && ((ChromeWebFlavorElement) list.Last.Value).Tag == "option") {
				list.RemoveLast();
			}

			return list;
		}

		/// <summary>
		/// Gets a child by uid
		/// </summary>
		/// <param name="uidValue">The uid value.</param>
		/// <param name="result">The uid find result</param>
		public override LinkedList<FlavorElement> GetChildLineageFromUid(string uidValue, out UidFindResult result) {
			return ChromeWebFlavor.GetElementFromUid(uidValue, this, null, out result);
		}

		/// <summary>
		/// Gets the specified child lineages using the given path
		/// </summary>
		/// <param name="path">The RxPath.</param>
		/// <param name="startIndex">Start index of path step.</param>
		/// <param name="findSingle">Value that determines if single match is good enough</param>
		/// <param name="consumedSteps">Number of used path steps</param>
		public override IList<LinkedList<FlavorElement>> GetChildLineagesFromPath(Ranorex.Core.RxPath path, int startIndex, bool findSingle, out int consumedSteps) {
			return PluginOperations.GetChildLineagesFromPath<ChromeWebDocumentFlavorElement, ChromeWebFlavorElement>(this, Proxy, (pd, pe, pfe, eleId) => { return new ChromeWebFlavorElement(pd, pe, pfe, eleId, null); }, null, path, startIndex, findSingle, out consumedSteps);
		}

		/// <summary>
		/// Gets a value indicating whether path search is supported.
		/// </summary>
		public override bool SupportsNativePathSearch {
			get { return WebFlavor.IsFromPathSearchEnabled; }
		}


		/// <summary>
		/// Gets the current zoom. Will be one if there is no zoom.
		/// </summary>
		internal double GetZoom() {
			try {
				var str = this.Proxy.GetElementStyle(this.CalcWindowId(), this.tabId, 0, NpPtr.Invalid, "#ZOOM");
				if(this.cachedRawTabRect.IsEmpty)
					this.cachedRawTabRect = RawTabRectangle;
				var r = this.cachedRawTabRect;
				int orgWidth;
				if(int.TryParse(str, out orgWidth) && r.Width > 0)
					return (double) r.Width / orgWidth;
				return 1;
			} catch(Exception) {
				return 1;
			}
		}

		protected override object[] GetRuntimeTokenValues() {
			var id = this.CalcWindowId();
			string url;
			try {
				var info = this.chromeProxy.GetTabInfo(id, this.tabId);
				url = info.Url;
			} catch (Exception) {
				return new object[] {id, this.tabId};
			}
			return new object[] { id, this.tabId, url };
		}

		private void RefreshChromePluginWindow() {
			if(!Win32.IsWindow(this.chromeTabHwnd) || !Win32.IsWindow(this.chromePluginHwnd)) {
				this.chromePluginHwnd = this.chromeTabHwnd = ChromeWebFlavor.GetChildWindowByClassName(rootHwnd, "Chrome_RenderWidgetHostHWND",
					hwnd =>
						(Win32.GetWindowStyle(hwnd) & Win32.WS_VISIBLE) > 0 && Win32.GetClientRect(hwnd, out var r) && r.Width > 0);
				if(this.chromeTabHwnd == IntPtr.Zero)
					this.chromeTabHwnd = rootHwnd;
			}
		}

		private bool IsRootDisabled() {
			return (Win32.GetWindowStyle(rootHwnd) & Win32.WS_DISABLED) != 0;
		}

		private TabWindowInfo GetTabInfo() {
			var id = this.CalcWindowId();
			var tabInfo = this.chromeProxy.GetTabInfo(id, this.tabId);
			if(tabInfo != null)
				return tabInfo;
			// try via index if tabId is no longer valid
			foreach(var twi in this.chromeProxy.GetAllWindows()) {
				if(twi.WindowId == id && twi.Index == this.chromeTabIndex) {
					this.tabId = twi.Id;
					return twi;
				}
			}
			return null;
		}
		string browserVersion;
	}
}
