/*
 * Wraps an Internet Explorer_Server or EdgeHTML document window as a "web" flavor element, holding
 * the window handle plus either an IWebBrowser2 or a bare IHTMLDocument2. Nearly every query goes
 * through RootDocument, which prefers the browser's document and otherwise uses the one passed in.
 * In Edge, or in IE with JS acceleration and document mode 9 or higher, validity, zoom, version
 * and path search call injected _rx_ JavaScript functions; other IE documents use COM and Win32
 * calls. Edge tab state lives in the shared cached field, which WebFlavor helpers fill through ref
 * parameters and which ElementRectangle, Visible, Browser and EnsureVisible then reuse. Point
 * hit-testing descends through nested frames, chaining WebFlavorElement ancestors into one
 * lineage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
    ///<summary>
    /// Represents the flavor-specific implementation for web documents.
    ///</summary>
    public class WebDocumentFlavorElement : FlavorElement
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Window handle of the document; it drives focus, visibility walks, identity in IsEqual
        /// and the runtime tokens.
        /// </summary>
        private readonly IntPtr ieHandle = IntPtr.Zero;

        /// <summary>
        /// WebDocumentRule passes either a browser or a document here, with null for the other;
        /// RootDocument reads the browser first when it is set.
        /// </summary>
        private readonly SHDocVw.IWebBrowser2 browserInterface = null;
        private readonly mshtml.IHTMLDocument2 browserDocumentInterface = null;
        /// <summary>
        /// Null until WebFlavor.GetSpartanContentRectangle, IsEdgeTabSelected or
        /// UpdateSelectedTabCache fills it through ref; Browser returns null for Edge while it is
        /// empty.
        /// </summary>
        private CachedEdgeTab cached;

        /// <summary>
        /// Set once in the constructor from the owning process name and never changed afterwards.
        /// </summary>
        private bool isEdge;
        /// <summary>
        /// Stays false for Edge, when JS acceleration is disabled, or when documentMode does not
        /// parse to a number of at least 9.
        /// </summary>
        private bool isSaneDocumentMode;
        /// <summary>
        /// Re-resolved by Browser whenever it is null or no longer valid.
        /// </summary>
        private Form cachedIeForm;

        internal WebDocumentFlavorElement(IntPtr ieHandle, SHDocVw.IWebBrowser2 browser, mshtml.IHTMLDocument2 browserDocument)
            : base("web")
        {
            browserInterface = browser;
            browserDocumentInterface = browserDocument;
            this.ieHandle = ieHandle;
            // A process named MicrosoftEdgeCP in any letter case marks the document as Edge.
            isEdge = new Win32FlavorElement(ieHandle).ProcessName.ToLowerInvariant() == "microsoftedgecp";

            // Example: JS acceleration enabled and a documentMode of 11 gives true; a documentMode
            // of 8 gives false; with acceleration disabled the check is skipped and the flag keeps
            // its default of false.
            if (!isEdge && Core.Configuration.Current.Get<bool>("plugins.web.EnableJsAcceleration"))
            {
                // The as-cast yields null when the document does not implement IHTMLDocument6,
                // which leaves the flag false.
                var doc = (browserDocument ?? browser.Document) as IHTMLDocument6;
                int version;
                isSaneDocumentMode = (doc != null && int.TryParse(doc.documentMode.ToString(), out version) && version >= 9);
            }
        }

        /// <summary>
        /// Returns an empty rectangle when the root window is minimized. Otherwise it returns the
        /// client screen rectangle of the handle, except for a zero-size handle that has a bare
        /// document, where the content rectangle is taken from the cached Edge tab.
        /// </summary>
        public override Rectangle ElementRectangle
        {
            get
            {
                if (Win32.IsIconic(Win32.GetAncestor(ieHandle, Win32.GetAncestorFlag.GetRoot)))
                {
                    return Rectangle.Empty;
                }

                var rect = Win32.GetClientScreenRectangle(ieHandle);

                //
                // Rectangle for EdgeHtml document
                // - try to get dimensions from DOM
                // - if that hasn't worked and the window is minimized, return empty
                // - otherwise return the dimensions from the WIN32 window
                if (rect.Width == 0 && rect.Height == 0 && browserDocumentInterface != null)
                {
                    if (Visible == false)
                    {
                        return Rectangle.Empty;
                    }

                    // Passing cached by ref lets WebFlavor fill or refresh the tab cache that
                    // Visible, Browser and EnsureVisible also read.
                    return WebFlavor.GetSpartanContentRectangle(ref cached);
                }

                return rect;
            }
        }

        public override bool IsClientRectangle
        {
            get { return false; }
        }

        public override bool Enabled
        {
            get { return true; }
        }

        //
        // Win32 handle will receive the focus, not the web document so we need to resolve the web handle
        // since the FlavorElement instance gets recycled for native element. second entry without flavor.
        // For doc it does not matter, but still used for MSAA browser doc element.
        // For EdgeHtml, we need this, to detect mouse over over element when the wrong flavor element is used to focus.
        public override bool HasFocus
        {
            get { return Win32.GetFocus() == ieHandle; }
        }

        /// <summary>
        /// False once the window is gone. In JS mode the _rx_ping call must return non-null;
        /// otherwise it is enough that reading RootDocument succeeds. Any exception counts as
        /// invalid and is only logged at debug level.
        /// </summary>
        public override bool Valid
        {
            get
            {
                if (!Win32.IsWindow(ieHandle))
                {
                    return false;
                }

                try
                {
                    if (IsEdgeOrSaneDocumentMode)
                    {
                        // _rx_ping returns something to check whether any custom Ranorex JS is available in the DOM
                        return (WebFlavorElement.CallJsFunctionInternal(null, RootDocument, "_rx_ping", new object[] {}, true) != null);
                    }
                    
                    // Reading the property forces a COM call, which throws if the document can no
                    // longer be reached.
                    _ = RootDocument;
                    return true;
                }
                catch (System.Exception e)
                {
                    logger.Debug(() => "Webdocument is Invalid: " + e);
                    return false;
                }
            }
        }

        /// <summary>
        /// Checks, in order: every window between the handle and its root must have WS_VISIBLE; the
        /// root must not be minimized; a non-Edge root must itself have WS_VISIBLE; an Edge
        /// document must be in the selected tab; and an ms-appx: page follows its browser form. If
        /// none of these decides, the document counts as visible.
        /// </summary>
        public override bool Visible
        {
            get
            {
                var ie = Win32.GetAncestor(ieHandle, Win32.GetAncestorFlag.GetRoot);

                var hwnd = ieHandle;
                // The walk stops at the root or at a zero handle, so the root's own style is never
                // tested here; the checks below handle it.
                while ((hwnd = Win32.GetAncestor(hwnd, Win32.GetAncestorFlag.GetParent)) != IntPtr.Zero && hwnd != ie)
                {
                    if ((Win32.GetWindowStyle(hwnd) & Win32.WS_VISIBLE) == 0)
                    {
                        return false;
                    }
                }

                if (Win32.IsIconic(ie))
                {
                    return false;
                }

                // Edge skips the root style test and relies on the tab check below instead.
                if (!isEdge && (Win32.GetWindowStyle(ie) & Win32.WS_VISIBLE) == 0)
                {
                    return false;
                }

                //
                // For EdgeHtml:
                // - IE root window is always visible regardless of actual selected tab, so we need to find out if the tab is selected.
                // - Only if Edge is not the active window and if the tabs flyout thing is open, Win32.GetAncestor is able to find window.visible = false
                // - In tablet mode, tabs are always fully minimized to the left, so window coordinates are correct but the tab does not actually exist.
                //
                if (isEdge)
                {
                    using (new CacheSessionContext())
                    {
                        // The domain or file path is passed as a method group, so WebFlavor only
                        // evaluates it when it needs it.
                        bool isTabSelected = WebFlavor.IsEdgeTabSelected(Title, GetDocumentDomainOrFilePath, ref cached);
                        if (!isTabSelected)
                        {
                            var browser = Browser;
                            if (browser != null)
                            {
                                Element tab;
                                // When the tab is not selected but no TabsList can be found in the
                                // browser, the document is treated as visible. When a TabsList
                                // exists, an unselected tab is reported as hidden.
                                return !browser.TryFindSingle("list[@automationid='TabsList']", out tab);
                            }
                        }
                        return isTabSelected;
                    }
                }

                // For ms-appx: documents the browser form's visibility decides; without a form,
                // the method falls through to true.
                if (Url?.StartsWith("ms-appx:") == true)
                {
                    var form = Browser;
                    if (form != null)
                    {
                        return form.Visible;
                    }
                }

                return true;
            }
        }

        public override bool IsUidDomainRoot
        {
            get { return true; }
        }

        internal IntPtr IeHandle
        {
            get { return ieHandle; }
        }

        internal bool IsEdge
        {
            get { return isEdge; }
        }

        /// <summary>
        /// Gate for every injected _rx_ JavaScript call in this class; when false, the COM and
        /// Win32 paths are used instead.
        /// </summary>
        internal bool IsEdgeOrSaneDocumentMode
        {
            get { return isSaneDocumentMode || isEdge; }
        }

        /// <summary>
        /// Casts the root document to IHTMLDocument3 to reach its documentElement.
        /// </summary>
        internal mshtml.IHTMLElement RootElement
        {
            get { return (RootDocument as mshtml.IHTMLDocument3).documentElement; }
        }

        /// <summary>
        /// With a browser interface, the document is read from it on every access; otherwise the
        /// document given at construction is returned.
        /// </summary>
        internal mshtml.IHTMLDocument2 RootDocument
        {
            get { return browserInterface != null ? browserInterface.Document as mshtml.IHTMLDocument2 : browserDocumentInterface; }
        }

        /// <summary>
        /// Returns null instead of throwing when the document cannot be read.
        /// </summary>
        internal string Title
        {
            get
            {
                try
                {
                    return RootDocument.title;
                }
                catch (System.Exception)
                {
                    return null;
                }
            }
        }

        internal string Url
        {
            get
            {
                try
                {
                    return RootDocument.url;
                }
                catch (System.Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns "invalid" on any exception, so callers always get a string, even when the
        /// document is unreachable.
        /// </summary>
        internal string ReadyState
        {
            get
            {
                try
                {
                    return RootDocument.readyState;
                }
                catch (System.Exception)
                {
                    return "invalid";
                }
            }
        }

        /// <summary>
        /// Edge resolves the form from the cached tab window. IE searches for the root window's
        /// form and keeps it in cachedIeForm until that form becomes invalid.
        /// </summary>
        internal Form Browser
        {
            get
            {
                if (isEdge)
                {
                    return GetWinAppForDocument();
                }

                if (cachedIeForm == null || !cachedIeForm.Valid)
                {
                    cachedIeForm = GetBrowserForm(ieHandle);
                }

                return cachedIeForm;
            }
        }

        private Form GetWinAppForDocument()
        {
            return cached?.Window.As<Form>();
        }

        /// <summary>
        /// Returns the outerHTML of the document element, so the html tag itself is included; a
        /// COMException gives null.
        /// </summary>
        internal virtual string InnerHtml
        {
            get
            {
                try
                {
                    return RootElement.outerHTML;
                }
                catch (COMException)
                {
                    return null;
                }
            }
        }

        protected internal override bool DontCache
        {
            get { return true; }
        }

        /// <summary>
        /// Every document reports the Container role and the single capability "webdocument".
        /// </summary>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Container;

            //No applicable capabilities found. Use only the default one.
            capabilities = new string[] { "webdocument" };
            preferredCap = "webdocument";
        }

        /// <summary>
        /// Dispatches on the attribute name and returns null for unknown names. Caption applies
        /// only to Container elements and turns an empty title into null. Fullscreen needs a
        /// browser interface, and read failures also give null. Browserversion asks the injected
        /// script in Edge; in IE it appends ".noaddon" to WebFlavor.GetIEVersion, so a version of
        /// 11 gives "11.noaddon". Processid is the owning process of the document window.
        /// </summary>
        public override object GetAttributeValue(Element element, string name)
        {
            if (element.Role == Role.Container && name == "caption")
            {
                var title = Title;
                return string.IsNullOrEmpty(title) ? null : title;
            }

            if (name == "pageurl")
            {
                return Url;
            }

            if (name == "domain")
            {
                return WebFlavor.GetDomainFromUrl(Url);
            }

            if (name == "path")
            {
                return WebFlavor.GetPathFromUrl(Url);
            }

            if (name == "page")
            {
                return WebFlavor.GetPageFromUrl(Url);
            }

            if (name == "state")
            {
                return this.ReadyState;
            }

            if (name == "fullscreen")
            {
                if (browserInterface != null)
                {
                    try
                    {
                        return browserInterface.TheaterMode;
                    }
                    catch (System.Exception)
                    {
                        //ignore - will return null at the end of the method
                    }
                }

                return null;
            }

            if (name == "browser")
            {
                return Browser;
            }

            if (name == "browsername")
            {
                return isEdge ? "Edge" : "IE";
            }

            if (name == "browserversion")
            {
                return isEdge ? WebFlavorElement.CallJsFunctionInternal(null, RootDocument, "_rx_get_edge_version", new object[] {}, true) : WebFlavor.GetIEVersion() + ".noaddon";
            }

            if (name == "handle")
            {
                return ieHandle;
            }

            if (name == "zoom")
            {
                return GetZoom();
            }

            if (name == "processname")
            {
                return WebFlavor.GetIEProcessName();
            }

            if (name == "processid")
            {
                int pid = 0;
                Win32.GetWindowThreadProcessId(ieHandle, out pid);
                return pid;
            }

            return null;
        }

        /// <summary>
        /// Only pageurl and fullscreen can be set; every other name throws NotSupportedException,
        /// and fullscreen also throws when there is no browser interface.
        /// </summary>
        public override void SetAttributeValue(Element element, string name, object value)
        {
            if (name == "pageurl")
            {
                AssertArgumentType(typeof(string), value);

                mshtml.IHTMLDocument2 doc = this.RootDocument;

                try
                {
                    if (browserInterface != null)
                    {
                        // The remaining Navigate arguments are passed by reference: the flags are
                        // 0 and the other optional values are null.
                        object dummy = 0;
                        object dummyObj = null;
                        browserInterface.Navigate((string)value, ref dummy, ref dummyObj, ref dummyObj, ref dummyObj);
                    }
                    else
                    {
                        //Do a normal navigate and use the URL property as fallback (MSDN)
                        doc.parentWindow.navigate((string)value);
                    }
                }
                catch (System.Exception)
                {
                    // Any navigation failure falls back to assigning the document's url property.
                    doc.url = value as string;
                }

                return;
            }

            if (name == "fullscreen")
            {
                AssertArgumentType(typeof(bool), value);

                if (browserInterface != null)
                {
                    browserInterface.TheaterMode = (bool)value;
                    return;
                }

                throw new NotSupportedException("Setting the full screen mode only works with" +
                        " browser-based web documents.");
            }

            throw new NotSupportedException("The operation is not supported.");
        }

        /// <summary>
        /// Supported actions are gethtml, executescript, close and resetzoom; any other name throws
        /// NotSupportedException.
        /// </summary>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            if (name == "gethtml")
            {
                AssertArgumentTypes(new Type[] { }, args);
                return this.InnerHtml;
            }

            if (name == "executescript")
            {
                // Special case: a raiseEvent/onSelectChange call uses args[3] as an element id and
                // fires a change event on that element instead of running args[0] as script.
                if ((string)args[0] == "raiseEvent" && (string)args[1] == "onSelectChange")
                {
                    var optionFriendlyName = (string)args[3];

                    // The id is formatted into a single-quoted getElementById call. The script
                    // dispatches an HTMLEvents change event where createEvent exists and falls
                    // back to fireEvent('onchange') otherwise.
                    return WebFlavor.ExecuteUserScript(
                        string.Format(CultureInfo.InvariantCulture, "var element = window.document.getElementById('{0}'); window.document.createEvent " +
                            "? element.dispatchEvent((e = window.document.createEvent('HTMLEvents'), e.initEvent('change', true, false), e)) " +
                            " : element.fireEvent('onchange');", optionFriendlyName), this.RootDocument);
                }

                AssertArgumentTypes(new Type[] { typeof(string) }, args);
                // Any other script must be exactly one string argument.
                return WebFlavor.ExecuteUserScript((string)args[0], this.RootDocument);
            }

            if (name == "close")
            {
                AssertArgumentTypes(new Type[] { }, args);

                // Close quits the browser through its interface when one exists. Edge first tries
                // to close only the matching tab and closes the whole browser form if that fails.
                // Documents with neither throw.
                if (browserInterface != null)
                {
                    browserInterface.Quit();
                }
                else if (IsEdge)
                {
                    EnsureVisible();

                    // Waits 100 ms between activating the window and looking up the tab to close.
                    Delay.Ms(100);
                    var topLevelHandle = Win32.GetAncestor(ieHandle, Win32.GetAncestorFlag.GetRoot);
                    if (!WebFlavor.CloseSpartanTab(topLevelHandle, Title, () => WebFlavor.GetDomainFromUrl(Url)))
                    {
                        Browser.Close();
                    }
                }
                else
                {
                    throw new NotSupportedException("This method only works with browser-based web documents.");
                }

                return null;
            }

            if (name == "resetzoom")
            {
                if (browserInterface != null)
                {
                    // Resetting zoom sends optical zoom 100 without prompting, which is only
                    // possible through a browser interface.
                    object zoom = 100;
                    object dummy = null;
                    browserInterface.ExecWB(SHDocVw.OLECMDID.OLECMDID_OPTICAL_ZOOM, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref zoom, ref dummy);
                }
                else
                {
                    throw new NotSupportedException("This method only works with browser-based web documents.");
                }

                return null;
            }

            throw new NotSupportedException("The operation is not supported.");
        }

        /// <summary>
        /// ms-appx: pages only need their form made visible. Otherwise IE brings the root window to
        /// the foreground, while Edge fills the tab cache if it is empty and shows the cached
        /// window. Both then select the document's tab. The method always returns true.
        /// </summary>
        public override bool EnsureVisible()
        {
            string url = Url;
            if (url != null && url.StartsWith("ms-appx:"))
            {
                Form winform = Browser;
                if (winform != null)
                {
                    winform.EnsureVisible();
                    return true;
                }
            }

            IntPtr ieTopHwnd = Win32.GetAncestor(ieHandle, Win32.GetAncestorFlag.GetRoot);
            if (!isEdge)
            {
                Win32.BringToForeground(ieTopHwnd);
            }
            else
            {
                if (cached == null)
                {
                    WebFlavor.UpdateSelectedTabCache(Title, GetDocumentDomainOrFilePath, ref cached);
                }

                cached?.Window.EnsureVisible();
            }

            WebFlavor.SelectIeTab(ieTopHwnd, ieHandle, Title, Url, isEdge);
            return true;
        }

        public override void Focus()
        {
            Win32.SetFocus(ieHandle);
        }

        /// <summary>
        /// Returns null when the point is outside the window or the window is hidden. Otherwise the
        /// point is divided by the zoom, and each pass hit-tests the current document, prepends the
        /// ancestors of the hit element, and descends into a frame or HTC document when one was
        /// hit. Example: in Edge at zoom 1.25, with the document origin at (100,80), the screen
        /// point (500,400) becomes (400,320), the origin becomes (80,64), and elementFromPoint gets
        /// (320,256).
        /// </summary>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;
            LinkedList<FlavorElement> lineage = new LinkedList<FlavorElement>();
            Rectangle rect;
            bool isWindowVisible = true;

            logger.Trace(() => "FromPoint: at " + screenLocation);

            Win32.GetWindowRect(ieHandle, out rect);

            if (rect.Width == 0 && rect.Height == 0)
            {
                //
                // For EdgeHtml HTML elements, we use ElementRectangle to determine if the item was clicked
                // Reason: Win32.GetWindowRect(ieHandle, out rect) will return 0,0,0,0 for them.
                rect = this.ElementRectangle;

                logger.Trace(() => "FromPoint: spartan rect " + rect);

                //
                // ..and the Visible property for EdgeHtml
                // otherwise, GetWindowStyle() will return some 0 value (Win32Exception)
                isWindowVisible = Visible;
            }
            else
            {
                //
                // Get visibility status - this is needed for multiple cases.
                // Calling it here *before* "if(rect.Contains...)" makes sure it is called at least once BEFORE something happens.
                // (in IE: element is moved into view, in Edge: document is unloaded)
                //
                isWindowVisible = Visible;
            }

            logger.Trace(() => "FromPoint: check location");
            if (!rect.Contains(screenLocation))
            {
                return null;
            }

            logger.Trace(() => "FromPoint: check visible");
            if (!isWindowVisible)
            {
                return null;
            }

            // Zoom is read once and reused for every frame level.
            double zoom = GetZoom();
            logger.Trace(() => "FromPoint: zoom is " + zoom);

            // The casts truncate, so fractional coordinates round toward zero.
            Point zoomedScreenLocation = new Point((int)(((double)screenLocation.X) / zoom), (int)(((double)screenLocation.Y) / zoom));

            try
            {
                var mainDoc = RootDocument;
                var wnd = (mshtml.IHTMLWindow3)mainDoc.parentWindow;

                // Frames are handled as documents on the dom
                // Using the glue rule to find the actual HTML document does not guarantee that the element
                // at the current location is correct. Start with the WebDocument's window
                // and follow the down the frames collection
                WebFlavorElement parentFrameElement = null;
                // Set when the hit element is neither a frame nor an HTC host, which ends the loop
                // after the current pass.
                bool hasInvalidParentFrame = false;
                // Set after descending into a nested document, so the next pass drops the first
                // entry it collects.
                bool hasNestedFrameRemoval = false;
                while (!hasInvalidParentFrame)
                {
                    logger.Trace(() => "FromPoint: begin frame loop");
                    LinkedList<FlavorElement> currentLocationAdds = new LinkedList<FlavorElement>();

                    Point htmlWindowPos;
                    if (parentFrameElement != null)
                    {
                        // Inside a frame, the frame element's screen rectangle, scaled by the
                        // zoom, gives the document origin.
                        var currentFrameRect = parentFrameElement.ElementRectangle;
                        htmlWindowPos = currentFrameRect.Location;
                        htmlWindowPos = new Point((int) (htmlWindowPos.X/zoom), (int) (htmlWindowPos.Y/zoom));
                    }
                    else if (isEdge == false)
                    {
                        // Top-level IE documents take their origin from the window's screenLeft
                        // and screenTop.
                        htmlWindowPos = GetWindowPos(wnd, parentFrameElement);
                    }
                    else
                    {
                        var eRect = ElementRectangle;
                        var eOrigin = eRect.Location;

                        htmlWindowPos = new Point((int) (eOrigin.X/zoom), (int) (eOrigin.Y/zoom));
                    }

                    var element = mainDoc.elementFromPoint(zoomedScreenLocation.X - htmlWindowPos.X,
                        zoomedScreenLocation.Y - htmlWindowPos.Y);

                    logger.Trace(() => "FromPoint: htmlwindowpos=" + htmlWindowPos);
                    if (element == null)
                    {
                        // A null hit discards everything collected so far, including outer frames.
                        return null;
                    }

                    logger.Trace(() => "FromPoint: element was not null");
                    if (!(element is mshtml.IHTMLElement2))
                    {
                        // Non-IHTMLElement2 hits and embedded Winforms controls both end the
                        // search with SearchAll refinement and no lineage.
                        refineMode = FindRefineMode.SearchAll;
                        return null;
                    }

                    // Don't return the Winforms control as the deepest element.
                    if (WebFlavor.IsWinformsEmbed(element))
                    {
                        refineMode = FindRefineMode.SearchAll;
                        return null;
                    }

                    var flavorElement = element;
                    while (flavorElement != null)
                    {
                        // Walking parentElement and prepending each wrapper leaves the outermost
                        // element first and the hit element last.
                        WebFlavorElement child = new WebFlavorElement(flavorElement,
                            mainDoc, this, parentFrameElement);
                        currentLocationAdds.AddFirst(child);
                        logger.Trace(() => "FromPoint: added element child to lineage tag:" + child.Tag);
                        flavorElement = flavorElement.parentElement;
                    }

                    // remove the last frame element that was added in last frame interation
                    // because it's not visible and hence can never be an active child element
                    if (hasNestedFrameRemoval)
                    {
                        currentLocationAdds.RemoveFirst();
                        hasNestedFrameRemoval = false;
                    }

                    // The hit element is the last entry, so after descending it becomes the parent
                    // frame for the elements of the next document.
                    if (element is mshtml.IHTMLFrameBase2)
                    {
                        mainDoc =
                            ComUtil.GetDocumentElementFromFrameElement((mshtml.IHTMLFrameBase2) element).document as
                                mshtml.IHTMLDocument2;
                        wnd = mainDoc.parentWindow as mshtml.IHTMLWindow3;
                        hasNestedFrameRemoval = true;
                        if (currentLocationAdds.Count > 0)
                        {
                            parentFrameElement = currentLocationAdds.Last.Value as WebFlavorElement;
                        }
                    }
                    else if (!WebFlavor.IsMappedHtmlTag(element))
                    {
                        // Unmapped tags may host an HTC document; if one exists the search
                        // descends into it like a frame, otherwise the loop ends.
                        var frameElement = WebFlavor.GetHtmlHtcDocumentElement(element);
                        if (frameElement != null)
                        {
                            // Only mainDoc changes here; wnd keeps pointing at the previous
                            // window.
                            mainDoc = frameElement.document as mshtml.IHTMLDocument2;
                            hasNestedFrameRemoval = true;
                            if (currentLocationAdds.Count > 0)
                            {
                                parentFrameElement = currentLocationAdds.Last.Value as WebFlavorElement;
                            }
                        }
                        else
                        {
                            hasInvalidParentFrame = true;
                        }
                    }
                    else
                    {
                        hasInvalidParentFrame = true;
                    }

                    foreach (FlavorElement tmpChild in currentLocationAdds)
                    {
                        lineage.AddLast(tmpChild);
                    }
                }

                // If an exception is thrown before this line, the html element is not removed.
                lineage.RemoveFirst(); // Remove HtmlHtmlElement since the window will provide this
            }
            catch (UnauthorizedAccessException uax)
            {
                logger.Trace(() => "FromPoint: Unexpected UAEX: " + uax);
            }
            catch (COMException cex)
            {
                logger.Trace(() => "FromPoint: Unexpected CEX: " + cex);
            }
            catch (System.Exception e)
            {
                logger.Warn("Unexpected error in GetChildLineageFromPoint():" + e);
            }

            //
            // Set lineage Refine mode to Clicker if last flavor element is a combobox,
            // so the logic knows how to activate the combo box
            //
            if (lineage.Last != null)
            {
                WebFlavorElement lastInLineage = lineage.Last.Value as WebFlavorElement;
                if (lastInLineage != null &&
                    (lastInLineage.Tag == "select"))
                {
                    refineMode = FindRefineMode.SearchHierarchy;
                }
            }

            if (lineage != null)
            {
                logger.Trace(() => "FromPoint: lineage has " + lineage.Count + " elements");
            }
            else
            {
                logger.Trace(() => "FromPoint: lineage is null");
            }

            return lineage;
        }

        /// <summary>
        /// Searches only documents whose readyState is complete or interactive; any other state
        /// gives Failed and null.
        /// </summary>
        public override LinkedList<FlavorElement> GetChildLineageFromUid(string uidValue, out UidFindResult result)
        {
            var doc = RootDocument as mshtml.IHTMLDocument3;
            string readyState = RootDocument.readyState;

            if (readyState == "complete" || readyState == "interactive")
            {
                LinkedList<FlavorElement> lineage = WebFlavor.GetDocumentChildLineageFromUid(uidValue, 
                    doc, this, null, out result);

                return lineage;
            }

            result = UidFindResult.Failed;
            return null;
        }

        /// <summary>
        /// Two documents are equal when they share a window handle. An html WebFlavorElement is
        /// equal when its document has the same URL as this document. Any exception gives false.
        /// </summary>
        public override bool IsEqual(FlavorElement flavorElem)
        {
            try
            {
                if (flavorElem == this)
                {
                    return true;
                }

                if (flavorElem is WebDocumentFlavorElement)
                {
                    var element = flavorElem as WebDocumentFlavorElement;
                    return element == this || element.ieHandle == ieHandle;
                }

                if (flavorElem is WebFlavorElement)
                {
                    var element = flavorElem as WebFlavorElement;
                    return element.Tag == "html" && (element.HtmlElement.document as mshtml.IHTMLDocument2).url == this.RootDocument.url;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Native path search requires the injected script and must also be enabled in WebFlavor.
        /// </summary>
        public override bool SupportsNativePathSearch => IsEdgeOrSaneDocumentMode && WebFlavor.IsFromPathSearchEnabled;

        public override IList<LinkedList<FlavorElement>> GetChildLineagesFromPath(RxPath path, int startIndex, bool findSingle, out int consumedSteps)
        {
            return GetChildLineagesFromPathInternal(RootDocument, null, path, startIndex, findSingle, out consumedSteps);
        }
        
        /// <summary>
        /// Returns null with zero consumed steps when the script is unavailable. Steps are counted
        /// until an unsupported node name, which is not consumed, or a potentially dangling node
        /// name, which is consumed and then stops the count. Example: with startIndex 1 and steps
        /// div, span, then an unsupported step, consumedSteps is 2 and the slice covers div and
        /// span.
        /// </summary>
        internal IList<LinkedList<FlavorElement>> GetChildLineagesFromPathInternal(mshtml.IHTMLDocument2 doc, WebFlavorElement parentFrameElement, RxPath path, int startIndex, bool findSingle, out int consumedSteps)
        {
            consumedSteps = 0;

            if (!IsEdgeOrSaneDocumentMode)
            {
                return null;
            }

            // First determine how many of the nodes we can handle via JS
            for (int i = startIndex; i < path.LocationSteps.Count; i++)
            {
                var nodeTestName = path.LocationSteps[i].NodeTestName;
                if (WebFlavor.UnsupportedFromPathNodeNames.Contains(nodeTestName))
                {
                    // this is handled via normal lineage search
                    break;
                }

                consumedSteps++;

                if (WebFlavor.PotentiallyDanglingNodeNames.Contains(nodeTestName))
                {
                    // this is handled via normal lineage search
                    break;
                }
            }

            // An empty or whitespace-only slice, such as when the first step is unsupported,
            // returns null without calling the script.
            var pathString = path.Slice(startIndex, consumedSteps).ToResolvedString();
            if (string.IsNullOrWhiteSpace(pathString))
            {
                return null;
            }

            try
            {
                var candidates = new List<LinkedList<FlavorElement>>();

                // The script returns an iterator object; each string item starts a new candidate
                // lineage, and each element item is appended to the current one.
                var result = WebFlavorElement.CallJsFunctionInternal(null, doc, "_rx_get_lineage_from_path", new object[]
                {
                    pathString,
                    null,
                    findSingle
                }, true);

                var currentLineage = new LinkedList<FlavorElement>();
                while (true)
                {
                    // Members of the returned script object are called late-bound through
                    // reflection.
                    var item = result.GetType().InvokeMember("next", BindingFlags.InvokeMethod | BindingFlags.Instance, null, result, null);
                    // A null or DBNull item ends the iteration.
                    if (item == null || item is DBNull)
                    {
                        break;
                    }

                    if (item is string)
                    {
                        currentLineage = new LinkedList<FlavorElement>();
                        candidates.Add(currentLineage);
                    }
                    else
                    {
                        var element = new WebFlavorElement(item as mshtml.IHTMLElement, doc, this, parentFrameElement);
                        currentLineage.AddLast(element);
                    }
                }

                // The dangling flag is read before the script object is released, and the object
                // is not used after the release.
                var dangling = (bool)result.GetType().InvokeMember("dangling", BindingFlags.GetProperty | BindingFlags.Instance, null, result, null);
                Marshal.FinalReleaseComObject(result);

                if (dangling)
                {
                    // A dangling result only yields candidates when findSingle is set and the last
                    // lineage is not empty; otherwise it returns null, keeping consumedSteps as
                    // counted.
                    if (!findSingle || currentLineage.Count == 0)
                    {
                        // we didn't find the dangling element - this must be the last remaining step, so we could have reached the end.
                        // so we need to return null to say "we didn't find it", but also tell the caller that we know it's not there.
                        return null;
                    }

                    // we found the element - there might be more nodes in the path, but those will be checked by the outer logic.
                }

                return candidates;
            }
            catch (Exception e)
            {
                logger.Warn(e, "GetChildLineagesFromPath failed");
                // Resetting the count on failure tells the caller that no steps were handled here.
                consumedSteps = 0;
                return null;
            }
        }

        /// <summary>
        /// Looks up the form from the root ancestor's handle, matching either handle or
        /// framehandle; it returns null when there is no root or no match.
        /// </summary>
        internal static Form GetBrowserForm(IntPtr ieHandle)
        {
            var parentWindow = Win32.GetAncestor(ieHandle, Win32.GetAncestorFlag.GetRoot);
            if (parentWindow != IntPtr.Zero)
            {
                // During recording of a standard web document, we must use framehandle here, how surprising...
                string path = string.Format(CultureInfo.InvariantCulture, "/form[@handle='{0}' or @framehandle='{0}']",
                    parentWindow);
                Element browserElem;
                if (ElementEngine.Instance.RootElement.TryFindSingle(path, out browserElem))
                {
                    return Form.FromElement(browserElem);
                }
            }

            return null;
        }
        
        /// <summary>
        /// Outside JS mode the zoom is deviceXDPI divided by logicalXDPI, e.g. 120 / 96 = 1.25. A
        /// missing screen or any exception gives 1.
        /// </summary>
        internal double GetZoom()
        {
            try
            {
                if (IsEdgeOrSaneDocumentMode)
                {
                    return GetZoomViaJs();
                }

                IHTMLScreen2 screen = RootDocument.parentWindow.screen as IHTMLScreen2;
                return screen != null ? ((double)screen.deviceXDPI / (double)screen.logicalXDPI) : 1;
            }
            catch (Exception e)
            {
                logger.Debug(() => "Failed to get IHTMLScreen2 from document: " + e);
                return 1;
            }
        }

        /// <summary>
        /// Accepts a double or an integer from the script; any other result, including null, gives
        /// 1.
        /// </summary>
        internal double GetZoomViaJs()
        {
            var result = WebFlavorElement.CallJsFunctionInternal(null, RootDocument, "_rx_get_zoom", new object[] {}, true);
            if (result is double)
            {
                return (double) result;
            }

            if (result is int)
            {
                return (int) result;
            }

            return 1;
        }
        
        /// <summary>
        ///   Returns the token values of the flavor element.
        ///   Element tokens are used, for example, to find out, when the FindResult
        ///   has been outdated and has to be refreshed. So the token values of an flavor
        ///   element must change, when the element reference does not point to the same
        ///   control.
        /// </summary>
        /// <returns>The runtime token values. Example: handle, caption</returns>
        protected override object[] GetRuntimeTokenValues()
        {
            // A change of title or URL on the same window therefore makes earlier find results
            // count as outdated.
            return new object[] { ieHandle, Title, Url };
        }
        
        /// <summary>
        /// Normally uses the window's screen position. When that throws, it falls back to the
        /// parent frame element's rectangle or, without one, to the document window's rectangle.
        /// </summary>
        private Point GetWindowPos(mshtml.IHTMLWindow3 wnd, WebFlavorElement currentParentFrameElement)
        {
            // use the IHTMLWIndow3 object in most cases for the lineage (nested frames)
            try
            {
                return new Point(wnd.screenLeft, wnd.screenTop);
            }
            catch (Exception)
            {
                if (currentParentFrameElement != null)
                {
                    var rect = currentParentFrameElement.ElementRectangle;
                    return rect.Location;
                }

                Rectangle rectangle;
                Win32.GetWindowRect(ieHandle, out rectangle);
                return rectangle.Location;
            }
        }
        
        private string GetDocumentDomainOrFilePath()
        {
            var domain = WebFlavor.GetDomainFromUrl(Url);
            if (!string.IsNullOrWhiteSpace(domain))
            {
                return domain;
            }

            // fall back to file path if we couldn't obtain a domain
            return Url.Replace("file://", String.Empty);
        }
    }
}
