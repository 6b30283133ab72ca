/*
 * Represents one Firefox tab as the root web document of the firefoxweb flavor, addressed through
 * the IDom proxy by a window id and a tab id. Title, URL, load state and selection come from
 * GetTabInfo, which re-resolves the tab id by window id and tab index when the proxy no longer
 * knows the stored id, so tabId is mutable state shared by all later calls. Screen geometry is the
 * proxy's document rectangle scaled by the zoom from GetZoom, and hit testing walks nested frames,
 * building FirefoxWebFlavorElement children level by level. Navigation, closing and tab selection
 * refuse to act while the root window is disabled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Win = Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Web Document
    /// </summary>
    public class FirefoxWebDocumentFlavorElement : FlavorElement, IWebDocumentFlavorElement
    {
        /// <summary>
        /// Browser window id as known to the proxy; CalcWindowId returns it unchanged.
        /// </summary>
        private readonly int firefoxWindowId;
        /// <summary>
        /// Position of the tab in its window, used only as the fallback key in GetTabInfo when
        /// tabId is no longer recognised.
        /// </summary>
        private readonly int firefoxTabIndex;
        private readonly Form browser;
        /// <summary>
        /// Top-level window computed in the constructor; used to bring the browser forward, to test
        /// for a disabled root, and as the parent for the accessible renderer enumeration.
        /// </summary>
        private readonly IntPtr rootHwnd;
        private readonly IDom firefoxProxy;

        /// <summary>
        /// Tab window handle, replaceable through TabHwnd; read by HasFocus, Visible, Focus and the
        /// handle attribute.
        /// </summary>
        private IntPtr firefoxTabHwnd;
        /// <summary>
        /// Proxy tab id; GetTabInfo overwrites it when the same tab position turns up under a new
        /// id.
        /// </summary>
        private int tabId;
        /// <summary>
        /// Filled on the first read of browserversion; if the tab info gives null it stays null and
        /// is looked up again next time.
        /// </summary>
        private string browserVersion;

        internal FirefoxWebDocumentFlavorElement(
            IDom firefoxProxy,
            IntPtr firefoxTabHwnd,
            IntPtr firefoxPluginHwnd,
            int firefoxWindowId,
            int firefoxTabIndex,
            int tabId,
            Form browser) : base("firefoxweb")
        {
            this.browser = browser;
            this.firefoxTabHwnd = firefoxTabHwnd;
            this.firefoxProxy = firefoxProxy;
            this.firefoxWindowId = firefoxWindowId;
            this.tabId = tabId;
            this.firefoxTabIndex = firefoxTabIndex;
            // Starts from the plugin window when one is given, otherwise from the tab window, and
            // climbs to the top-level window; for example, a zero plugin handle gives the root of
            // firefoxTabHwnd.
            this.rootHwnd = Win.Win32.GetAncestor(
                firefoxPluginHwnd != IntPtr.Zero ? firefoxPluginHwnd : firefoxTabHwnd,
                Win.Win32.GetAncestorFlag.GetRoot);
        }

        public IDom Proxy
        {
            get { return firefoxProxy; }
        }

        public int TabId
        {
            get { return tabId; }
        }

        public int WindowId
        {
            get { return firefoxWindowId; }
        }

        public IntPtr TabHwnd
        {
            get { return firefoxTabHwnd; }
            set { firefoxTabHwnd = value; }
        }

        public IntPtr RootHwnd
        {
            get { return rootHwnd; }
        }
        #region Implementations of abstract members from FlavorElement

        public override Rectangle ElementRectangle
        {
            // Recomputed on each read through the proxy; nothing is cached.
            get { return RawTabRectangle; }
        }

        public override bool IsClientRectangle
        {
            get { return false; }
        }

        public override bool Enabled
        {
            get { return true; }
        }

        public override bool HasFocus
        {
            // True only when keyboard focus is exactly the tab window, not one of its children.
            get { return Win.Win32.GetFocus() == firefoxTabHwnd; }
        }

        public override bool Valid
        {
            get
            {
                try
                {
                    // The tab counts as valid only if its window still exists and its tab id can
                    // be resolved; any proxy failure makes it invalid instead of throwing.
                    return Win.Win32.IsWindow(firefoxTabHwnd) && GetTabInfo() != null;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public override bool Visible
        {
            get
            {
                var hwnd = firefoxTabHwnd;
                // Checks the tab window and at most three of its ancestors, four windows in all,
                // stopping early at a zero handle; any hidden or minimised window among them makes
                // the document invisible.
                for (int i = 0; i < 4 && hwnd != IntPtr.Zero; hwnd = Win.Win32.GetAncestor(hwnd, Win.Win32.GetAncestorFlag.GetParent), i++)
                {
                    if ((Win.Win32.GetWindowStyle(hwnd) & Win.Win32.WS_VISIBLE) == 0)
                        return false;
                    if (Win.Win32.IsIconic(hwnd))
                        return false;
                }

                try
                {
                    // All tabs of a window share the same window handles (see
                    // TabsToFlavorElements), so the window checks cannot tell tabs apart; only the
                    // selected tab is reported visible.
                    var info = GetTabInfo();
                    return info != null && info.Selected;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public override bool IsUidDomainRoot
        {
            get { return true; }
        }

        public int CalcWindowId()
        {
            return firefoxWindowId;
        }

        internal Rectangle RawTabRectangle
        {
            get
            {
                // The proxy's rectangle string is parsed and then converted to screen coordinates
                // using the current page zoom.
                var result = FirefoxWebFlavorElement.ParseRectangle(Proxy.GetDocumentRect(CalcWindowId(), TabId, 0));
                result = WebFlavor.TransformToScreen(GetZoom(), result);
                return result;
            }
        }

        internal Form Browser => browser;

        protected internal override bool DontCache
        {
            get
            {
                return true;
            }
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Container;
            capabilities = new[] { "webdocument" };
            preferredCap = "webdocument";
        }

        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
        {            
            base.GetDynamicDescriptors(out attributes, out actions);
            // Advertises the action that InvokeAction handles in its enableaccessiblerenderer
            // branch.
            actions.Add(new ActionDescriptor("EnableAccessibleRenderer", "Enables the Firefox accessible renderer mode."));
        }

        public override object GetAttributeValue(Element element, string name)
        {
            CalcWindowId();
            if (element.Role == Role.Container && name == "caption")
            {
                var info = GetTabInfo();                
                // The caption of the document is the tab title, or an empty string when the tab
                // cannot be resolved.
                return info == null ? string.Empty : info.Title;
            }

            if (name == "pageurl")
            {
                var info = GetTabInfo();                
                return info == null ? string.Empty : info.Url;

            }
            if (name == "domain")
            {
                var info = GetTabInfo();
                // The domain, path and page attributes are all derived from the tab URL; an
                // unresolved tab passes an empty URL to the helper.
                var url = info != null ? info.Url : string.Empty;
                return WebFlavor.GetDomainFromUrl(url);
            }
            if (name == "path")
            {
                var info = GetTabInfo();
                var url = info != null ? info.Url : string.Empty;
                return WebFlavor.GetPathFromUrl(url);
            }
            if (name == "page")
            {
                var info = GetTabInfo();
                var url = info != null ? info.Url : string.Empty;
                return WebFlavor.GetPageFromUrl(url);
            }
            if (name == "state")
            {
                var info = GetTabInfo();
                // An unresolved tab reports "invalid", and a null or empty status is reported as
                // "complete".
                if (info == null)
                    return "invalid";
                var state = info.Status;
                return string.IsNullOrEmpty(state) ? "complete" : state;
            }
            if (name == "fullscreen")
            {
                // Always false; SetAttributeValue only type-checks a bool for fullscreen and
                // changes nothing.
                return false;
            }
            if (name == "browser")
            {
                return Browser;
            }
            if (name == "browsername")
            {
                return "Firefox";
            }
            if (name == "browserversion")
            {
                if (browserVersion == null)
                    browserVersion = GetTabInfo()?.BrowserVersion;
                return browserVersion;
            }
            if (name == "handle")
                return firefoxTabHwnd;
            if (name == "zoom")
                return GetZoom();
            // Unknown attribute names yield null instead of throwing.
            return null;
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            if (name == "pageurl")
            {
                // Navigation is refused while the root window is disabled, before the value's type
                // is checked.
                if (IsRootDisabled())
                    throw new Ranorex.RanorexException("Cannot navigate in browser when a modal dialog is open.");
                AssertArgumentType(typeof(string), value);
                // Sends the attribute name and the URL string to the proxy for this window and
                // tab.
                firefoxProxy.SetDocumentValue(CalcWindowId(), tabId, name, (string)value);
                return;
            }
            if (name == "fullscreen")
            {
                AssertArgumentType(typeof(bool), value);
                return;
            }

            // Every attribute other than pageurl and fullscreen throws.
            throw new NotSupportedException("The operation is not supported.");
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            if (name == "reflect")
            {
                // Both arguments are cast to string without a count check, so reflect needs at
                // least two arguments.
                return Proxy.Reflect((string)args[0], CalcWindowId(), tabId, (string)args[1]);
            }
            if (name == "gethtml")
            {
                AssertArgumentTypes(new Type[] { }, args);
                // The document's children come from the proxy; the HTML is read with the
                // #DOCUMENTHTML key from the first id only, and null is returned when there are no
                // children.
                var frameIds = firefoxProxy.GetDocumentChildren(CalcWindowId(), tabId, 0);
                if (frameIds != null && frameIds.Count > 0)
                {
                    string doc = null;
                    foreach (NpPtr id in frameIds)
                    {
                        new FirefoxWebFlavorElement(this, null, null, id, "tag");
                        if (doc == null)
                            doc = Proxy.GetElementValue(id, "#DOCUMENTHTML");
                    }
                    return doc;
                }
                return null;
            }
            if (name == "executescript")
            {
                string script = args != null && args.Length > 0 ? (string)args[0] : null;
                // Known command names are routed to named proxy scripts instead of being
                // evaluated; any other text falls through to the generic path below.
                if (script != null && script == Ranorex.Plugin.Js.PageIds)
                {
                    return Proxy.ExecuteScript(CalcWindowId(), tabId, (long)0, NpPtr.Invalid, "getallids");

                }
                if (script != null && script == "raiseEvent")
                {
                    // raiseEvent expects args[1] as a string, args[2] as a bool sent as "true" or
                    // "false", and args[3] as a string.
                    return Proxy.ExecuteScript(CalcWindowId(), tabId, (long)0, NpPtr.Invalid, "raiseEvent", (string)args[1], (bool)args[2] ? "true" : "false", (string)args[3]);

                }
                if (script != null && script == "scrollToPoint")
                {
                    // scrollToPoint sends its two coordinates as text via ToString, so any
                    // argument type is accepted.
                    return Proxy.ExecuteScript(CalcWindowId(), tabId, (long)0, NpPtr.Invalid, "scrollToPoint",
                         args[1].ToString(), args[2].ToString());
                }
                if (script != null && script == "enableTransitions")
                {
                    return Proxy.ExecuteScript(CalcWindowId(), tabId, (long)0, NpPtr.Invalid, "enableTransitions");
                }
                if (script != null && script == "disableTransitions")
                {
                    return Proxy.ExecuteScript(CalcWindowId(), tabId, (long)0, NpPtr.Invalid, "disableTransitions");
                }
                if (script != null && script == "hidePositionFixed")
                {
                    return Proxy.ExecuteScript(CalcWindowId(), tabId, (long)0, NpPtr.Invalid, "hidePositionFixed");
                }
                if (script != null && script == "restorePositionFixed")
                {
                    return Proxy.ExecuteScript(CalcWindowId(), tabId, (long)0, NpPtr.Invalid, "restorePositionFixed");
                }
                // A generic script must be exactly one string argument; it is wrapped so that its
                // return value reaches the caller as a string.
                AssertArgumentTypes(new Type[] { typeof(string) }, args);
                return Proxy.ExecuteScript(CalcWindowId(), tabId, (long)0, NpPtr.Invalid,
                    FirefoxWebFlavor.GetJavascriptCallWrapper((string)((args != null ? args[0] : null) ?? ""))
                    );
            }
            if (name == "close")
            {
                AssertArgumentTypes(new Type[] { }, args);

                if (IsRootDisabled())
                    throw new Ranorex.RanorexException("Cannot close tag in browser when a modal dialog is open.");
                // The tab is closed through the proxy; a transport failure is taken as the tab
                // already being gone, and null is returned in every case.
                try
                {
                    firefoxProxy.CloseTab(CalcWindowId(), tabId);
                }
                catch (Ranorex.Core.Injection.Pipes.PipeTransportException)
                {
                    // Exception is thrown when the tab is removed from the firefoxProxy.
                    // In this case the exception is ignored, because everything is fine.
                    return null;
                }
                return null;
            }

            if(name == "enableaccessiblerenderer")
            {
                // Sends message 0x003D with wParam 0 and lParam 1 to every child window of the
                // root, aborting for hung windows and waiting at most 10 ms per window; the
                // callback returns true so enumeration continues to the end.
                Win.Win32.EnumChildWindows(rootHwnd, (h, s) =>
                {
                    Win.Win32.SendMessageWithTimeout(h, 0x003D, IntPtr.Zero, (IntPtr)1, Win.Win32.SendMessageTimeoutFuFlags.SmtoAbortIfHung, 10, out var _);
                    return true;
                }, null);
                return null;
            }

            throw new NotSupportedException("The operation is not supported.");
        }

        public override bool EnsureVisible()
        {
            try
            {
                // The root is brought forward first, even when the tab then turns out to be
                // unresolved or selection is refused.
                Win.Win32.BringToForeground(rootHwnd);
                var info = GetTabInfo();
                if (info == null)
                    return false;
                // An already selected tab needs no proxy call; otherwise it is selected only while
                // the root window is enabled.
                if (!info.Selected)
                {
                    if (IsRootDisabled())
                        return false;
                    firefoxProxy.SelectTab(CalcWindowId(), tabId);
                }
                return true;
            }
            catch (Exception)
            {
                // Any failure is reported as false instead of throwing.
                return false;
            }
        }

        public override void Focus()
        {
            Win.Win32.SetFocus(firefoxTabHwnd);
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            // Stays None unless an image map or option is hit at the end.
            refineMode = FindRefineMode.None;

            // Hidden windows and unselected tabs yield null, not an empty list.
            if (!Visible)
                return null;

            var retVal = new LinkedList<FlavorElement>();
            FirefoxWebFlavorElement frameElement = null;
            FirefoxWebFlavorElement parentElement = null;
            FirefoxWebFlavorElement lastAdded = null;

            double zoom = GetZoom();
            // Each round hit-tests inside the current frame, or the document on the first round,
            // and appends the returned lineage; it descends only while the last element is a
            // frame. For example, a point (500,300) in a rectangle at (100,100) with zoom 2
            // becomes (400,200) relative and is sent as (200,100).
            while (true)
            {
                var elemRect = frameElement != null ? frameElement.ElementRectangle : this.ElementRectangle;
                // A point outside the current rectangle returns null, discarding elements gathered
                // in earlier rounds.
                if (!elemRect.Contains(screenLocation))
                    return null;

                var applLocation = screenLocation;
                applLocation.Offset(-elemRect.X, -elemRect.Y);
                // For a frame whose FrameElementFrameId equals BlankFrameId, its own element id is
                // passed; otherwise the id comes from ToFramePtr, which is also called with null
                // on the first round.
                var frameId = frameElement != null && frameElement.FrameElementFrameId == NpPtr.BlankFrameId ? frameElement.ElemId : PluginOperations.ToFramePtr(frameElement);
                var npPtrs = Proxy.GetElementFromPoint(CalcWindowId(), TabId, frameId,
                    (int)(applLocation.X / zoom), (int)(applLocation.Y / zoom));

                if (npPtrs == null)
                    return null;

                lastAdded = null;
                foreach (var nptr in npPtrs)
                {
                    // Each pointer becomes the child of the previous element, so the list is one
                    // parent chain that continues across frame boundaries.
                    var flavorElem = new FirefoxWebFlavorElement(this, parentElement, frameElement, nptr);
                    parentElement = flavorElem;
                    retVal.AddLast(flavorElem);
                    lastAdded = flavorElem;
                }

                if (lastAdded == null)
                    break;

                // continue parsing the tree if it is a standard html frame.
                if (lastAdded.IsFrameElement)
                    frameElement = lastAdded;
                else
                    break;
            }
            // An image whose usemap value is longer than one character is dropped from the lineage
            // and the search is left to refine within the hierarchy.
            if (lastAdded != null && lastAdded.Tag == "img")
            {
                string usemap = Proxy.GetElementValue(lastAdded.ElemId, "usemap");
                if (!string.IsNullOrEmpty(usemap) && usemap.Length > 1)
                {
                    retVal.RemoveLast();
                    refineMode = FindRefineMode.SearchHierarchy;
                }
            }

            if (lastAdded != null)
            {
                // When a map or option is hit, the caller's search is widened with SearchAll.
                if (lastAdded.Tag == "map" || lastAdded.Tag == "option")
                    refineMode = FindRefineMode.SearchAll;
            }

            // The last element has to be removed if etype "option" was found, 
            // because this element doesn't exist in the dom tree
            if (retVal.Count > 0 && ((FirefoxWebFlavorElement)retVal.Last.Value).Tag == "option")
                retVal.RemoveLast();

            return retVal;
        }

        /// <summary>
        /// Gets the child lineage from UID.
        /// </summary>
        /// <param name="uidValue">The uid value.</param>
        /// <param name="result">The result.</param>
        public override LinkedList<FlavorElement> GetChildLineageFromUid(string uidValue, out UidFindResult result)
        {
            // Lookup starts at the document itself, with no parent frame.
            return FirefoxWebFlavor.GetElementFromUid(uidValue, this, null, out result);
        }

        public override IList<LinkedList<FlavorElement>> GetChildLineagesFromPath(
            RxPath path,
            int startIndex,
            bool findSingle,
            out int consumedSteps)
        {
            return PluginOperations.GetChildLineagesFromPath<FirefoxWebDocumentFlavorElement, FirefoxWebFlavorElement>(
                this,
                Proxy,
                (pd, pe, pfe, eleId) => new FirefoxWebFlavorElement(pd, pe, pfe, eleId),
                null,
                path,
                startIndex,
                findSingle,
                out consumedSteps);
        }

        public override bool SupportsNativePathSearch
        {
            get
            {
                // Native path search is offered only while the global WebFlavor setting enables
                // it.
                return WebFlavor.IsFromPathSearchEnabled;
            }
        }

        #endregion

        /// <summary>
        /// Reads the #ZOOM style as an invariant-culture number, so "1.25" gives 1.25; unparsable
        /// text or any proxy failure gives 1, meaning no scaling.
        /// </summary>
        internal double GetZoom()
        {
            try
            {
                double zoom;
                if (double.TryParse(
                    Proxy.GetElementStyle(CalcWindowId(), tabId, 0L, NpPtr.Invalid, "#ZOOM"),
                    System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out zoom))
                {
                    return zoom;
                }

                return 1;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        private bool IsRootDisabled()
        {
            // A disabled root window is what the navigation and close messages treat as an open
            // modal dialog.
            return (Win.Win32.GetWindowStyle(rootHwnd) & Win.Win32.WS_DISABLED) != 0;
        }

        protected override object[] GetRuntimeTokenValues()
        {
            int windowId = CalcWindowId();
            // The URL is added when the proxy answers; on any failure the token holds only the
            // window and tab ids, so its length is either three or two.
            try
            {
                var tabInfo = firefoxProxy.GetTabInfo(windowId, tabId);
                return new object[] { windowId, tabId, tabInfo.Url };
            }
            catch (Exception)
            {
                return new object[] { windowId, tabId };
            }
        }

        /// <summary>
        /// Gets the tab info.
        /// </summary>
        private TabWindowInfo GetTabInfo()
        {
            // The stored tab id is tried first; if the proxy does not know it, all windows are
            // scanned for the same window id and tab index. For example, if id 7 is unknown and
            // window 3 index 2 now has id 12, tabId becomes 12 and that info is returned.
            var windowId = CalcWindowId();
            var info = firefoxProxy.GetTabInfo(windowId, tabId);
            if (info != null)
                return info;
            foreach (var twinfo in firefoxProxy.GetAllWindows())
            {
                if (twinfo.WindowId == windowId && twinfo.Index == firefoxTabIndex)
                {
                    // Workaround: A new tabId has been assigned to existing tab
                    this.tabId = twinfo.Id;
                    return twinfo;
                }
            }
            // Null means no tab matched by either id or position.
            return null;
        }
    }
}
