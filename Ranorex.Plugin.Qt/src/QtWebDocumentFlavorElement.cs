/*
 * Exposes the root DOM document of a Qt WebKit view as a "qtweb" flavor element. Geometry,
 * validity, focus and visibility come from the wrapped web view element. Document values such as
 * title, URL parts, HTML and zoom are read through the WebKit proxy, keyed by the view id.
 * Attributes and actions that are not handled here are forwarded to the web view.
 * GetChildLineageFromPoint walks from the document down through nested frames, asking the proxy
 * for the element chain under a point and building QtWebFlavorElements that name this document as
 * their parent document.
 */
using Ranorex.Core;
using Ranorex.QtInjector;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Ranorex.Plugin
{
    public class QtWebDocumentFlavorElement : FlavorElement
    {
        /// <summary>
        /// itemId is the web view id passed to every document query on the proxy; webView supplies
        /// geometry and handles unhandled attributes and actions.
        /// </summary>
        internal QtWebDocumentFlavorElement(IQtWebKitAutomation webkitProxy, long itemId, FlavorElement webView)
            : base("qtweb")
        {
            this.webkitProxy = webkitProxy;
            webViewId = itemId;
            this.webView = webView;
        }

        public IQtWebKitAutomation WebKitProxy
        {
            get { return webkitProxy; }
        }

        public override bool IsClientRectangle
        {
            get { return false; }
        }

        public override Rectangle ElementRectangle
        {
            get { return webView.ElementRectangle; }
        }

        public override bool Enabled
        {
            get { return webView.Enabled; }
        }

        public override bool HasFocus
        {
            get { return webView.HasFocus; }
        }

        public override bool Valid
        {
            get { return webView.Valid; }
        }

        public override bool Visible
        {
            get { return webView.Visible; }
        }

        /// <summary>
        /// Marks the document as the root of its own uid domain; uid lookups below it go through
        /// GetChildLineageFromUid.
        /// </summary>
        public override bool IsUidDomainRoot
        {
            get { return true; }
        }

        internal FlavorElement WebView
        {
            get { return webView; }
        }

        internal long WebViewId
        {
            get { return webViewId; }
        }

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
            capabilities = new string[] { "webdocument" };
            preferredCap = "webdocument";
        }

        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes,
        out IList<ActionDescriptor> actions)
        {
            // Combine this element's dynamic descriptors with the dynamic descriptors of the underlying
            // QWebView, so that any QWebView attributes etc are also available when targeting this
            // QtWebDocument.
            base.GetDynamicDescriptors(out attributes, out actions);
            webView.GetDynamicDescriptors(out attributes, out actions);
        }

        /// <summary>
        /// The checks run in order and the first match wins. "caption" is answered only for
        /// elements with the Container role, and the URL-derived values re-read "#URL" on every
        /// call.
        /// </summary>
        public override object GetAttributeValue(Element element, string name)
        {
            if (element.Role == Role.Container && name == "caption")
            {
                return webkitProxy.GetDocumentValue(webViewId, "#TITLE");
            }
            if (name == "pageurl")
            {
                return webkitProxy.GetDocumentValue(webViewId, "#URL");
            }
            if (name == "domain")
            {
                return WebFlavor.GetDomainFromUrl(webkitProxy.GetDocumentValue(webViewId, "#URL"));
            }
            if (name == "path")
            {
                return WebFlavor.GetPathFromUrl(webkitProxy.GetDocumentValue(webViewId, "#URL"));
            }
            if (name == "page")
            {
                return WebFlavor.GetPageFromUrl(webkitProxy.GetDocumentValue(webViewId, "#URL"));
            }
            if (name == "state")
            {
                // we have to "get" the property for updating the progress state
                webkitProxy.GetDocumentValue(webViewId, "#STATE");
                return "complete";
            }
            if (name == "fullscreen")
            {
                return false;
            }
            if (name == "browser")
            {
                return null;
            }
            if (name == "browsername")
            {
                return "QtWebKit";
            }
            // The base proxy comes from the widget itself or from a graphics item's container. If
            // neither is found, the method falls through to the later checks and finally to the
            // web view.
            if (name == "browserversion")
            {
                IQtBaseAutomation iqbase = null;
                if (webView is QtWidgetFlavorElement)
                {
                    iqbase = ((QtWidgetFlavorElement)webView).QtBaseProxy;
                }
                else if (webView is QtGfxItemFlavorElement)
                {
                    iqbase = ((QtGfxItemFlavorElement)webView).Container.QtBaseProxy;
                }

                if (iqbase != null)
                {
                    return new QtAppInfo(iqbase.GetAppInfo()).QtVersion;
                }
            }
            if (name == "handle")
            {
                return null;
            }
            if (name == "zoom")
            {
                return GetZoom();
            }

            // Every attribute not matched above is answered by the underlying web view.
            return webView.GetAttributeValue(element, name);
        }

        public override void SetAttributeValue(
            Element element,
            string name,
            object value)
        {
            // Only "pageurl" is written through the proxy, and its value must be a string; any
            // other name is set on the web view.
            if (name == "pageurl")
            {
                FlavorElement.AssertArgumentType(typeof(string), value);
                webkitProxy.SetDocumentValue(webViewId, "#URL", (string)value);
                return;
            }

            webView.SetAttributeValue(element, name, value);
        }

        public override object InvokeAction(
            Element element,
            string name,
            params object[] args)
        {
            // "gethtml" takes no arguments; "executescript" takes exactly one string, which is
            // wrapped before it runs with frame id 0, the same id used for the top level in
            // GetElementFromPoint.
            if (name == "gethtml")
            {
                FlavorElement.AssertArgumentTypes(new Type[0], args);
                return webkitProxy.GetDocumentValue(webViewId, "#HTML");
            }

            if (name == "executescript")
            {
                FlavorElement.AssertArgumentTypes(new Type[] { typeof(string) }, args);
                return webkitProxy.ExecuteScript(webViewId, 0, QtWebFlavor.GetJavascriptCallWrapper((string)args[0]));
            }

            return webView.InvokeAction(element, name, args);
        }

        public override bool EnsureVisible()
        {
            // since QWebView has no equivalent in terms of visibility, we can passthrough to real webView flavor
            return webView.EnsureVisible();
        }

        public override void Focus()
        {
            webView.Focus();
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(
            Point screenLocation,
            out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;

            // An invisible document yields no lineage at all.
            if (!Visible)
            {
                return null;
            }

            LinkedList<FlavorElement> elems = new LinkedList<FlavorElement>();
            QtWebFlavorElement currentFrameElem = null;
            QtWebFlavorElement lastchild = null;
            // Zoom is read once and used for every frame level.
            double zoom = GetZoom();

            // loop over frame boundaries
            // (cannot start again in sub-frame later, as currently there is no way to determine the correct point)
            while (true)
            {
                Rectangle currAbsRect;

                // The first pass tests against the document bounds; each later pass tests against
                // the frame that was just entered.
                if (currentFrameElem != null)
                {
                    currAbsRect = currentFrameElem.ElementRectangle;
                }
                else
                {
                    currAbsRect = ElementRectangle;
                }

                // A point outside the current bounds discards everything collected so far,
                // including elements from outer frames.
                if (!currAbsRect.Contains(screenLocation))
                {
                    return null;
                }

                var point = screenLocation;
                // Makes the point relative to the current bounds. For example, screen (500,300),
                // bounds at (100,50) and zoom 2 give (400,250), which becomes (200,125) after the
                // division below.
                point.Offset(-currAbsRect.X, -currAbsRect.Y);

                // The Qt returns virtual coordinated based on the device pixel ratio.
                // That's why we need to divided by zoom here.
                var elemids = webkitProxy.GetElementFromPoint(webViewId, currentFrameElem != null ? currentFrameElem.ElemId : 0, (int)(point.X / zoom), (int)(point.Y / zoom));

                // A null id list from the proxy also discards the whole lineage.
                if (elemids == null)
                {
                    return null;
                }

                QtWebFlavorElement lastframe = null;
                // Each id becomes a child of the previous element. lastchild carries over between
                // frame levels, so the chain stays continuous across frame boundaries.
                foreach (var elemid in elemids)
                {
                    QtWebFlavorElement elem = new QtWebFlavorElement(this, lastchild, currentFrameElem, elemid, null);
                    lastchild = elem;
                    elems.AddLast(elem);
                    lastframe = elem;
                }

                // Descend only while the deepest element found is a frame; an empty id list or a
                // non-frame element ends the walk.
                if (lastframe == null || !lastframe.IsFrameElement)
                {
                    break;
                }

                currentFrameElem = lastframe;
            }

            if (lastchild != null)
            {
                // An img with a usemap value longer than one character (for example "#m") is
                // dropped from the lineage, and refinement switches to SearchAll so the map areas
                // can be found; a map element asks for SearchHierarchy.
                if (lastchild.Tag == "img")
                {
                    // Check if img has usemap
                    string usemapvalue = (string)webkitProxy.GetElementValue(lastchild.ElemId, "usemap");
                    if (usemapvalue != null && usemapvalue.Length > 1)
                    {
                        elems.RemoveLast();
                        refineMode = FindRefineMode.SearchAll;
                    }
                }
                else if (lastchild.Tag == "map")
                {
                    refineMode = FindRefineMode.SearchHierarchy;
                }
            }

            return elems;
        }

        public override LinkedList<FlavorElement> GetChildLineageFromUid(
            string uidValue,
            out UidFindResult result)
        {
            // Uid resolution is delegated, starting at this document with no parent element.
            return QtWebFlavor.GetElementFromUid(uidValue, this, null, out result);
        }


        /// <summary>
        /// Parses "#ZOOM" with the invariant culture, so "1.5" gives 1.5. Any failure, such as a
        /// missing or non-numeric value or a proxy error, falls back to 1.0.
        /// </summary>
        internal double GetZoom()
        {
            try
            {
                return double.Parse(webkitProxy.GetDocumentValue(webViewId, "#ZOOM"), CultureInfo.InvariantCulture);
            }
            catch
            {
                return 1.0;
            }
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // The runtime token pairs a fixed kind string with the web view id.
            return new object[] { "qtwebdoc", webViewId };
        }

        readonly IQtWebKitAutomation webkitProxy;
        readonly long webViewId;
        readonly FlavorElement webView;
    }
}
