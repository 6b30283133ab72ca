/*
 * Represents the root web document of one Chromium-based tab (Electron, WebView2, CefSharp and
 * similar) as a flavor element that sits on a native window handle. Tab data such as title, URL,
 * state, zoom and the document rectangle come from the ICefTab proxy. Window actions and unlisted
 * attributes fall back to a Win32FlavorElement built from the replaced handle, or to the host
 * element. ElementRectangle and point lookup both depend on GetZoom, which in turn depends on
 * RawTabRectangle, so a change to the rectangle logic shifts coordinates everywhere. Child
 * elements are found by screen point or by uid, each through proxy lineage queries that are turned
 * into chains of CefWebFlavorElement.
 */
using NLog;
using Ranorex.Common.Validation;
using Ranorex.Core;
using Ranorex.Core.WinApi;
using Ranorex.Plugin.CefHost;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Ranorex.Plugin
{
    public class CefWebDocumentFlavorElement : FlavorElement
    {
        /// <summary>
        /// Wraps the handle from ReplaceWindowInfo and supplies the root handle, part of Valid, and
        /// the fallback for window attributes and actions.
        /// </summary>
        private readonly Win32FlavorElement nativeWindow;
        private readonly FlavorElement hostFlavorElement;
        /// <summary>
        /// Its Enabled flag gates attribute reads, runtime tokens and the rectangle, and its
        /// Visible flag is one condition of the visibility overrides.
        /// </summary>
        private readonly IElement topLevelAncestor;
        /// <summary>
        /// When set, ElementRectangle returns the host rectangle unchanged, which skips the
        /// minimized check and the zoom scaling.
        /// </summary>
        private readonly bool useParentElementRectangle;
        private readonly ICefTab tabProxy;
        private readonly ICefDom cefDomProxy;

        /// <summary>
        /// Only the host element, the handle and the tab proxy are validated. A zero handle throws
        /// ArgumentException before any field is assigned, and topLevelAncestor and cefDomProxy are
        /// stored as given.
        /// </summary>
        internal CefWebDocumentFlavorElement(FlavorElement hostFlavorElement, ReplaceWindowInfo replaceInfo, IElement topLevelAncestor, ICefDom cefDomProxy, ICefTab tabProxy, bool useParentElementRectangle) : base("cefweb")
        {
            hostFlavorElement.CheckNotNull("hostFlavorElement");

            if (replaceInfo.Hwnd == IntPtr.Zero)
            {
                throw new ArgumentException("Hwnd");
            }

            tabProxy.CheckNotNull("tabProxy");

            this.hostFlavorElement = hostFlavorElement;
            this.nativeWindow = new Win32FlavorElement(replaceInfo.Hwnd);
            this.topLevelAncestor = topLevelAncestor;
            this.cefDomProxy = cefDomProxy;

            this.tabProxy = tabProxy;

            this.useParentElementRectangle = useParentElementRectangle;
        }
        public ICefTab Proxy => tabProxy;
        public ICefDom DomProxy => cefDomProxy;

        public IntPtr CefRootHwnd => nativeWindow.Handle;

        public Win32FlavorElement CefRootWindow => nativeWindow;

        public IElement TopLevelAncestor => topLevelAncestor;

        public override Rectangle ElementRectangle
        {
            get
            {
                // The checks run in order: a disabled ancestor gives Rectangle.Empty, then the
                // parent-rectangle flag wins, and only after that does a minimized native window
                // give Rectangle.Empty.
                if (!topLevelAncestor.Enabled)
                {
                    return Rectangle.Empty;
                }

                if(useParentElementRectangle)
                {
                    //the parent element is the one with the "correct" rectangle
                    return hostFlavorElement.ElementRectangle;
                }

                if (Win32.IsIconic(nativeWindow.Handle))
                {
                    return Rectangle.Empty;
                }
                // Only width and height are multiplied by the zoom value, while X and Y keep the
                // raw tab origin. For example, a raw rectangle of 10,20,800,600 with a zoom of 1.5
                // becomes 10,20,1200,900.
                var multiplier = GetZoom();
                var rawRect = RawTabRectangle;
                //also scale the window so that elements (e.g. page urls) match up
                return new Rectangle(rawRect.X, rawRect.Y, (int)(rawRect.Width * multiplier), (int)(rawRect.Height * multiplier));
            }
        }

        public FlavorElement HostFlavorElement { get { return hostFlavorElement; } }

        public override bool IsClientRectangle { get { return false; } }

        public override bool Enabled { get { return true; } }

        public override bool HasFocus { get { return hostFlavorElement.HasFocus; } }

        /// <summary>
        /// Both a live window handle and a successful tab info query are needed, so a failing proxy
        /// makes the element invalid even while the window exists.
        /// </summary>
        public override bool Valid { get { return nativeWindow.Valid && GetTabInfo().HasValue; } }

        public override bool Visible
        {
            get
            {
                var visible = hostFlavorElement.Visible;

                //Sometimes (notably in Electron applications) the visible-property of the window host is 
                //false even though the window is visible. 
                //If that happens we can ask the plugin if the tab associated with the element is the active one.
                //If we get a positive response we treat the element as visible. 
                var hasHostFlavorElement = hostFlavorElement.AsEquivalentWin32FlavorElement();
                // Each override below needs every one of these to hold: the host is reported
                // hidden, the host's Win32 class matches, the proxy reports the matching
                // framework, the host rectangle is non-empty and the top-level ancestor is
                // visible. A host without a Win32 equivalent yields a null class name, which makes
                // the comparison fail.
                if (!visible && hasHostFlavorElement?.ClassName == CefWebFlavor.ChromiumRenderWidgetClassName &&
                    "Electron".Equals(GetTabInfo()?.Framework) &&
                    !hostFlavorElement.ElementRectangle.IsEmpty &&
                    topLevelAncestor.Visible)
                {
                    visible = true;
                }

                //Sometimes (notably in WebView2 applications) the visible-property of the window host is 
                //false even though the window is visible. 
                //If that happens we can ask the plugin if the tab associated with the element is the active one.
                //If we get a positive response we treat the element as visible. 
                if (!visible && hasHostFlavorElement?.ClassName == CefWebFlavor.ChromiumTargetClassName + "0" &&
                    "WebView2".Equals(GetTabInfo()?.Framework) &&
                    !hostFlavorElement.ElementRectangle.IsEmpty &&
                    topLevelAncestor.Visible)
                {
                    visible = true;
                }

                //Sometimes (notably in Cef Sharp/Winforms applications) the visible-property of the window host is 
                //false even though the window is visible. 
                //If that happens we can ask the plugin if the tab associated with the element is the active one.
                //If we get a positive response we treat the element as visible. 
                if (!visible && hasHostFlavorElement?.ClassName == CefWebFlavor.ChromiumFormsBrowserWindow &&
                    "Cef-Sharp".Equals(GetTabInfo()?.Framework) &&
                    !hostFlavorElement.ElementRectangle.IsEmpty &&
                    topLevelAncestor.Visible)
                {
                    visible = true;
                }

                // The overrides can only turn false into true; a host that already reports visible
                // is never turned invisible here.
                return visible;
            }
        }

        public override bool IsUidDomainRoot => true;

        internal Rectangle RawTabRectangle
        {
            get
            {
                // This configuration switch bypasses the proxy entirely.
                if (CefConfiguration.ForceHwndRectangle)
                {
                    return hostFlavorElement.ElementRectangle;
                }

                // A failed call or an empty proxy rectangle falls through to the host rectangle at
                // the end.
                var tabResult = Proxy.GetDocumentWindowRect();
                if(tabResult.IsSuccess)
                {
                    //ugly check to make sure that the rectangle returned by the extension is correct
                    #region debug code
                    if (!tabResult.Success.IsEmpty)
                    {
                        var hostRect = hostFlavorElement.ElementRectangle;
                        var proxyRect = tabResult.Success;

                        // For example, a proxy Y of 130 and a host Y of 60 differ by 70, which is
                        // over the 50-pixel tolerance, so the host rectangle is returned. A
                        // difference of 50 or less keeps the proxy rectangle.
                        if (Math.Abs(proxyRect.Y - hostRect.Y) > 50)
                        {
                            logger.Warn($"[CEF-DEBUG-RECT] Large Y offset difference detected! Proxy Y={proxyRect.Y}, Host Y={hostRect.Y}, diff={Math.Abs(proxyRect.Y - hostRect.Y)}px");
                            logger.Info($"[CEF-DEBUG-RECT] Forcing fallback to host element rect due to coordinate mismatch");
                            return hostRect; // Force fallback to standard implementation
                        }
                        else
                        {
                            return proxyRect;
                        }
                    }
                    #endregion
                }

                return hostFlavorElement.ElementRectangle;
            }
        }

        internal Form Browser
        {
            get
            {
                // Looks up the top-level form whose handle attribute equals the native root handle
                // and takes the first match. It returns null for a zero handle or when no form
                // matches.
                var rootHwnd = nativeWindow.Handle;
                if (rootHwnd != IntPtr.Zero)
                {
                    var formPath = RxPath.Parse("/form[@handle='" + rootHwnd.ToString() + "']");
                    var forms = ElementEngine.Instance.RootElement.Find(formPath);
                    if (forms.Count > 0)
                    {
                        return Form.FromElement(forms[0]);
                    }
                }
                return null;
            }
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Container;
            // The debug capability is appended only when configured, and the preferred capability
            // stays webdocument.
            capabilities = new[] { "webdocument", "nativewindow", "cefwebdocument" };
            if (CefConfiguration.EnableCefDebugCapability)
            {
                capabilities = capabilities.Concat(new[] { "cefwebdocumentdebug" }).ToArray();
            }
            preferredCap = "webdocument";
        }

        public override object GetAttributeValue(Element element, string name)
        {
            //if the topmost ancestor disables the window we also return nothing for our properties
            //we use our plugin to communicate with the browser to determine properties
            //if the browser is frozen we would sent out messages that time out and are never received
            if (!TopLevelAncestor.Enabled)
            {
                return null;
            }

            // Each tab-backed case calls GetTabInfo again, so every read is a separate proxy round
            // trip. When tab info is missing, URL parts become an empty string, state becomes
            // "invalid", and title falls back to the native window.
            switch (name)
            {
                case "title":
                    return GetTabInfo()?.Title ?? nativeWindow.GetAttributeValue(element, name);
                case "active":
                    return nativeWindow.GetAttributeValue(element, name);
                case "appicon":
                    return nativeWindow.GetAttributeValue(element, name);

                // Caption is handled here only for container-role elements; for other roles this
                // case does not match and the name reaches the native window fallback at the end.
                case "caption" when element.Role == Role.Container:
                    return GetTabInfo()?.Title ?? string.Empty;
                case "pageurl":
                    var result = GetTabInfo()?.Url;
                    return result ?? string.Empty;
                case "domain":
                    var urlDomain = GetTabInfo()?.Url ?? string.Empty;
                    return WebFlavor.GetDomainFromUrl(urlDomain);
                case "path":
                    var url = GetTabInfo()?.Url ?? string.Empty;
                    return WebFlavor.GetPathFromUrl(url);
                case "page":
                    var urlpage = GetTabInfo()?.Url ?? string.Empty;
                    return WebFlavor.GetPageFromUrl(urlpage);
                case "state":
                    var status = GetTabInfo()?.Status;
                    return status ?? "invalid";
                case "fullscreen":
                    return false;
                case "browser":
                    return Browser;
                case "browsername":
                    // Framework and browser version are kept in fields after the first non-null
                    // answer; a null answer is asked again on the next read.
                    this.framework = this.framework ?? this.GetTabInfo()?.Framework;
                    return this.framework;
                case "browserversion":
                    this.browserVersion = this.browserVersion ?? this.GetTabInfo()?.BrowserVersion;
                    return this.browserVersion;
                case "handle":
                    return nativeWindow.Handle;
                case "zoom":
                    return GetZoom();
                case "ceftabid":
                    return Proxy.TabId;
            }
            return nativeWindow.GetAttributeValue(element, name);
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            // Only state can be written, and it goes through the native window; every other name
            // throws.
            if (name == "state")
            {
                this.nativeWindow.SetAttributeValue(element, name, value);
            }
            else
            {
                throw new NotSupportedException("The operation is not supported.");
            }
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            //we implement a few of the standard actions ourselves for better control
            switch (name)
            {
                case "activate":
                case "close":
                case "move":
                case "resize":
                    return nativeWindow.InvokeAction(element, name, args);
                case "gethtml":
                    // Takes no arguments. A failed proxy call returns null rather than throwing.
                    AssertArgumentTypes(new Type[0], args);

                    return Proxy.GetElementHtml((long?)null).UnwrapOr((string)null);
                case "executescript":
                    // The script text is turned into a function expression by
                    // GetJavascriptCallWrapper. A proxy error throws RanorexException in
                    // ThrowOnError, so a failing script never reaches the null fallback.
                    AssertArgumentTypes(new[] { typeof(string) }, args);
                    var scriptResult = Proxy.ExecuteScript(null, CefWebFlavor.GetJavascriptCallWrapper((string)args[0]));
                    ThrowOnError(scriptResult);
                    return scriptResult.UnwrapOr((string)null);
                // These maintenance actions return only whether the proxy call succeeded, as a
                // bool.
                case "resetcachedtabwindowmapping":
                    return Proxy.ResetCachedTabWindowMapping().IsSuccess;
                case "resettabwindowmappingstrategy":
                    return Proxy.ResetTabWindowMappingStrategy().IsSuccess;
                case "settabwindowmappingstrategytoscreenshotonly":
                    return Proxy.SetTabWindowMappingStrategyToScreenshotOnly().IsSuccess;
                case "restartdebuggerclienttcptablesearch":
                    return Proxy.RestartDebuggerClientTcpTableSearch().IsSuccess;
                case "reverseknownendpoints":
                    return Proxy.ReverseKnownEndpoints().IsSuccess;
                case "getdebuggerclientstate":
                    // Returns either the error object or the success value, so the type a caller
                    // gets depends on the outcome.
                    var result = Proxy.GetConnectionState();
                    if (result.IsError)
                    {
                        return result.Error;
                    }
                    return result.Success;
                default:
                    throw new NotSupportedException("The operation is not supported.");
            }
        }
        
        //check back with browser to see if the tab is selected
        public override bool EnsureVisible()
        {
            // The native window is brought forward first. The return value then reflects only
            // whether the proxy reports the tab as selected, and it is false when tab info is
            // unavailable.
            nativeWindow.EnsureVisible();

            var info = GetTabInfo();
            if (!info.HasValue)
            {
                return false;
            }

            return info.Value.Selected;
        }

        public override void Focus()
        {
            hostFlavorElement.Focus();
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            // Each pass asks the proxy for the element chain at the point, relative to the current
            // document or frame, and appends it. The walk repeats inside the last element while
            // that element is a frame. It returns null when the element is not visible, the point
            // lies outside the current rectangle, the proxy fails or the lineage is empty, and
            // anything gathered in earlier passes is discarded.
            refineMode = FindRefineMode.None;

            if (!Visible)
            {
                return null;
            }

            var result = new LinkedList<FlavorElement>();
            CefWebFlavorElement previousFlavorElem = null;
            CefWebFlavorElement parentFlavorElem = null;

            // The zoom is read once and used to convert screen offsets into document coordinates
            // in every pass, including passes inside frames.
            var multiplier = GetZoom();

            CefWebFlavorElement lastElement = null;
            while (true)
            {
                var rectangle = parentFlavorElem != null ? parentFlavorElem.ElementRectangle : ElementRectangle;
                if (!rectangle.Contains(screenLocation))
                {
                    return null;
                }

                var translatedLocation = screenLocation;
                // For example, a point at 500,300 in a rectangle starting at 100,100 gives an
                // offset of 400,200; with a zoom of 2 the proxy is asked for 200,100.
                translatedLocation.Offset(-rectangle.X, -rectangle.Y);

                var lineageResult = Proxy.GetLineageFromPoint((int)(translatedLocation.X / multiplier), (int)(translatedLocation.Y / multiplier));
                if (lineageResult.IsError)
                {
                    logger.Warn(lineageResult.Error);
                    return null;
                }
                var lineage = lineageResult.Success;
                
                if (lineage.Length == 0)
                {
                    logger.Debug($"There are no elements at x={translatedLocation.X}, y={translatedLocation.Y}, zoom={multiplier}");
                    return null;
                }

                lastElement = null;
                foreach (var id in lineage)
                {
                    // Each new element is linked to the one created just before it, and this
                    // chaining carries on across frame passes because previousFlavorElem is never
                    // reset.
                    var cefWebFlavorElem = new CefWebFlavorElement(this, previousFlavorElem, parentFlavorElem, id.Id, id.TagName);
                    previousFlavorElem = cefWebFlavorElem;

                    //don't add elements between select (tag=option) and optionXXX (tag=webView)
                    if (cefWebFlavorElem.Tag == "object" && lastElement?.Tag == "webview")
                    {
                        break;
                    }

                    result.AddLast(cefWebFlavorElem);
                    lastElement = cefWebFlavorElem;
                }

                //iframes and frames
                //->recursively call GetChildLineageFromPoint to get results from them!
                if (lastElement != null && lastElement.IsFrameElement)
                {
                    // On the next pass, the frame's own rectangle becomes both the bounds check
                    // and the origin for the offset.
                    parentFlavorElem = lastElement;
                    continue;
                }
                
                break;
            }

            //refine inputs e.g. comboboxes
            if (lastElement != null && (lastElement.Tag == "option" || lastElement.Tag == "webview"))
            {
                // This is decided before the trailing option is removed, so hitting an option
                // still asks for a hierarchy search even though the option leaves the path.
                refineMode = FindRefineMode.SearchHierarchy;
            }

            //remove a trailing "option" tag element
            if (result.Count > 0 && ((CefWebFlavorElement)result.Last.Value).Tag == "option")
            {
                result.RemoveLast();
            }

            // Only when the last two entries are an input followed by a div whose id is
            // "inner-editor" is that div dropped.
            if (result.Count >= 2
                && ((CefWebFlavorElement)result.Last.Value).Tag == "div"
                && ((CefWebFlavorElement)result.Last.Previous.Value).Tag == "input")
            {
                //remove the inner editor div from the point spy path completely
                if (((CefWebFlavorElement)result.Last.Value).GetAttributeValue(null, "id")?.ToString() == "inner-editor")
                {
                    result.RemoveLast();
                }
            }

            return result;
        }

        public override LinkedList<FlavorElement> GetChildLineageFromUid(string uidValue, out UidFindResult result)
        {
            // No parent frame is passed, so the search starts at the document root.
            return CefWebFlavor.GetElementFromUid(uidValue, this, null, out result);
        }

        //check for the right hwnd
        public override bool CanReplace(FlavorElement flavorElem)
        {
            // A candidate with a Win32 equivalent can be replaced only when its handle equals the
            // CEF root handle; any other candidate follows the base rule.
            var parentRaw = flavorElem.AsEquivalentWin32FlavorElement();
            if (parentRaw != null)
            {
                return parentRaw.Handle == this.CefRootHwnd;
            }
            return base.CanReplace(flavorElem);
        }


        /// <summary>
        /// Turns a proxy error into a RanorexException that carries the error message, and does
        /// nothing on success.
        /// </summary>
        internal static void ThrowOnError(CefResult<string> result)
        {
            if (result.IsError)
            {
                throw new RanorexException(result.Error.Value.Message);
            }
        }


        /// <summary>
        /// The result is cached by raw tab rectangle, so the proxy is asked only when the rectangle
        /// has changed, with 1 as the ratio if the call fails. The stored value is the raw width
        /// divided by that ratio; for example, a width of 800 and a ratio of 2 give 400. The cache
        /// starts at 1 with an empty rectangle, so an empty raw rectangle keeps 1.
        /// </summary>
        internal double GetZoom()
        {
            var rawRectangle = RawTabRectangle;
            if (rawRectangle != cachedRawTabRectForZoom)
            {
                var chromeDevicePixelRatio = Proxy.GetDocumentZoom().UnwrapOr(1f);
                cachedRawTabRectForZoom = rawRectangle;
                cachedZoom = rawRectangle.Width / chromeDevicePixelRatio;
            }
            return cachedZoom;
        }


        protected override object[] GetRuntimeTokenValues()
        {
            // The tab id is always a token. A disabled ancestor skips the proxy call, and the URL
            // is added only when the tab info query succeeds.
            if (!topLevelAncestor.Enabled)
            {
                return new object[] { Proxy.TabId };
            }

            var infoResult = Proxy.GetTabInfo();
            if (!infoResult.IsSuccess)
            {
                return new object[] { Proxy.TabId };
            }
            return new object[] { Proxy.TabId, infoResult.Success.Url };
        }

        /// <summary>
        /// Collapses the proxy result into a nullable value and drops any error details.
        /// </summary>
        private CefTabWindowInfo? GetTabInfo()
        {
            var result = Proxy.GetTabInfo();
            if (result.IsSuccess)
            {
                return result.Success;
            }
            return null;
        }

        private static readonly Logger logger = LoggerFactory.Get();

        private double cachedZoom = 1;
        private Rectangle cachedRawTabRectForZoom;
        /// <summary>
        /// Always true, so this element is never cached.
        /// </summary>
        protected internal override bool DontCache { get { return true; } }

        private string framework;
        private string browserVersion;
    }
}
