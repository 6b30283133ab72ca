namespace Ranorex.Plugin
{
    using Accessibility;
    using NLog;
    using Ranorex;
    using Ranorex.Core;
    using Ranorex.Core.Data;
    using Ranorex.Core.WinApi;
    using Ranorex.Libs;
    using Ranorex.Plugin.TridentIpc;
    using SHDocVw;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using mshtml;

    /// <summary>Implements the Web DOM flavors.</summary>
    ///
    /// <remarks>
    ///   <para>
    ///     This flavor implements the Internet Explorer's Document Object Model
    ///     (COM interface: exposes Microsoft.mshtml.HTMLDocumentClass)
    ///   </para>
    ///   <para>
    ///     Also, this flavor makes Ranorex ready for embedding .NET UI
    ///     components into IE (i.e. ActiveX Control Wrappers). Using this
    ///     technique means that you can test existing GUI logic - as e.g. used
    ///     for Drag &amp; Drop, Custom Validations and what not - independently of
    ///     the web series (ASP.NET or JSP).
    ///   </para>
    /// </remarks>
    ///
    public class WebFlavor : Flavor
    {
        /// <summary>The internet explorer class name.</summary>
        public const string InternetExplorerClassName = "Internet Explorer_Server";

        /// <summary>
        ///   The class name of the pop-up container for the Edge dropdowns.
        /// </summary>
        public const string EdgePopupContainerClassName = "Windows.UI.Core.CoreComponentInputSource";

        /// <summary>Template for JavaScript to be executed.</summary>
        public const string JSInvokeTemplate = "window.document.documentElement.setAttribute('_rxresult', (function() {\r\n@@FUNCTION_BODY@@\r\n})());";

        /// <summary>
        ///   Template for code to fire onchange events generically.
        /// </summary>
        public const string JSFireEventOnChangeTemplate =
            @"var element = window.document.getElementById('{0}'); window.document.createEvent ? element.dispatchEvent((e = window.document.createEvent('HTMLEvents'), e.initEvent('change', true, false), e))  : element.fireEvent('onchange');";

        /// <summary>An instance.</summary>
        private static WebFlavor _instance;

        /// <summary>
        ///   The list of all HTML attributes that are known.
        /// </summary>
        /// <remarks>Only these attributes are included in the matchingpath.</remarks>
        public static readonly HashSet<string> KnownAttributeNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "accept",
                "accept-charset",
                "accesskey",
                "action",
                "align",
                "alt",
                "async",
                "autocapitalize",
                "autocomplete",
                "autofocus",
                "autoplay",
                "bgcolor",
                "buffered",
                "challenge",
                "charset",
                "checked",
                "cite",
                "class",
                "code",
                "codebase",
                "cols",
                "colspan",
                "content",
                "http-equiv",
                "name",
                "contenteditable",
                "contextmenu",
                "controls",
                "coords",
                "crossorigin",
                "data",
                "datetime",
                "default",
                "defer",
                "dir",
                "dirname",
                "disabled",
                "download",
                "draggable",
                "dropzone",
                "enctype",
                "method",
                "for",
                "form",
                "formaction",
                "headers",
                "hidden",
                "high",
                "href",
                "hreflang",
                "http-equiv",
                "icon",
                "id",
                "integrity",
                "ismap",
                "itemprop",
                "keytype",
                "kind",
                "label",
                "lang",
                "language",
                "list",
                "loop",
                "low",
                "manifest",
                "max",
                "maxlength",
                "minlength",
                "media",
                "method",
                "min",
                "multiple",
                "email",
                "file",
                "muted",
                "name",
                "novalidate",
                "open",
                "optimum",
                "pattern",
                "ping",
                "placeholder",
                "poster",
                "preload",
                "radiogroup",
                "readonly",
                "rel",
                "required",
                "reversed",
                "rows",
                "rowspan",
                "sandbox",
                "scope",
                "scoped",
                "selected",
                "shape",
                "size",
                "type",
                "text",
                "password",
                "sizes",
                "slot",
                "span",
                "spellcheck",
                "src",
                "srcdoc",
                "srclang",
                "srcset",
                "start",
                "step",
                "style",
                "summary",
                "tabindex",
                "target",
                "title",
                "translate",
                "text",
                "type",
                "usemap",
                "value",
                "wrap"
            };

        /// <summary>
        ///   The node names that potentially can have a nested document.
        /// </summary>
        /// <remarks>External document UI might therefore get attached dangling.</remarks>
        public static readonly string[] PotentiallyDanglingNodeNames = new string[] { "iframe", "frame", "frameset", "object", "embed", "applet" };

        /// <summary>
        ///   The node names that do not work with Path Search.
        /// </summary>
        public static readonly string[] UnsupportedFromPathNodeNames = new string[] { "flexobject", "javaapplet", "dom", "webdocument", "host" };

        /// <summary>
        ///  The name of the Internet Explorer process name
        /// </summary>
        private static readonly string InternetExplorerProcessName = "iexplore";

        /// <summary>
        ///   The logger for this component.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        ///   RxPath for an IE8 tab page.
        /// </summary>
        private static readonly RxPath ie8TabPath = RxPath.Parse("/form[@handle=$handle]/element[@class='CommandBarClass']/container/container[@class='TabBandClass']/container/?/tabpage[@title=$title]");

        /// <summary>
        /// RxPath for an IE9 or later tab page.
        /// </summary>
        private static readonly RxPath ie9TabPath = RxPath.Parse("/form[@handle=$handle]/element[@class='WorkerW']/container/container/container/tabpagelist[@accessiblename='Tab Row']/tabpage[@title=$title]");

        /// <summary>
        ///   RxPath for IE10 DOM Element within embedded WebBrowser host, under the handle from IE10.
        /// </summary>
        private static readonly RxPath ieDomPath = RxPath.Parse("/form[@handle=$handle]/element[@class='Frame Tab' and @visible='true']/container/container/dom[@handle=$domhandle]");

        /// <summary>
        ///   RxPath for Spartan (Edge) TabPage DOM Element.
        /// </summary>
        private static readonly RxPath edgeDomPath = RxPath.Parse("/winapp[@appid='MicrosoftEdge']/list[@automationid='TabsList']/listitem[@text>$title or @text<$title]");

        /// <summary>
        ///   RxPath that is relative to edgedom, for the content of the selected tab.
        /// </summary>
        private static readonly RxPath edgeTabContentPath = RxPath.Parse("./container?[@automationid='m_unpinnedSplitView']/container[@automationid='m_webpageContent']");

        /// <summary>
        ///   RxPath that is relative to edgedom, for the fallback content of the selected tab.
        /// </summary>
        private static readonly RxPath edgeTabContentFallbackPath = RxPath.Parse("./container[@automationid='m_navSwipeScroller']");

        /// <summary>
        ///   RxPath for Spartan (Edge) TabPage DOM Element (fallback; tab found by domain).
        /// </summary>
        private static readonly RxPath edgeDomNoTitlePath = RxPath.Parse("/winapp[@appid='MicrosoftEdge']/list[@automationid='TabsList']/listitem[@text>$domain or @text<$domain]");

        /// <summary>
        ///   RxPath for Spartan (Edge) TabPage DOM Element (fallback; window without tabs).
        /// </summary>
        private static readonly RxPath edgeWindowNoTabs = RxPath.Parse("/winapp[@appid='MicrosoftEdge' and (@appframetitle>$title or @appframetitle<$title)]");

        /// <summary>
        ///   RxPath for Spartan (Edge) TabPage close button.
        /// </summary>
        private static readonly RxPath edgeDomCloseBtnPath = RxPath.Concat(edgeDomPath, RxPath.Parse("./container?/button[@automationid='AllInputCloseButton']"));

        /// <summary>
        ///   RxPath for Spartan (Edge) TabPage close button.
        /// </summary>
        private static readonly RxPath edgeDomNoTitleCloseBtnPath = RxPath.Concat(edgeDomNoTitlePath, RxPath.Parse("./container?/button[@automationid='AllInputCloseButton']"));

        /// <summary>
        ///   Randomizer for the Web ID
        /// </summary>
        private static readonly Random webIdRnd = new Random();

        /// <summary>
        ///   Dictonary with Web special tags.
        /// </summary>
        private static Dictionary<string, string> webCaps = null;

        /// <summary>
        ///   String with the installed IE version from the registry.
        /// </summary>
        private static string ieVersion = null;

        /// <summary>Initializes a new instance of the <see cref="WebFlavor" /> class.</summary>
        public WebFlavor()
            : base("Web", "The Internet Explorer DOM flavor.")
        {
            // Every construction subscribes another pair of handlers to Win32Flavor.Instance.
            // Instance creates one object on first access and reuses it afterwards.
            Win32Flavor.Instance.GetChildLineageFromPointExtension += this.Win32_GetChildLineageFromPointExtension;
            Win32Flavor.Instance.TopLevelRule.Create += this.TopLevelRule_Create;
        }

        /// <summary>Gets the instance.</summary>
        /// <value>The instance.</value>
        public static WebFlavor Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WebFlavor();
                }

                return _instance;
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether embedded web documents are enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public static bool EmbeddedWebDocumentsEnabled
        {
            get
            {
                return Ranorex.Core.Configuration.Current.Get<bool>("plugins.web.enableembeddedwebdocuments");
            }

            set
            {
                Ranorex.Core.Configuration.Current["plugins.web.enableembeddedwebdocuments"] = value;
            }
        }

        /// <summary>
        ///   Gets a value indicating whether creating Paths from Web IFlavorElements is allowed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if from path is enabled; otherwise, <c>false</c>.
        /// </value>
        public static bool IsFromPathSearchEnabled
        {
            get { return Ranorex.Core.Configuration.Current.Get<bool>("plugins.web.EnableRxPathJs"); }
        }

        /// <inheritdoc/>
        public override string UidAttributeName
        {
            get { return "id"; }
        }

        /// <summary>Gets the Domain name from the url.</summary>
        /// <param name="url">URL as String.</param>
        /// <returns>Domain.</returns>
        public static string GetDomainFromUrl(string url)
        {
            if (url == null)
            {
                return null;
            }

            try
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.IsFile || uri.IsUnc)
                {
                    return null;
                }

                return uri.Host + (uri.IsDefaultPort ? "" : ":" + uri.Port);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Gets the URL Path from a full Url string.</summary>
        /// <param name="url">URL as String.</param>
        /// <returns>URL Path.</returns>
        public static string GetPathFromUrl(string url)
        {
            if (url == null)
            {
                return null;
            }

            try
            {
                var uri = new Uri(url);
                return uri.AbsolutePath;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Gets the page from an URL string.</summary>
        /// <param name="url">URL as String.</param>
        /// <returns>Web site.</returns>
        public static string GetPageFromUrl(string url)
        {
            if (url == null)
            {
                return null;
            }

            try
            {
                var uri = new Uri(url);
                var segments = uri.AbsolutePath.Split('/');
                return segments[segments.Length - 1];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        ///   Takes Internet Explorer zoom assignment
        ///   into account and returns a screen rectangle
        ///   transformed for it.
        /// </summary>
        /// <param name="z">A zoom implicator.</param>
        /// <param name="r">A rectangle.</param>
        /// <returns>Transformed rectangle.</returns>
        public static Rectangle TransformToScreen(double z, Rectangle r)
        {
            if (z == 1)
            {
                return r;
            }

            // Each component is scaled and truncated toward zero. For example, z = 1.25 turns X =
            // 10 and Width = 101 into 12 and 126.
            r = new Rectangle((int)(r.X * z), (int)(r.Y * z), (int)(r.Width * z), (int)(r.Height * z));

            return r;
        }

        /// <summary>
        ///   Takes Internet Explorer style values (e.g. "10px")
        ///   and converts it to an int
        /// </summary>
        /// <param name="val">Style value.</param>
        /// <returns>Number contained in style value.</returns>
        public static int ParseStyleIntValue(object val)
        {
            if (val == null)
            {
                return 0;
            }

            var s = val.ToString();

            if (s.Length == 0)
            {
                return 0;
            }

            // Only the "px" suffix is stripped. Other units such as "1em" and keywords such as
            // "auto" fail to parse and give 0. Fractions are truncated, so "12.7px" gives 12 and
            // "-3px" gives -3.
            s = s.Replace("px", "");

            var num = 0f;
            float.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out num);

            return (int)num;
        }

        /// <summary>
        ///   Raises the select value changed event.
        /// </summary>
        /// <param name="element">Element of the select tag.</param>
        /// <param name="eventName">Name of the event to raise.</param>
        public static void RaiseSelectValueChangedEvent(Element element, string eventName)
        {
            var tag = element;

            try
            {
                bool usedTempId;
                // The element must be a select or lie inside one; otherwise the ancestor is null,
                // the id lookup throws, and the error surfaces as the RanorexException below. The
                // id goes on the select, while the script host is still searched from the original
                // element.
                var id = GetOrCreateIdForWebElement(GetAncestorSelectTag(element), out usedTempId);
                var fn = "raiseEvent";

                // When no ancestor offers executescript, the host is null and the invoke fails
                // into the catch below.
                var scriptHost = GetScriptHost(tag);

                scriptHost.InvokeAction("executescript", fn, eventName, usedTempId, id);
            }
            catch (Exception e)
            {
                throw new RanorexException("Failed to raise event '" + eventName + "'. ", e);
            }
        }

        /// <summary>
        ///   Raises a DOM UI element event.
        /// </summary>
        /// <param name="element">UI Element to raise the event for.</param>
        /// <param name="eventName">Name of the event to raise.</param>
        public static void RaiseDomUiEvent(Element element, string eventName)
        {
            var tag = element;

            try
            {
                bool usedTempId;
                // Here the id goes on the element itself, unlike RaiseSelectValueChangedEvent,
                // which targets the enclosing select.
                var id = GetOrCreateIdForWebElement(tag, out usedTempId);
                var fn = "raiseEvent";

                var scriptHost = GetScriptHost(tag);

                scriptHost.InvokeAction("executescript", fn, eventName, usedTempId, id);
            }
            catch (Exception e)
            {
                throw new RanorexException("Failed to raise event '" + eventName + "'. ", e);
            }
        }

        /// <summary> Creates the proper FlavorElement for the given Win32 window wrapper. </summary>
        /// <param name="wfe">The Win32 window wrapper.</param>
        /// <param name="isBrowserHosted">Whether the window is hosted inside the IE process.</param>
        /// <param name="proxy">The hosted interface proxy, or null.</param>
        /// <returns> The newly created and initialized FlavorElement. </returns>
        internal static FlavorElement GetIEProxyElement(Win32FlavorElement wfe, out bool isBrowserHosted, out ITridentDom proxy)
        {
            // There are three outcomes. Outside IE the result is null with isBrowserHosted false.
            // When the add-on is disabled or the proxy fails, it is null with isBrowserHosted
            // true. Otherwise it is a remote element with proxy set. TopLevelRule_Create relies on
            // the second case to fall back to reading the document directly.
            isBrowserHosted = IsInternetExplorerHosted(wfe);

            proxy = null;
            FlavorElement retVal = null;

            if (isBrowserHosted)
            {
                if (!Ranorex.Core.Configuration.Current.Get<bool>("plugins.web.EnableIeAddon"))
                {
                    return null;
                }

                var hwnd = wfe.Handle;

                try
                {
                    logger.Trace(() => "Trying to get hosted interface from hwnd " + hwnd.ToString());
                    proxy = TridentDom.GetClientInterface(hwnd);
                    var browserRef = proxy.GetBrowserRefFromHandle(hwnd);

                    retVal = new WebDocumentRemoteFlavorElement(hwnd, browserRef, proxy);
                }
                catch (Exception tlex)
                {
                    string formattedMessage;
                    logger.Trace(() => "Failed to get hosted interface proxy from hwnd " + hwnd.ToString() + ": " + ExceptionHelper.PrettyExceptionToString(tlex, out formattedMessage));
                    proxy = null;
                }
            }

            return retVal;
        }

        /// <summary>
        ///   Determines whether the specified window is a Browser element hosted inside the IE process.
        /// </summary>
        /// <param name="wfe">The given window.</param>
        /// <returns>
        ///   <c>true</c> if the specified window is hosted inside the IE process; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsInternetExplorerHosted(Win32FlavorElement wfe)
        {
            var processName = wfe.ProcessName;

            if (processName == null)
            {
                return false;
            }

            // This is a substring match on the lowercased name, so any process whose name contains
            // "iexplore" counts as IE.
            return processName.ToLowerInvariant().Contains(InternetExplorerProcessName);
        }

        /// <summary>
        /// Gets the ie process name.
        /// </summary>
        /// <returns>the ie process name</returns>
        internal static string GetIEProcessName()
        {
            return InternetExplorerProcessName;
        }

        /// <summary>
        ///   Ensures attribute name in IE usage within user scripts.
        /// </summary>
        /// <param name="tag">Tag name.</param>
        /// <param name="name">Attribute name to change.</param>
        /// <returns>fixed attribute name</returns>
        internal static string FixTagAttributeNameIe(string tag, string name)
        {
            // Maps markup attribute names to the DOM property names IE scripts expect. The
            // comparisons are case-sensitive, and "for" is renamed only on label elements.
            if (name == "class")
            {
                name = "className";
            }

            if (tag == "label" && name == "for")
            {
                name = "htmlFor";
            }

            return name;
        }

        /// <summary>
        /// Ensures attribute name in Chrome/FireFox usage within user scripts.
        /// </summary>
        /// <param name="name">Attribute name to change.</param>
        /// <param name="tag">Tag name</param>
        /// <returns>fixed attribute name</returns>
        public static string FixTagAttrNameChromeFirefox(string name, string tag)
        {
            // tag must not be null. On svg elements className is not a plain string, so "class" is
            // kept there.
            if (name == "class" && !tag.Equals("svg"))
            {
                return "className";
            }

            if (name == "readonly")
            {
                return "readOnly";
            }

            if (name == "novalidate")
            {
                return "formNoValidate";
            }

            return name;
        }

        /// <summary>
        ///   Check, if an html tag is mapped by Ranorex.
        /// </summary>
        /// <param name="element">The <see cref="Element" /> to check.</param>
        /// <returns><c>True</c> if the tag is mapped by Ranorex, otherwise <c>false</c>.</returns>
        internal static bool IsMappedHtmlTag(IHTMLElement element)
        {
            try
            {
                // Built once from the WebPlugin capabilities and used as a set; only the keys
                // matter.
                if (webCaps == null)
                {
                    var plugin = new WebPlugin();
                    webCaps = new Dictionary<string, string>(plugin.Capabilites.Count);

                    foreach (var capability in plugin.Capabilites)
                    {
                        webCaps[capability.Name] = string.Empty;
                    }
                }

                // A tag is mapped when "<lowercased tag>tag" is a capability name, so "DIV" looks
                // up "divtag". Any failure reports the tag as unmapped.
                return webCaps.ContainsKey((element.tagName ?? "").ToLowerInvariant() + "tag");
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        ///   Returns the internal document element of an HtmlDocument.
        /// </summary>
        /// <remarks>
        ///   For frames with a remote document (different domain), the relation of a frame
        ///   element to its document is not straight forward - the frame element in the parent
        ///   document returns the same html element as the internal documentElement, since the
        ///   latter is not accessible. To access the inner body, the accessible object is
        ///   obtained from the frame element, and the inner document element is obtained
        ///   from its first accessible child.
        /// </remarks>
        /// <param name="htmlElement">
        ///   The element mshtml element which we would like to check
        /// </param>
        /// <returns>
        ///   The internal document element of the provided <paramref name="htmlElement"/>
        ///   If none is found, returns null.
        /// </returns>
        internal static IHTMLElement GetHtmlHtcDocumentElement(IHTMLElement htmlElement)
        {
            IHTMLElement _htmlDocumentElement = null;

            try
            {
                var scopename = Convert.ToString(htmlElement.getAttribute("scopeName", 0)).ToLowerInvariant();
                var tagname = (htmlElement.tagName ?? string.Empty).ToLowerInvariant();
                // Only namespaced elements (scopeName other than "html") and x-ms-webview are
                // examined; every other element yields null.
                if (scopename != "html" || tagname == "x-ms-webview")
                {
                    var frameAcc = ComUtil.GetAccessibleFromHtmlElement(htmlElement);
                    if (frameAcc != null)
                    {
                        IHTMLDocument3 localDocument = null;
                        // MSAA child ids start at 1 because 0 stands for the object itself, so the
                        // loop runs from 1 through accChildCount inclusive. Children that throw
                        // are skipped. The first child that is an IAccessible decides the
                        // document, even if it yields none.
                        for (int i = frameAcc.accChildCount, childIndex = 1; childIndex < i + 1; childIndex++)
                        {
                            IAccessible accchild = null;
                            try
                            {
                                accchild = frameAcc.get_accChild(childIndex) as IAccessible;
                            }
                            catch
                            {
                            }

                            if (accchild != null)
                            {
                                localDocument = ComUtil.GetHtmlElementFromAccessible(accchild).document as IHTMLDocument3;
                                break;
                            }
                        }

                        // A document equal to the element's own means no nested document was
                        // reached, so the result stays null.
                        if (localDocument != null && localDocument != htmlElement.document)
                        {
                            _htmlDocumentElement = localDocument.documentElement;
                        }
                    }
                }

                return _htmlDocumentElement;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        ///   Returns the dynamic attributes of the passed element.
        /// </summary>
        /// <param name="domNode">
        ///   The dom node of the element.
        /// </param>
        /// <returns>
        ///   List of dynamic attribute names for the given element.
        /// </returns>
        internal static List<string> GetDynamicAttributes(IHTMLDOMNode domNode)
        {
            IEnumerator enumerator = (domNode.attributes as IHTMLAttributeCollection).GetEnumerator();
            List<string> result = new List<string>();

            while (enumerator.MoveNext())
            {
                var attribute = enumerator.Current as IHTMLDOMAttribute;
                try
                {
                    var attributeName = attribute.nodeName;

                    // Event handler attributes and style are left out; the prefix test also drops
                    // any other name starting with "on". An attribute that throws, including one
                    // whose nodeName is not a string, is skipped.
                    if (attributeName.StartsWith("on") || attributeName == "style")
                    {
                        continue;
                    }

                    result.Add(attributeName);
                }
                catch (Exception ex)
                {
                    logger.Trace(() => "Failed to fetch attribute in GetDynamicAttributes(), skipping." + ex);
                    continue;
                }
            }

            return result;
        }

        internal static LinkedList<FlavorElement> GetDocumentChildLineageFromUid(string uidValue, IHTMLDocument3 rootDocument, WebDocumentFlavorElement superParent, WebFlavorElement parentFrameElement, out UidFindResult result)
        {
            result = UidFindResult.Failed;
            var uidLineage = new LinkedList<FlavorElement>();
            var el = rootDocument.getElementById(uidValue);

            if (el != null)
            {
                // Walks parentElement up to the root and prepends each step, so the list runs from
                // the root element down to the found element, which comes last. Every entry shares
                // the same document, superParent and parentFrameElement.
                while (el != null)
                {
                    uidLineage.AddFirst(new WebFlavorElement(el, rootDocument as IHTMLDocument2, superParent, parentFrameElement));
                    el = el.parentElement;
                }

                result = UidFindResult.Found;
            }
            else
            {
                result = UidFindResult.NotFound;
            }

            return uidLineage;
        }

        internal static LinkedList<FlavorElement> GetChildLineageFromUId(
            LinkedList<KeyValuePair<IntPtr, IntPtr>> lineage,
            List<IntPtr> parentFrameRefs,
            IntPtr browserRef,
            IntPtr ieHandle,
            ITridentDom proxy,
            out UidFindResult result)
        {
            LinkedList<FlavorElement> knownWebFlavorElements = new LinkedList<FlavorElement>();

            // A null lineage reports Exception and an empty one NotFound. Both return null, not an
            // empty list.
            if (lineage == null)
            {
                result = UidFindResult.Failed;
                return null;
            }

            if (lineage.Count == 0)
            {
                result = UidFindResult.NotFound;
                return null;
            }
            else
            {
                result = UidFindResult.Found;
            }

            // The lineage order is kept, and only the Key of each pair is used as the element
            // reference.
            foreach (var pair in lineage)
            {
                var remoteFlavorElement = new WebRemoteFlavorElement(
                    elementRef: pair.Key,
                    superBrowserRef: browserRef,
                    parentFrameElemRefs: parentFrameRefs,
                    ieHandle: ieHandle,
                    proxy: proxy,
                    initialValues: null,
                    doRemoteRefCnt: true);

                knownWebFlavorElements.AddLast(remoteFlavorElement);
            }

            return knownWebFlavorElements;
        }

        /// <summary>
        ///   Checks if given element represents a WinForms control embedded into WebPage.
        /// </summary>
        /// <param name="element">
        ///   Element to check.
        /// </param>
        /// <returns>
        ///   <c>True</c> if element represents a WinForms control embedded into WebPage, <c>false</c> otherwise.
        /// </returns>
        internal static bool IsWinformsEmbed(IHTMLElement element)
        {
            IHTMLObjectElement objectElement = element as IHTMLObjectElement;

            if (objectElement != null)
            {
                string classId = objectElement.classid;
                if (!string.IsNullOrEmpty(classId))
                {
                    // Returns true only for a classid with exactly one '#' whose second part
                    // contains a dot, such as "Controls.dll#App.MyControl".
                    var splittedClsId = classId.Split('#');

                    if (splittedClsId.Length == 2 && splittedClsId[1].Contains("."))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        ///   Selects the IE tab.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="wnd">The WND.</param>
        /// <param name="title">The title.</param>
        /// <param name="url">The URL.</param>
        /// <param name="isSpartan">The is spartan.</param>
        internal static void SelectIeTab(IntPtr root, IntPtr wnd, string title, string url, bool isSpartan)
        {
            if (!isSpartan)
            {
                // The window three levels above the document window is checked. 0x10000000 is the
                // WS_VISIBLE style bit, so a visible window means the tab is already showing and
                // nothing is selected. Edge skips this check.
                var parent1 = Win32.GetAncestor(wnd, Win32.GetAncestorFlag.GetParent);
                var parent2 = Win32.GetAncestor(parent1, Win32.GetAncestorFlag.GetParent);
                var parent3 = Win32.GetAncestor(parent2, Win32.GetAncestorFlag.GetParent);
                var style = (uint)(int)Win32.GetWindowStyle(parent3);

                const uint visibleStyle = 0x10000000;
                if ((style & visibleStyle) > 0)
                {
                    return;
                }
            }

            using (new CacheSessionContext())
            {
                var domain = GetDomainFromUrl(url);

                Dictionary<string, string> @params = new Dictionary<string, string>();
                @params["handle"] = root.ToString();
                @params["domhandle"] = wnd.ToString();
                var tempTitle = !string.IsNullOrEmpty(title) ? title : domain;
                tempTitle = !string.IsNullOrEmpty(tempTitle) ? tempTitle : url.Replace("file://", "");
                @params["title"] = tempTitle;

                using (new DataProviderContext(new SimpleDataProvider(@params)))
                {
                    // The IE8 layout is tried before IE9 and later. A path with a single match
                    // ends the search.
                    var allPaths = new[] { ie8TabPath, ie9TabPath };

                    if (!isSpartan)
                    {
                        foreach (var path in allPaths)
                        {
                            var foundTabPages = Host.Local.Find<TabPage>(path);
                            if (foundTabPages.Count == 1)
                            {
                                if (!foundTabPages[0].Selected)
                                {
                                    foundTabPages[0].Select();
                                }
                                break;
                            }
                            else if (foundTabPages.Count > 1)
                            {
                                // When several tabs share the title, they are narrowed to those
                                // whose accessible description contains the URL,
                                // case-insensitively; all are kept if none match. They are then
                                // selected one by one until the visible frame holding this
                                // document window is found. After this, the outer loop continues
                                // with the next path.
                                IList<TabPage> foundTabPagesTemp = new List<TabPage>();

                                foreach (TabPage foundTabPage in foundTabPages)
                                {
                                    var value = foundTabPage.Element["accessibledescription"] + string.Empty;
                                    value = value.ToLowerInvariant();
                                    if (value.Contains(url.ToLowerInvariant()))
                                    {
                                        foundTabPagesTemp.Add(foundTabPage);
                                    }
                                }

                                foundTabPages = foundTabPagesTemp.Count > 0 ? foundTabPagesTemp : foundTabPages;

                                foreach (var foundTabPage in foundTabPages)
                                {
                                    if (!foundTabPage.Selected)
                                    {
                                        foundTabPage.Select();
                                        // Lets the selection take effect in the UI before the
                                        // frame is looked up.
                                        System.Windows.Forms.Application.DoEvents();
                                    }

                                    Element eff;
                                    if (Host.Local.TryFindSingle(ieDomPath, out eff))
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        // IE returns here in every case; the code below handles Edge only.
                        return;
                    }

                    // For Edge, only the first matching tab is selected.
                    var tabs = Host.Local.Find<ListItem>(edgeDomPath);
                    if (tabs.Count > 0 && !tabs[0].Selected)
                    {
                        tabs[0].Select();
                    }
                }
            }
        }

        /// <summary>
        /// cached is passed by ref and may be created or replaced. Keep the same variable across
        /// calls so later checks can reuse it.
        /// </summary>
        internal static bool IsEdgeTabSelected(string title, Func<string> domainLazy, ref CachedEdgeTab cached)
        {
            if (cached != null)
            {
                if (cached.Tab != null && cached.Tab.Valid)
                {
                    // there's a tab cached - and it is valid: just check if it is selected
                    return cached.Tab.Selected;
                }
                else if (cached.Tab == null)
                {
                    // this is just a reminder that there were no tabs at all, but the window at least was found, so return that.
                    return cached.Window.Valid;
                }

                // if the window is still valid, and there were tabs before, indicated by cached.Tab being not null,
                // but the tab is no longer valid, we want to fall through to the logic that looks for the window and tabs again.
            }

            // there is either no tab or window cached, or the window or tab we've found previously are no longer valid, so we need to search again.
            return UpdateSelectedTabCache(title, domainLazy, ref cached);
        }

        internal static bool UpdateSelectedTabCache(string title, Func<string> domainLazy, ref CachedEdgeTab cached)
        {
            var @params = new Dictionary<string, string>();
            @params["title"] = title;

            using (new DataProviderContext(new SimpleDataProvider(@params)))
            {
                ListItem foundTab;
                // The search order is: a single tab by title (only if the title is not blank),
                // then a tab by domain, then a window without tabs by title. domainLazy runs only
                // when the title search fails.
                if (!string.IsNullOrWhiteSpace(title) && Host.Local.TryFindSingle<ListItem>(edgeDomPath, out foundTab))
                {
                    return UpdateCachedValue(ref cached, foundTab);
                }

                @params["domain"] = domainLazy();
                if (Host.Local.TryFindSingle<ListItem>(edgeDomNoTitlePath, out foundTab))
                {
                    return UpdateCachedValue(ref cached, foundTab);
                }

                Element wnd;
                if (!string.IsNullOrWhiteSpace(title) && Host.Local.TryFindSingle(edgeWindowNoTabs, out wnd))
                {
                    // A window without tabs counts as selected. On a new cache, Tab stays null,
                    // which IsEdgeTabSelected later reads as "window found, no tabs".
                    cached = cached ?? new CachedEdgeTab();
                    cached.Window = wnd;
                    return true;
                }
            }

            return false;
        }

        private static bool UpdateCachedValue(ref CachedEdgeTab cached, ListItem tabItem)
        {
            cached = cached ?? new CachedEdgeTab();
            cached.Tab = tabItem;
            // The window is derived from the tab, so content lookups search the tab's own
            // top-level window.
            cached.Window = cached.Tab.Element.TopLevelAncestor;
            // Returns the found tab's selection state, not whether it was found.
            return cached.Tab.Selected;
        }

        /// <summary>
        /// cached must not be null. Empty is returned when no window is cached or no content is
        /// found.
        /// </summary>
        internal static Rectangle GetSpartanContentRectangle(ref CachedEdgeTab cached)
        {
            // there's no cached window, return empty rect
            if (cached.Window == null)
            {
                return Rectangle.Empty;
            }

            // we have a cachedContent
            if (cached.TabContent != null && cached.TabContent.Valid)
            {
                return cached.TabContent.ScreenRectangle;
            }

            Element content;
            // The split-view content path is tried first, and the swipe scroller path second.
            if (!cached.Window.TryFindSingle(edgeTabContentPath, out content))
            {
                cached.Window.TryFindSingle(edgeTabContentFallbackPath, out content);
            }

            // A null result is stored as well, so the next call searches again instead of reusing
            // it.
            cached.TabContent = content;
            if (content == null)
            {
                return Rectangle.Empty;
            }

            return content.ScreenRectangle;
        }

        internal static bool CloseSpartanTab(IntPtr root, string title, Func<string> domainLazy)
        {
            // first try with title (if title is known) - using the close button
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params["handle"] = root.ToString();
            @params["title"] = title;

            using (new DataProviderContext(new SimpleDataProvider(@params)))
            {
                // The first close button found is pressed, even if several tabs match. domainLazy
                // runs only when no button matches by title.
                var results = Host.Local.Find<Button>(edgeDomCloseBtnPath);
                if (results.Count > 0)
                {
                    results[0].Press();
                    return true;
                }

                @params["domain"] = domainLazy();
                results = Host.Local.Find<Button>(edgeDomNoTitleCloseBtnPath);
                if (results.Count > 0)
                {
                    results[0].Press();
                    return true;
                }
            }

            return false;
        }

        internal static Point GetFrameContentOffset(WebFlavorElement parentFrameElement, double z)
        {
            var x = 0;
            var y = 0;
            try
            {
                if (!parentFrameElement.IsEdgeOrSaneDocumentMode)
                {
                    GetFramePadding((IHTMLElement2)parentFrameElement.HtmlElement, out x, out y);
                }
                else
                {
                    // In Edge or standards mode the page script reports the offset as "x;y", and
                    // it is returned as parsed, without applying z. A malformed or missing part
                    // throws and ends in Point.Empty below.
                    var border = parentFrameElement.CallJsFunction<string>(parentFrameElement.HtmlElement, parentFrameElement.HtmlParentDoc, "_rx_get_frame_border");
                    var spl = border.Split(';');
                    return new Point(int.Parse(spl[0]), int.Parse(spl[1]));
                }
            }
            catch (Exception)
            {
                // in this case we can't calc the padding of border
                return Point.Empty;
            }

            // Padding plus border is scaled by the zoom and rounded half to even. For example, 2px
            // padding plus 3px border at z = 1.5 gives 7.5, which becomes 8; 3px at 1.5 gives 4.5,
            // which becomes 4.
            return new Point((int)Math.Round(x * z), (int)Math.Round(y * z));
        }

        /// <summary>Moves the rectangle by the offset of the frame's content (its padding and border).</summary>
        internal static void ApplyFrameContentOffset(ref Rectangle bound, IHTMLElement parentFrameElement)
        {
            bound.Offset(GetFrameContentOffset(parentFrameElement, 1.0));
        }

        internal static Point GetFrameContentOffset(IHTMLElement parentFrameElement, double z)
        {
            var x = 0;
            var y = 0;
            try
            {
                // This overload always reads currentStyle, whatever the document mode.
                GetFramePadding((IHTMLElement2)parentFrameElement, out x, out y);
            }
            catch (Exception)
            {
                // in this case we can't calc the padding of border
                return Point.Empty;
            }

            return new Point((int)Math.Round(x * z), (int)Math.Round(y * z));
        }

        /// <summary>
        ///   Execute user script inside Internet Explorer.
        /// </summary>
        /// <param name="code">code to execute.</param>
        /// <param name="rootDoc">root document object of DOM.</param>
        /// <returns>The result as attribute.</returns>
        /// <remarks>
        ///   Throws RanorexException in case of an error.
        /// </remarks>
        internal static string ExecuteUserScript(string code, IHTMLDocument2 rootDoc)
        {
            // The cast is outside the try, so a document without IHTMLDocument3 throws
            // InvalidCastException directly.
            var root = ((IHTMLDocument3)rootDoc).documentElement;

            // The user code becomes the body of an immediately invoked function, so it must use
            // return to deliver a value. That value is stored in the _rxresult attribute of
            // documentElement and read back from there.
            var functionCode = JSInvokeTemplate.Replace("@@FUNCTION_BODY@@", code);

            try
            {
                // IE does not have overwrite method:
                root.setAttribute("_rxresult", null, 1);
                // Because the attribute was cleared first, a result left by an earlier call cannot
                // be read back for this one.
                rootDoc.parentWindow.execScript(functionCode, "javascript");
                var result = root.getAttribute("_rxresult", 2);

                // A missing attribute yields null; any other value is turned into a string.
                return result == null ? null : result.ToString();
            }
            catch (UnauthorizedAccessException)
            {
                // Internet Explorer Enhanced Security occurred, look at help file. ignore.
                return null;
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                // Only COM errors become a RanorexException, and the original exception is not
                // attached. Other exception types propagate unchanged.
                throw new RanorexException("Javascript Error encountered: " + e.Message);
            }
        }

        /// <summary>
        ///   Return the version of the installed IE
        /// </summary>
        internal static string GetIEVersion()
        {
            if (WebFlavor.ieVersion == null)
            {
                try
                {
                    // A missing key makes OpenSubKey return null and the next call throw, which
                    // yields "unknown".
                    var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software")
                                           .OpenSubKey("Microsoft")
                                           .OpenSubKey("Internet Explorer");
                    // svcVersion is preferred over Version. Whatever is found, including "unknown"
                    // after a failure, is cached for the life of the process and never read again.
                    WebFlavor.ieVersion = (key.GetValue("svcVersion", null) ?? key.GetValue("Version", "unknown")).ToString();
                }
                catch (Exception)
                {
                    WebFlavor.ieVersion = "unknown";
                }
            }

            return WebFlavor.ieVersion;
        }

        /// <summary>
        ///   Returns a valid ID, creating a temporary one if necessary.
        /// </summary>
        /// <param name="tag">Tag atttribute of the element.</param>
        /// <param name="usedTempId">True if a temporary Id was used.</param>
        /// <returns>A valid ID.</returns>
        internal static string GetOrCreateIdForWebElement(
            Element tag,
            out bool usedTempId)
        {
            usedTempId = false;
            // An id that is not a string, or is empty, counts as missing and is replaced.
            string id = tag["id"] as string;

            if (string.IsNullOrEmpty(id))
            {
                var randBytes = new byte[12];
                webIdRnd.NextBytes(randBytes);
                // 12 random bytes encode to exactly 16 Base64 characters with no padding, so the
                // id is "_rx_" plus 16 characters, 20 in all. After '+' and '/' are replaced and
                // the result is lowercased, it holds only lowercase letters, digits and
                // underscores.
                id = "_rx_" + Convert.ToBase64String(randBytes).Replace('+', 'X').Replace('/', 'Y').ToLowerInvariant();

                // The generated id is written onto the element and stays there after the call.
                // Callers learn that it is temporary only through usedTempId.
                tag["id"] = id;
                usedTempId = true;
            }

            return id;
        }

        /// <summary> Selects an item within a dropdown.</summary>
        /// <param name="htmlElement">The html element.</param>
        /// <param name="value"> The value to select.</param>
        /// <param name="isEdge">
        ///   <c>true</c> if this is an Edge (Spartan) dropdown;
        ///   OR <c>false</c> if this is an IE dropdown.
        /// </param>
        internal static void SetSelectValue(IHTMLElement htmlElement, string value, bool isEdge)
        {
            var index = 0;
            // The return value is dropped. When no option matches, the selection is left unchanged
            // and no error is raised.
            SetSelectValueInternal(htmlElement, htmlElement, value, index, isEdge);
        }

        /// <summary> Gets selected item's value within a dropdown.</summary>
        /// <param name="htmlElement">The html element.</param>
        /// <returns> The dropdown's selected value. </returns>
        internal static string GetSelectValue(IHTMLElement htmlElement)
        {
            // -1 means nothing is selected and yields null without walking the options.
            var selectedIndex = (int)htmlElement.GetType().InvokeMember("selectedIndex", BindingFlags.Instance | BindingFlags.GetProperty, null, htmlElement, new Object[] { });

            if (selectedIndex < 0)
            {
                return null;
            }

            const int index = 0;
            string selectedValue;
            GetSelectValueInternal(htmlElement, htmlElement, selectedIndex, index, out selectedValue);

            return selectedValue;
        }

        /// <summary>Gets the left and top offset of a frame's content from its padding and border.</summary>
        /// <param name="he">mshtml.HTMLElement2</param>
        /// <param name="x">out param</param>
        /// <param name="y">out param</param>
        private static void GetFramePadding(IHTMLElement2 he, out int x, out int y)
        {
            // Only left and top count, because the offset places the content's top-left corner.
            // Keyword widths such as "medium" do not parse and count as 0.
            var scs = he.currentStyle;
            x = ParseStyleIntValue(scs.paddingLeft);
            y = ParseStyleIntValue(scs.paddingTop);
            x += ParseStyleIntValue(scs.borderLeftWidth);
            y += ParseStyleIntValue(scs.borderTopWidth);
        }

        /// <summary> Get select ancestor or self.</summary>
        /// <param name="element"> The element.</param>
        /// <returns> Requested element's ancestor select or self.</returns>
        private static Element GetAncestorSelectTag(Element element)
        {
            var tag = element;

            // The element itself counts. The tagname comparison is case-sensitive against
            // lowercase "select".
            while (tag != null)
            {
                var tagName = tag["tagname"] == null ? "" : tag["tagname"].ToString();
                if (tagName == "select")
                {
                    return tag;
                }

                tag = tag.Parent;
            }

            return null;
        }

        /// <summary>Gets the script host - naively searches for a parent with an executescript action</summary>
        /// <param name="element">The element to search for a the script host.</param>
        /// <returns>the element which can be passed to `InvokeAction` to invoke a script</returns>
        private static Element GetScriptHost(Element element)
        {
            // The search starts at the parent, so the element itself is never the host; the first
            // ancestor with an executescript action wins.
            var current = element.Parent;
            while (current != null)
            {
                foreach (var action in current.Actions)
                {
                    if (action.Name == "executescript")
                    {
                        return current;
                    }
                }

                current = current.Parent;
            }

            return null;
        }

        /// <summary> Selects a select item according to user request.</summary>
        /// <param name="htmlElementSelect"> The select HTML element.</param>
        /// <param name="htmlElement"> The HTML element.</param>
        /// <param name="value"> The value to select.</param>
        /// <param name="index"> The index.</param>
        /// <param name="isEdge">
        ///   <c>true</c> if this is an Edge (Spartan) dropdown;
        ///   OR <c>false</c> if this is an IE dropdown.
        /// </param>
        /// <returns>
        ///   -1 if item was selected - else the next index.
        /// </returns>
        private static int SetSelectValueInternal(IHTMLElement htmlElementSelect, IHTMLElement htmlElement, string value, int index, bool isEdge)
        {
            var elementCollection = ((IHTMLElementCollection)htmlElement.children);
            var n = elementCollection.length;

            for (var i = 0; i < n; i++)
            {
                try
                {
                    var optionElement = elementCollection.item(i, Type.Missing) as IHTMLElement;
                    if (optionElement != null)
                    {
                        if (optionElement.tagName.ToLowerInvariant() == "optgroup")
                        {
                            // Options inside an optgroup share the running index with top-level
                            // options, so index is the option's position in the flattened list.
                            // For example, options A, optgroup{B, C}, D get indexes 0, 1, 2, 3,
                            // which is how selectedIndex counts.
                            index = SetSelectValueInternal(htmlElementSelect, optionElement, value, index, isEdge);
                            if (index == -1)
                            {
                                return -1;
                            }
                        }
                        else
                        {
                            var setValue = isEdge
                                               ? optionElement.GetType().InvokeMember("value", BindingFlags.Instance | BindingFlags.GetProperty, null, optionElement, new object[] { })
                                               : optionElement.getAttribute("value", 0);
                            if (setValue == null)
                            {
                                setValue = string.Empty;
                            }

                            var sValue = setValue.ToString();

                            var txt = optionElement.innerText;

                            // The value wins only when it is non-empty, differs from the option
                            // text and equals the requested value. An option with no value, or
                            // whose value equals its text, is matched by text below instead. For
                            // example, value "de" with text "German" matches "de" here or "German"
                            // below. Each option is tested by value before text, and the first hit
                            // in document order ends the search.
                            if (sValue != string.Empty && txt != sValue && sValue == value)
                            {
                                // sth. has been set in attribute "value" and sValue == value
                                if (!isEdge)
                                {
                                    htmlElementSelect.setAttribute("value", value, 1);
                                }
                                else
                                {
                                    // For some reason the set only works with InvokeMember
                                    htmlElementSelect.GetType().InvokeMember("value", BindingFlags.Instance | BindingFlags.SetProperty, null, htmlElementSelect, new object[] { value });
                                }

                                // -1 tells recursive callers that the selection is done and they
                                // must stop scanning.
                                return -1;
                            }

                            if (optionElement.innerText == value)
                            {
                                // For some reason the set only works with InvokeMember
                                htmlElementSelect.GetType().InvokeMember("selectedIndex", BindingFlags.Instance | BindingFlags.SetProperty, null, htmlElementSelect, new object[] { index });
                                return -1;
                            }

                            // Only non-optgroup children advance the index. A child whose access
                            // throws before this line is skipped without advancing it.
                            index++;
                        }
                    }
                }
                catch (Exception)
                {
                    // hide it, because some html objects perform actions even when inaccessible:
                    // Ex. htmlElement.item((object)i, Type.Missing) returns a radio button's child.
                    // Although optionElement will always be Null, the radio button should be selected.
                }
            }

            return index;
        }

        /// <summary> Retrieves a select item (per user's request).</summary>
        /// <param name="htmlElementSelect"> The select HTML element.</param>
        /// <param name="htmlElement"> The HTML element.</param>
        /// <param name="selectedIndex"> Index of the user selected item.</param>
        /// <param name="index"> The index.</param>
        /// <param name="resultVal"> (out) The selected value.</param>
        /// <returns> -1 if item was reached (success) - else the next index.</returns>
        private static int GetSelectValueInternal(IHTMLElement htmlElementSelect, IHTMLElement htmlElement, int selectedIndex, int index, out string resultVal)
        {
            var elementCollection = ((IHTMLElementCollection)htmlElement.children);
            var n = elementCollection.length;
            resultVal = null;
            IHTMLElement optionElement;
            for (var i = 0; i < n; i++)
            {
                try
                {
                    optionElement = elementCollection.item(i, Type.Missing) as IHTMLElement;
                    if (optionElement != null)
                    {
                        if (optionElement.tagName.ToLowerInvariant() == "optgroup")
                        {
                            index = GetSelectValueInternal(htmlElementSelect, optionElement, selectedIndex, index, out resultVal);
                            if (index == -1)
                            {
                                return -1;
                            }
                        }
                        else
                        {
                            // index counts options in the same flattened order as
                            // SetSelectValueInternal, so it lines up with the select's
                            // selectedIndex.
                            if (index == selectedIndex)
                            {
                                // The value property is preferred and the visible text is the
                                // fallback. If both are empty, resultVal stays null and index
                                // moves past selectedIndex, so no later option matches and the
                                // caller gets null.
                                var value = optionElement.GetType().InvokeMember("value", BindingFlags.Instance | BindingFlags.GetProperty, null, optionElement, new Object[] { }) as string;
                                if (!string.IsNullOrEmpty(value))
                                {
                                    resultVal = value;
                                    return -1;
                                }

                                var txt = optionElement.innerText;
                                if (!string.IsNullOrEmpty(txt))
                                {
                                    resultVal = txt;
                                    return -1;
                                }
                            }

                            index++;
                        }
                    }
                }
                catch (System.Exception)
                {
                    // hide it, because some html objects perform actions
                    // even when inaccessible ex. htmlelement.item((object)i, Type.Missing) returns a radiobutton child.
                    // even though optionelement will ALWAYS be null, the radiobutton should be selected.
                }
            }

            return index;
        }

        private static bool IsXamlHostedUnsupportedEdge(IntPtr hwnd)
        {
            // Both conditions are needed: the parent window class and Windows 10 Anniversary
            // Update or later.
            return Win32Flavor.GetClassName(Win32.GetAncestor(hwnd, Win32.GetAncestorFlag.GetParent)) == "XAMLWebViewHostWindowClass" && HostMachineInformation.IsWin10AnniversaryUpdateOrLater;
        }

        private void Win32_GetChildLineageFromPointExtension(object sender, Win32Flavor.GetChildLineageFromPointExtensionEventArgs e)
        {
            if (!this.Enabled)
            {
                return;
            }

            if ((e.FlavorElement.ClassName == InternetExplorerClassName && (IsInternetExplorerHosted(e.FlavorElement) || EmbeddedWebDocumentsEnabled))
                || this.IsSpartanForm(e))
            {
                var parent = Win32.GetAncestor(e.FlavorElement.Handle, Win32.GetAncestorFlag.GetParent);

                // Aborting stops the Win32 lineage search from descending into this window.
                // Windows directly under the desktop and sidebar hosts are left to Win32.
                if (parent != Win32.GetDesktopWindow() && Win32Flavor.GetClassName(parent) != "SideBar_HTMLHostWindow")
                {
                    e.AbortRefineMode = FindRefineMode.None;
                    e.Abort = true;
                }
            }
        }

        private bool IsSpartanForm(Win32Flavor.GetChildLineageFromPointExtensionEventArgs e)
        {
            var fe = e.FlavorElement;
            logger.Trace(() => "Check if window is Spartan: " + fe.Handle);
            // Process names are compared case-sensitively here.
            if (fe.ProcessName != "ApplicationFrameHost" &&
                fe.ProcessName != "MicrosoftEdge")
            {
                return false;
            }

            // this might be Edge (Spartan) - scan children for IE server (file dropped).
            var foundIEServer = false;

            // Enumerates all children of the root window. Returning false from the callback stops
            // EnumChildWindows, so the first IE server window whose document fetch does not throw
            // decides, whether or not it contains the point. A window that throws is logged, and
            // enumeration continues.
            Win32.EnumChildWindows(Win32.GetAncestor(fe.Handle, Win32.GetAncestorFlag.GetRoot), (hwnd, _) =>
                {
                    if (new Win32FlavorElement(hwnd).ClassName == InternetExplorerClassName)
                    {
                        // when found, try quick to get the document.
                        try
                        {
                            IHTMLDocument2 doc = ComUtil.GetHtmlDocumentFromHandle(hwnd);
                            foundIEServer = doc != null &&
                                            new WebDocumentFlavorElement(hwnd, null, doc).ElementRectangle.Contains(e.ScreenLocation);
                            logger.Trace(() => "Spartan found with legacy window: " + hwnd);
                            return false;
                        }
                        catch (Exception ex)
                        {
                            logger.Warn(() => "Spartan exception on trying to get document from hwnd " + hwnd + ": " + ex);
                        }
                    }

                    return true;
                }, null);

            if (!foundIEServer)
            {
                // Without a matching IE server window, the form counts as Spartan only when its
                // root window title ends with "Microsoft Edge".
                var processName = Win32Flavor.instance.GetProcessName(fe.Handle);
                return (processName == "ApplicationFrameHost" || processName == "MicrosoftEdge") &&
                       Win32.GetWindowText(Win32.GetAncestor(fe.Handle, Win32.GetAncestorFlag.GetRoot))
                           .EndsWith("Microsoft Edge");
            }

            return foundIEServer;
        }

        /// <summary>
        /// Returns false only when the flavor is disabled. Otherwise it returns true, and
        /// flavorElement stays null when the window is not a web document.
        /// </summary>
        private bool TopLevelRule_Create(IntPtr hwnd, out FlavorElement flavorElement)
        {
            bool isBrowserHosted;

            flavorElement = null;

            if (!this.Enabled)
            {
                return false;
            }

            string name = Win32Flavor.GetClassName(hwnd);

            // The Edge popup check must come before the class filter below, since popup containers
            // are not IE server windows.
            if (name == EdgePopupContainerClassName)
            {
                var edgePopup = this.GetEdgeDropdownElement(hwnd);
                if (edgePopup != null)
                {
                    flavorElement = edgePopup;
                    return true;
                }
            }

            if (name != InternetExplorerClassName)
                return true;

            // Ignore popup windows
            if (((uint)(int)Win32.GetWindowStyle(hwnd) & 0x80000000u) > 0)
            {
                return true;
            }

            if (IsXamlHostedUnsupportedEdge(hwnd))
            {
                return true;
            }

            var winFlavorElem = new Win32FlavorElement(hwnd);
            var pName = winFlavorElem.ProcessName;
            if (pName == null)
            {
                return true;
            }

            if (pName == "sidebar")
            {
                return true;
            }

            // The hosted proxy is tried first; direct document access below is the fallback.
            flavorElement = GetIEProxyElement(winFlavorElem, out isBrowserHosted, out ITridentDom proxy);
            if (flavorElement != null)
            {
                return true;
            }

            // Only this comparison is case-insensitive; "sidebar" above must match exactly.
            var isNewEdge = pName.ToLowerInvariant() == "microsoftedgecp";

            if ((isBrowserHosted || EmbeddedWebDocumentsEnabled) || isNewEdge)
            {
                IHTMLDocument2 doc = null;

                if (!isNewEdge)
                {
                    // Not from the Edge content process; try to fetch the browser
                    logger.Trace(() => "Trying to get " + (isBrowserHosted ? String.Empty : "embedded ") + "browser from handle " + hwnd.ToString() + "...");
                    try
                    {
                        // If no browser is returned but doc was filled, the document is still
                        // wrapped below.
                        var browser = ComUtil.GetBrowserFromHandle(hwnd, out doc);

                        if (browser != null)
                        {
                            flavorElement = new WebDocumentFlavorElement(hwnd, browser, null);
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Warn(() => "Failed to get browser from handle " + hwnd.ToString() + ". " + ex);
                    }
                }
                else
                {
                    // Edge content process, try to get document directly
                    doc = ComUtil.GetHtmlDocumentFromHandle(hwnd);
                }

                if (doc != null)
                {
                    logger.Trace(() => "Trying to get " + (isBrowserHosted ? String.Empty : "embedded ") + "html document from handle " + hwnd.ToString() + "...");
                    try
                    {
                        flavorElement = new WebDocumentFlavorElement(hwnd, null, doc);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        logger.Warn(() => "Failed to get html document from handle " + hwnd.ToString() + ". " + ex);
                    }
                }
            }

            return true;
        }

        /// <summary>
        ///   Retrieves the element corresponding to an Edge dropdown opened list.
        /// </summary>
        /// <remarks>
        ///   It is an element that always has the name of 'Items View' and contains a list of
        ///   elements that have no winapis.
        /// </remarks>
        /// <param name="hwnd">The window handle of the pop-up container.</param>
        /// <returns>
        ///   The element corresponding to an Edge dropdown opened list or null otherwise.
        /// </returns>
        private FlavorElement GetEdgeDropdownElement(IntPtr hwnd)
        {
            var prev = Win32.GetWindow(hwnd, Win32.GetWindowCommand.GetPrevious);
            // The popup is recognized only when the previous window in z-order is also a popup
            // container.
            if (prev != IntPtr.Zero && Win32Flavor.GetClassName(prev) == EdgePopupContainerClassName)
            {
                var children = new object[1];
                // Only one child is requested per level: the client's first child, then that
                // child's first child, which becomes the element. The array is reused, so the
                // second call overwrites children[0].
                Msaa.AccessibleChildren(Msaa.AccessibleObjectFromWindow(hwnd, Msaa.ObjectId.Client) as IAccessible, 0, 1, children, out int obtained);

                if (children[0] != null)
                {
                    Msaa.AccessibleChildren(children[0] as IAccessible, 0, 1, children, out obtained);
                    if (children[0] != null)
                    {
                        return new FakeEdgePopupFlavorElement(children[0] as IAccessible);
                    }
                }
            }

            return null;
        }
    }
}
