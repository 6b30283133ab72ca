/*
 * Wraps one DOM node of a Chromium-family browser tab as an automation element, forwarding every
 * read and write to the parent document's DOM proxy through the node's element id. Geometry is
 * computed in page coordinates, scaled by the document zoom, and then shifted onto the screen,
 * either by the document rectangle or by the enclosing frame element's rectangle plus its padding
 * and border. Visibility, validity, focus and enabled state are queried on each access and fall
 * back to a fixed answer when the proxy throws. Attribute access is layered: pseudo-attributes
 * first, then the DOM attribute, then the computed style. Children are located through shared path
 * and UID search helpers that build new instances of this class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using NLog;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
    /// <summary>
    /// One instance exists per located DOM node. It keeps references to its document, its direct
    /// parent element and its nearest frame or iframe ancestor, so that coordinates and frame ids
    /// can be resolved through that chain.
    /// </summary>
    public class ChromeWebFlavorElement : FlavorElement, IWebFlavorElement
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly string tag;
        private readonly ChromeWebDocumentFlavorElement parentDocument;
        /// <summary>
        /// Nearest enclosing frame or iframe element, or null when the node lives in the top-level
        /// document. Rectangles are offset from it instead of from the document.
        /// </summary>
        private readonly ChromeWebFlavorElement parentFrameElement;
        /// <summary>
        /// Direct DOM parent. It is walked upward when checking scroll clipping, and it supplies
        /// the map element for an area tag.
        /// </summary>
        private readonly ChromeWebFlavorElement parentElement;
        private readonly int tabId;
        /// <summary>
        /// Handle passed to every proxy call. Its WndId, TabId and FrameId parts are also read
        /// separately for style queries and frame lookups.
        /// </summary>
        private readonly NpPtr elemId;

        /// <summary>
        /// The frame id of the parent document.
        /// The data might be inaccurate in situations where the displayed content has changed without a page load event in which case the frameid will not be updated.
        /// </summary>
        private long frameElementFrameId = NpPtr.NoFrameId;

        /// <summary>
        /// The tag is stored lowercased so that all later string comparisons can use lowercase
        /// literals. A null tag makes the constructor ask the proxy for tagName, and a missing
        /// answer is stored as an empty string rather than null. The tab id is copied from the
        /// document once, at construction.
        /// </summary>
        internal ChromeWebFlavorElement(ChromeWebDocumentFlavorElement parentDocument, ChromeWebFlavorElement parentElement, ChromeWebFlavorElement parentFrameElement, NpPtr elemId, string tag) : base(ChromeWebPlugin.FlavorName.ToLowerInvariant())
        {
            this.parentDocument = parentDocument;
            this.parentFrameElement = parentFrameElement;
            this.parentElement = parentElement;
            this.elemId = elemId;
            this.tabId = parentDocument.TabId;

            if (tag == null)
            {
                this.tag = Proxy.GetElementValue(elemId, "tagName");
                this.tag = (this.tag ?? string.Empty).ToLowerInvariant();
            }
            else
            {
                this.tag = tag.ToLowerInvariant();
            }
        }

        ~ChromeWebFlavorElement()
        {
            if (parentDocument != null)
                Win32.IsWindow(parentDocument.RootHwnd);
        }

        /// <summary>
        /// The parent document.
        /// </summary>
        public ChromeWebDocumentFlavorElement ParentDocument => parentDocument;

        /// <summary>
        /// The parent iframe element in case of a nested document.
        /// </summary>
        public ChromeWebFlavorElement ParentFrameElement => parentFrameElement;

        public NpPtr ElemId => elemId;

        public string Tag => tag;

        /// <summary>
        /// Returns the screen rectangle. The proxy's page-space "#RECT" is zoom-scaled and then
        /// offset by the frame element (including its padding and border) or by the document
        /// origin. Any exception yields Rectangle.Empty.
        /// </summary>
        public override Rectangle ElementRectangle
        {
            get
            {
                try
                {
                    var documentRect = ParentDocument.ElementRectangle;
                    var zoom = ParentDocument.GetZoom();

                    // An area or map has no usable box of its own, so its position is derived from
                    // the image that uses the map.
                    if (tag == "area" || tag == "map")
                    {
                        // For an area the map is its parent element, so the parent's id is passed.
                        // For a map, its own id is passed.
                        var imgId = Proxy.GetImageElementFromImageMap(WindowId, tabId, (tag == "area" ? parentElement.elemId : elemId));
                        var imgRect = ParseRectangle(Proxy.GetElementValue(imgId, "#RECT"));

                        imgRect = WebFlavor.TransformToScreen(zoom, imgRect);

                        if (tag == "map")
                            return imgRect;

                        //Area parse
                        if (tag == "area")
                        {
                            var coordString = Proxy.GetElementValue(elemId, "coords");
                            var shapeString = Proxy.GetElementValue(elemId, "shape");

                            // The image rectangle is already zoom-scaled here. GetRectFromArea
                            // scales only the area coordinates, then adds them to the image
                            // location.
                            var areaRect = GetRectFromArea(imgRect, coordString, shapeString, zoom);

                            if (parentFrameElement != null)
                            {
                                // Recursion: the frame element resolves its own screen rectangle
                                // through this same getter, so nested frames accumulate their
                                // offsets.
                                var frameRect = parentFrameElement.ElementRectangle;
                                areaRect.Offset(frameRect.Location);
                                // Adds the frame's padding and border, because the content of an
                                // iframe starts inside them and not at the iframe's outer corner.
                                areaRect.Offset(GetFrameContentOffset(parentFrameElement.elemId, zoom));
                                return areaRect;
                            }

                            areaRect.Offset(documentRect.Location);
                            return areaRect;
                        }

                        return Rectangle.Empty;
                    }

                    // Ordinary elements: the page-space rectangle is scaled by zoom before any
                    // offset is added, because the offsets are already in screen pixels.
                    var ret = ParseRectangle(Proxy.GetElementValue(elemId, "#RECT"));
                    ret = WebFlavor.TransformToScreen(zoom, ret);

                    if (parentFrameElement != null)
                    {
                        var frameRect = parentFrameElement.ElementRectangle;
                        ret.Offset(frameRect.Location);
                        ret.Offset(GetFrameContentOffset(parentFrameElement.elemId, zoom));
                        return ret;
                    }

                    ret.Offset(documentRect.Location);
                    return ret;
                }
                catch (Exception)
                {
                    //parent maybe already destroyed
                    return Rectangle.Empty;
                }
            }
        }

        public override bool IsClientRectangle => false;

        /// <summary>
        /// Only form-like tags can be disabled. Every other tag, and any proxy failure, reports
        /// enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                try
                {
                    if (tag == "button" || tag == "fieldset" || tag == "input" || tag == "command" || tag == "keygen" || tag == "select")
                    {
                        var disabled = GetTagAttribute("disabled");
                        // GetTagAttribute turns an empty valueless attribute into "False", and
                        // that string passes the "false" comparison after lowercasing. Example: no
                        // disabled attribute gives "False", which means enabled. A disabled
                        // attribute whose value is "disabled" means not enabled.
                        return string.IsNullOrEmpty(disabled) || disabled.ToLowerInvariant() == "false";
                    }

                    return true;
                }
                catch (Exception)
                {
                    return true;
                }
            }
        }

        public override bool HasFocus
        {
            get
            {
                try
                {
                    // The proxy answers with the string "true" for the focused element. Anything
                    // else, including null, counts as not focused.
                    var focus = Proxy.GetElementValue(elemId, "#HASFOCUS");
                    return focus == "true";
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The checks run in order. "#noowner" is invalid for every tag. body and html then defer
        /// to the document before the "#nocontain" check, so those two stay valid as long as the
        /// document is. Other tags must report "valid" and also have a valid document.
        /// </summary>
        public override bool Valid
        {
            get
            {
                try
                {
                    var isValid = Proxy.GetElementValue(elemId, "#VALID");
                    if (isValid == "#noowner") return false;

                    if (tag == "body" || tag == "html")
                        return ParentDocument.Valid;

                    if (isValid == "#nocontain") return false;

                    return isValid == "valid" && ParentDocument.Valid;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Partial on-screen visibility is enough here. EnsureVisible asks for total visibility
        /// instead.
        /// </summary>
        public override bool Visible => CalculateVisibility(false);

        public override bool IsUidDomainRoot => IsFrameElement;

        /// <summary>
        /// Frame elements look up their own frame id once and cache it while it is NoFrameId. Other
        /// elements copy the id of their nearest frame ancestor on every read, or RootFrameId when
        /// they have no frame ancestor.
        /// </summary>
        public long FrameElementFrameId
        {
            get
            {
                if (IsFrameElement)
                {
                    if (frameElementFrameId == NpPtr.NoFrameId)
                        frameElementFrameId = ParentDocument.Proxy.GetFrameElementFrameId(ElemId);
                }
                else
                {
                    frameElementFrameId = ParentFrameElement?.FrameElementFrameId ?? NpPtr.RootFrameId;
                }

                return frameElementFrameId;
            }
        }

        /// <summary>
        /// Recomputed by the document on each access rather than stored, unlike tabId.
        /// </summary>
        internal int WindowId => parentDocument.CalcWindowId();

        internal bool IsFrameElement
        {
            get
            {
                return tag == "frame" || tag == "iframe";
            }
        }

        /// <summary>
        /// Reported as true, so element state is always re-read through the proxy.
        /// </summary>
        protected internal override bool DontCache => true;

        private IDom Proxy => parentDocument.Proxy;

        #region Lineage

        /// <summary>
        /// The capability name is the tag plus "tag". For example, "input" becomes "inputtag" and
        /// is only offered when the engine has registered a capability under that name.
        /// "webelement" is present in both branches.
        /// </summary>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            if (tag.Equals("button"))
            {
                role = Role.Button;
            }
            else
            { 
                role = Role.Unknown;
            }
            var tagcap = tag + "tag";
            if (ElementEngine.Instance.Capabilities.ContainsKey(tagcap))
            {
                capabilities = new string[] {"webelement", tagcap};
                preferredCap = tagcap;
            }
            else
            {
                capabilities = new string[] {"webelement"};
                preferredCap = "webelement";
            }
        }

        /// <summary>
        /// "#EXPANDO" returns a semicolon-separated list of extra property names. Each non-empty
        /// name becomes a string attribute, and a null result leaves just the base descriptors.
        /// </summary>
        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
        {
            base.GetDynamicDescriptors(out attributes, out actions);
            var expandos = Proxy.GetElementValue(elemId, "#EXPANDO");
            if (expandos == null) return;

            var expandoArray = expandos.Split(';');
            foreach (var expando in expandoArray)
            {
                if (expando != string.Empty)
                {
                    //we cannot support pluginspecific attributes because 
                    //we need the tag (static) to query them, dynamic cap is not available when SetAttributeValue has to do its job
                    attributes.Add(new AttributeDescriptor (expando, "Dynamic HTML attribute.", typeof(string)));
                }
            }
        }

        #endregion

        #region IElement Members

        /// <summary>
        /// Name resolution order: the fixed pseudo-attributes, then the DOM attribute. Only if the
        /// attribute is null and the name is not a declared tag attribute does it fall back to the
        /// computed style, and an empty style is turned into null.
        /// </summary>
        public override object GetAttributeValue(Element element, string name)
        {
            if (name == "tagname") 
            { 
                return tag;
            }
            if (name == "tagvalue") 
            { 
                return GetTagAttribute("value");
            }
            if (name == "innertext") 
            {
                return Proxy.GetElementValue(elemId, "#INNERTEXT");
            }
            if (name == "handle") 
            {
                return parentDocument.TabHwnd;
            }
            if (name == "safeclass")
            {
                // Recursively reads "class" through this same method and passes the result, which
                // may be null, to the safe-class transform.
                return PseudoAttributes.GetSafeClass(GetAttributeValue(element, "class") as string);
            }

            var attr = GetTagAttribute(name);
            // A declared attribute name that comes back null is returned as null, so it is not
            // confused with a CSS property of the same name.
            if (attr == null && !IsTagAttributeName(name))
            {
                var style = GetStyleAttribute(name);
                if (!string.IsNullOrEmpty(style))
                    return style;
                return null;
            }

            return attr;
        }

        public string InvokeOnEmbedElement(string param)
        {
            return Proxy.InvokeFlashCallFunction(elemId, param);
        }

        /// <summary>
        /// Setting "tagvalue" writes the value attribute. Setting "innertext" writes the innerText
        /// property. Every other name goes to SetTagAttribute as a string, null included.
        /// </summary>
        public override void SetAttributeValue(Element element, string name, object value)
        {
            if (name == "tagvalue")
            {
                AssertArgumentType(typeof(string), value, allowNull: true);
                SetTagAttribute("value", (string)value);

                // For select and input a "change" event is raised after the write, so page scripts
                // react as they would to user input.
                if (tag == "select" || tag == "input")
                    WebFlavor.RaiseDomUiEvent(element, "change");

                return;
            }
            if (name == "innertext")
            {
                AssertArgumentType(typeof(string), value, allowNull: true);
                SetTagAttribute("innerText", (string)value);
                return;
            }
            // Only option elements get this path. A string is converted to bool, and null means
            // false. The bool is then written as "true" or "false" and a select change event is
            // raised.
            if (name == "selected" && tag == "option")
            {
                if (value is string)
                    value = ValueConverter.FromString((string)value, typeof(bool));
                else if (value == null)
                    value = false;

                AssertArgumentType(typeof(bool), value);
                SetTagAttribute(name, ((bool)value) ? "true" : "false");

                WebFlavor.RaiseSelectValueChangedEvent(element, "change");
                return;
            }

            AssertArgumentType(typeof(string), value, allowNull: true);
            SetTagAttribute(name, (string)value);
        }

        /// <summary>
        /// Dispatches named actions by exact string comparison. A name that no branch handles ends
        /// at NotSupportedException.
        /// </summary>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            if (name == "flashcallfunction")
            {
                AssertArgumentTypes(new[] { typeof(string) }, args);

                var flashCallFunction = (string)args[0];

                var ret = Proxy.InvokeFlashCallFunction(elemId, flashCallFunction);

                return ret;
            }
            if (name == "getinnerhtml")
            {
                AssertArgumentTypes(new Type[0], args);
                return Proxy.GetElementValue(elemId, "innerHTML");
            }
            if (name == "getstyle")
            {
                AssertArgumentTypes(new[] { typeof(string) }, args);
                return GetStyleAttribute((string)args[0]);
            }
            if (name == "setstyle")
            {
                AssertArgumentTypes(new[] { typeof(string), typeof(string) }, args, new[] { false, true });
                SetStyleAttribute((string)args[0], (string)args[1]);
                return null;
            }
            if (name == "performclick")
            {
                 AssertArgumentTypes(new Type[0], args);
                try { 
                    // Polls the tab status up to 20 times, 50 ms apart, which is about one second,
                    // and stops early on "complete" or on an empty status. The click is sent even
                    // if the page never completes. Proxy failures are swallowed and the action
                    // returns null.
                    var tries = 20;
                    while (tries-- > 0)
                    {
                        var navigationState = Proxy.GetTabInfo(WindowId, tabId).Status;
                        if (navigationState == "complete" || string.IsNullOrEmpty(navigationState))
                            break;

                        Thread.Sleep(50);
                    }

                    Proxy.PerformClick(WindowId, tabId, elemId, 0, 0);
                } 
                catch (Exception) { }
                return null;
            }
            // Identical to "performclick": the same wait loop followed by a synthetic click at
            // offset 0,0.
            if (name == "press")
            {
                AssertArgumentTypes(new Type[0], args);
                try
                {
                    var tries = 20;
                    while (tries-- > 0)
                    {
                        var navigationState = Proxy.GetTabInfo(WindowId, tabId).Status;
                        if (navigationState == "complete" || string.IsNullOrEmpty(navigationState))
                            break;

                        Thread.Sleep(50);
                    }
                
                    Proxy.PerformClick(WindowId, tabId, elemId, 0, 0);
                }
                catch (Exception) { }
                return null;
            }
            if (name == "getdochtml")
            {
                AssertArgumentTypes(new Type[0], args);
                if (this.IsFrameElement)
                {
                    // Builds an id with the frame's own frame id and element 0, which addresses
                    // the frame's document instead of the iframe node, so that its outer HTML can
                    // be read.
                    var elemIdInFrame = new NpPtr(elemId.WndId, elemId.TabId, this.FrameElementFrameId, 0);
                    return Proxy.GetElementValue(elemIdInFrame, "#FRAMEOUTERHTML");
                }
                return null;
            }
            // Handled only for frame and iframe elements. For other elements this name matches no
            // later branch and reaches the NotSupportedException.
            if (name == "executescript")
            {
                if (this.IsFrameElement)
                {
                    // When the first argument is "raiseEvent", the arguments are expected to be:
                    // event name, bubbles flag, and script text. Otherwise a single script string
                    // is expected.
                    var executionContext = args != null && args.Length > 0 ? (string)args[0] : null;
                    if (executionContext != null && executionContext == "raiseEvent")
                    {
                        var eventname = (string)args[1];
                        var bubbles = (bool)args[2] ? "true" : "false";
                        var javascript = (string)args[3];

                        var partarray = new[] { eventname, bubbles, javascript };
                        // The script is run in the frame's own frame id, using window id -1 and an
                        // empty element id.
                        return Proxy.ExecuteScript(-1, tabId, FrameElementFrameId, NpPtr.Empty, "raiseEvent", partarray);
                    }

                    AssertArgumentTypes(new[] { typeof(string) }, args);
                    var javascriptCall = ChromeWebFlavor.GetJavascriptCallWrapper((string)args[0]);

                    return Proxy.ExecuteScript(-1, tabId, FrameElementFrameId, NpPtr.Empty, javascriptCall, new string[0]);
                }
            }
            // Selecting an option writes selected="true" and then fires the same change event as
            // setting the "selected" attribute.
            if (name == "select" && tag == "option")
            {
                SetTagAttribute("selected", "true");
                WebFlavor.RaiseSelectValueChangedEvent(element, "change");
                return null;
            }
            if (name == "raiseevent")
            {
                AssertArgumentTypes(new[] { typeof(string) }, args);

                string eventname = (string)args[0];

                WebFlavor.RaiseDomUiEvent(element, eventname);
                return null;
            }
            
            throw new NotSupportedException("The operation is not supported.");
        }

        /// <summary>
        /// Returns true straight away when the element is already fully inside the viewport.
        /// Otherwise the proxy is asked to scroll it into view via "#ENSUREVISIBLE", and a null
        /// answer counts as failure. body is treated as visible because there is nothing to scroll.
        /// </summary>
        public override bool EnsureVisible()
        {
            try
            {
                if (CalculateVisibility(true))
                    return true;
            
                if (tag == "body") 
                    return true; //No methods for EnsureVisible on Body (and that is working fine in original Ranorex too)

                if (Proxy.GetElementValue(elemId, "#ENSUREVISIBLE") == null) 
                    return false;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Focus is requested through the "#FOCUS" value query. The result and any error are
        /// ignored.
        /// </summary>
        public override void Focus()
        {
            try
            {
                Proxy.GetElementValue(elemId, "#FOCUS");
            }
            catch
            {
            }
        }

        #endregion

        #region LineageFind

        /// <summary>
        /// Point-based child lookup is not done at this level. An empty lineage with
        /// FindRefineMode.None is returned.
        /// </summary>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;
            return new LinkedList<FlavorElement>();
        }

        public override LinkedList<FlavorElement> GetChildLineageFromUid(string uidValue, out UidFindResult result)
        {
            return ChromeWebFlavor.GetElementFromUid(uidValue, parentDocument, this, out result);
        }

        /// <summary>
        /// Children of a frame element live in that frame's document, so the frame itself becomes
        /// their parent frame element. Other elements pass on their own frame ancestor.
        /// </summary>
        public override IList<LinkedList<FlavorElement>> GetChildLineagesFromPath(RxPath path, int startIndex, bool findSingle, out int consumedSteps)
        {
            return PluginOperations.GetChildLineagesFromPath(parentDocument, Proxy,
                (pd, pe, pfe, eleId) => new ChromeWebFlavorElement(pd, pe, pfe, eleId, null),
                IsFrameElement ? this : parentFrameElement, //pfe parameter
                path, startIndex, findSingle, out consumedSteps);
        }

        public override bool SupportsNativePathSearch => IsFrameElement && WebFlavor.IsFromPathSearchEnabled;

        #endregion
        /// <summary>
        /// Two elements are equal when they are the same object or share an element id. An html
        /// element also matches any frame or iframe, and the reverse, and it matches a document
        /// element. These cases cover a document that was recorded as its root html node.
        /// </summary>
        public override bool IsEqual(FlavorElement flavorElem)
        {
            if (ReferenceEquals(this, flavorElem))
            {
                return true;
            }

            ChromeWebFlavorElement el = flavorElem as ChromeWebFlavorElement;
            if (el != null)
            {
                if (el.ElemId.Equals(elemId))
                {
                    return true;
                }

                // catches situation where html element will be recorded/sent as document instead of html
                if (tag == "html")
                {
                    if (el.tag == "frame" || el.tag == "iframe")
                    {
                        return true;
                    }
                }

                if (el.tag == "html")
                {
                    if (tag == "frame" || tag == "iframe")
                    {
                        return true;
                    }
                }
            }
            if (flavorElem is ChromeWebDocumentFlavorElement)
            {
                if (tag == "html")
                {
                    return true;
                }
            }

            return false;
        }

        #region Private Members

        /// <summary>
        /// Expects "left,top,width,height". A part that cannot be parsed becomes 0. A negative size
        /// is normalized by moving the origin. For example, "10,20,-5,30" gives x 5, y 20, width 5,
        /// height 30. A null or empty input gives Rectangle.Empty.
        /// </summary>
        internal static Rectangle ParseRectangle(string coordString)
        {
            if (string.IsNullOrEmpty(coordString))
                return Rectangle.Empty;

            var coords = coordString.Split(',');
            
            int.TryParse(coords[0], out int left);
            int.TryParse(coords[1], out int top);
            int.TryParse(coords[2], out int width);
            int.TryParse(coords[3], out int height);

            if (width < 0)
            {
                left += width;
                width = -width;
            }
            if (height < 0)
            {
                top += height;
                height = -height;
            }

            return new Rectangle(left, top, width, height);
        }

        /// <summary>
        /// Reads "centerX,centerY,radius" in the circle area coords format. int.Parse throws on
        /// non-numeric parts, and callers catch that.
        /// </summary>
        protected static Point ParseCircle(string coordString, out int radius)
        {
            var coords = coordString.Split(',');
            var mid_x = int.Parse(coords[0]);
            var mid_y = int.Parse(coords[1]);
            var r = int.Parse(coords[2]);

            radius = r;
            return new Point(mid_x, mid_y);
        }

        /// <summary>
        /// Reads the coordinates as consecutive x,y pairs, so "0,0,10,0,5,8" gives three points.
        /// </summary>
        protected static List<Point> ParsePolygon(string coordString)
        {
            var coords = coordString.Split(',');
            var pointList = new List<Point>();

            for (int i = 0; i < coords.Length; i += 2)
            {
                var x = int.Parse(coords[i]);
                var y = int.Parse(coords[i + 1]);

                pointList.Add(new Point(x, y));
            }

            return pointList;
        }

        /// <summary>
        /// The tag and element id are the values that identify this element at runtime.
        /// </summary>
        protected override object[] GetRuntimeTokenValues()
        {
            return new object[]
            {
                tag,
                elemId
            };
        }

        /// <summary>
        /// Converts an area's coords attribute into a screen rectangle inside the image. Only the
        /// "rect", "circle" and "poly" shapes produce a result, and any other shape gives
        /// Rectangle.Empty.
        /// </summary>
        private static Rectangle GetRectFromArea(Rectangle imgRect, string areaRectStr, string shapeStr, double zoom)
        {
            if (shapeStr == "rect")
            {
                var ret = ParseRectangle(areaRectStr);
                // A rect area's coords are two corners, not a size. Example: "10,20,50,60" parses
                // as x 10, y 20, width 50, height 60. Subtracting gives width 40 and height 40, a
                // box from (10,20) to (50,60).
                ret.Width -= ret.X;
                ret.Height -= ret.Y;

                ret = WebFlavor.TransformToScreen(zoom, ret);

                ret.Offset(imgRect.Location);

                return ret;
            }
            if (shapeStr == "circle")
            {
                int circleRadius;
                var circlePoint = ParseCircle(areaRectStr, out circleRadius);

                // The circle's bounding box. Example: "30,40,10" gives x 20, y 30, width 20,
                // height 20.
                var ret = new Rectangle(
                          circlePoint.X - circleRadius,
                          circlePoint.Y - circleRadius,
                          2 * circleRadius, 2 * circleRadius);

                ret = WebFlavor.TransformToScreen(zoom, ret);
                ret.Offset(imgRect.Location);
                return ret;
            }
            if (shapeStr == "poly")
            {
                var listPoints = ParsePolygon(areaRectStr);
                // The bounding box of all polygon points. Minimums start at int.MaxValue and
                // maximums at 0.
                var x_min = int.MaxValue;
                var x_max = 0;
                var y_min = int.MaxValue;
                var y_max = 0;

                foreach (var point in listPoints)
                {
                    if (point.X < x_min)
                        x_min = point.X;

                    if (point.Y < y_min)
                        y_min = point.Y;

                    if (point.X > x_max)
                        x_max = point.X;

                    if (point.Y > y_max)
                        y_max = point.Y;
                }

                // A polygon that collapses to a line or a point in either axis has no area and
                // yields Rectangle.Empty.
                if (x_min < x_max && y_min < y_max)
                {
                    var ret = new Rectangle(x_min, y_min, x_max - x_min, y_max - y_min);

                    ret = WebFlavor.TransformToScreen(zoom, ret);
                    ret.Offset(imgRect.Location);
                    return ret;
                }
                else
                    return Rectangle.Empty;
            }

            return Rectangle.Empty;
        }

        /// <summary>
        /// Returns the frame element's padding plus border width, left and top, scaled by zoom.
        /// Styles are queried in this element's frame id. Example: padding 2 and border 1 at zoom
        /// 1.25 gives 3.75, which rounds to 4 on each axis. Any failure gives Point.Empty, meaning
        /// no offset.
        /// </summary>
        private Point GetFrameContentOffset(NpPtr elemId, double z)
        {
            int x;
            int y;
            try
            {
                x = WebFlavor.ParseStyleIntValue(Proxy.GetElementStyle(WindowId, tabId, this.elemId.FrameId, elemId, "padding-left"))
                  + WebFlavor.ParseStyleIntValue(Proxy.GetElementStyle(WindowId, tabId, this.elemId.FrameId, elemId, "border-left-width"));

                y = WebFlavor.ParseStyleIntValue(Proxy.GetElementStyle(WindowId, tabId, this.elemId.FrameId, elemId, "padding-top"))
                  + WebFlavor.ParseStyleIntValue(Proxy.GetElementStyle(WindowId, tabId, this.elemId.FrameId, elemId, "border-top-width"));
            }
            catch (Exception)
            {
                return Point.Empty;
            }
            return new Point((int)Math.Round(x * z), (int)Math.Round(y * z));
        }

        /// <summary>
        /// Works in coordinates relative to the document or frame, not the screen. With
        /// requireTotalVisibility false, any overlap with the viewport plus a CSS visibility other
        /// than "hidden" is enough. With it true, scrollable ancestors must not clip the element,
        /// and the element must fit entirely inside the viewport.
        /// </summary>
        private bool CalculateVisibility(bool requireTotalVisibility)
        {
            try
            {
                if (tag == "img")
                {
                    var useMapProperty = Proxy.GetElementValue(elemId, "usemap");
                    // An img with a usemap value longer than one character is reported invisible,
                    // whatever its geometry.
                    if (useMapProperty != null && useMapProperty.Length > 1)
                        return false; //gracefully supress visibility in IE for images in which html attribute usemap is set
                }

                var elemRect = ParseRectangle(Proxy.GetElementValue(elemId, "#RECT"));
                // A zero-size box means not rendered, except for map and area, whose own box is
                // allowed to be empty.
                if (elemRect.Width == 0 && elemRect.Height == 0 && tag != "map" && tag != "area")
                    return false;

                elemRect = WebFlavor.TransformToScreen(ParentDocument.GetZoom(), elemRect);

                Rectangle offsetter;
                if (parentFrameElement != null)
                    offsetter = parentFrameElement.ElementRectangle;
                else
                    offsetter = parentDocument.ElementRectangle;

                // Adds 2 pixels of tolerance to the viewport size for edge comparisons.
                int docWidth = offsetter.Width + 2;
                int docHeight = offsetter.Height + 2;
                if (requireTotalVisibility && parentFrameElement != null) //Browser doesn't respect it's own window size
                {
                    docWidth -= 16;  //Hardcoded scrollbar width in pixel
                    docHeight -= 16; //Hardcoded scrollbar width in pixel
                }

                // Each pair of conditions asks whether either edge of the element falls on the
                // inner side of that viewport boundary, so partial overlap counts as on screen.
                bool visibleOnScreen =
                        (elemRect.Left >= 0 || elemRect.Right >= 0) &&
                        (elemRect.Left <= docWidth || elemRect.Right <= docWidth) &&
                        (elemRect.Top >= 0 || elemRect.Bottom >= 0) &&
                        (elemRect.Top <= docHeight || elemRect.Bottom <= docHeight);

                if (!requireTotalVisibility)
                    return visibleOnScreen && (Proxy.GetElementStyle(WindowId, tabId, elemId.FrameId, elemId, "visibility") != "hidden");

                // Walks up from the direct parent and stops at body or html. Each ancestor with a
                // scroll or auto overflow intersects its page-space rectangle into the clip. If
                // the clip is narrower or shorter than the element, the element is partly hidden.
                var tmp = parentElement;
                var clip = elemRect;
                while (tmp != null)
                {
                    var currentParTag = tmp.tag.ToLowerInvariant();
                    if (currentParTag == "body" || currentParTag == "html") 
                        break; //Scrolling in HTML-Nodes does not affect the visibility in the capturing logic

                    string currentOverflow = Proxy.GetElementStyle(tmp.WindowId, tmp.tabId, elemId.FrameId, tmp.elemId, "overflow");
                    if (currentOverflow != null && (currentOverflow.StartsWith("scroll") || currentOverflow == "auto"))
                    {
                        var parentRect = ParseRectangle(Proxy.GetElementValue(tmp.elemId, "#RECT"));
                        clip.Intersect(parentRect);
                        if (clip.Width < elemRect.Width || clip.Height < elemRect.Height)
                            return false;                    
                    }
                    tmp = tmp.parentElement;
                }

                bool visibleInView =
                           elemRect.Left >= 0 &&
                           elemRect.Right <= docWidth &&
                           elemRect.Top >= 0 &&
                           elemRect.Bottom <= docHeight;

                // An element larger than the viewport can never fit fully, so partial on-screen
                // presence is accepted for it.
                if ((docHeight < elemRect.Height || docWidth < elemRect.Width) && visibleOnScreen)
                    return true;

                if (visibleInView)
                    return (Proxy.GetElementStyle(WindowId, tabId, elemId.FrameId, elemId, "visibility") != "hidden");

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A name counts as a declared tag attribute if the generic "webelement" capability defines
        /// it, or if the capability for this tag (for example "inputtag") does. Null and empty
        /// names are not attributes.
        /// </summary>
        private bool IsTagAttributeName(string attr)
        {
            if (string.IsNullOrEmpty(attr))
                return false;

            var caps = ElementEngine.Instance.CapabilityLookup;
            if (caps["webelement"].Attributes.ContainsKey(attr))
                return true;

            if (caps.TryGetValue(tag + "tag", out var cap))
                return cap.Attributes.ContainsKey(attr);

            return false;
        }

        /// <summary>
        /// Names starting with "data-" are never looked up as styles and return null.
        /// </summary>
        private string GetStyleAttribute(string name)
        {
            //see https://github.com/mozilla/geckodriver/issues/1036
            if (name.StartsWith("data-", StringComparison.OrdinalIgnoreCase))
                return null;

            return Proxy.GetElementStyle(WindowId, tabId, elemId.FrameId, elemId, name);
        }

        private void SetStyleAttribute(string name, string value)
        {
            Proxy.SetElementStyle(WindowId, tabId, elemId, name, value);
        }

        /// <summary>
        /// The name is first mapped by FixTagAttrNameChromeFirefox for this tag. For a valueless
        /// attribute such as disabled, an empty or null result becomes "False", and any other value
        /// is returned unchanged. Proxy errors give null.
        /// </summary>
        private string GetTagAttribute(string name)
        {
            try
            {
                name = WebFlavor.FixTagAttrNameChromeFirefox(name, tag);

                var res = Proxy.GetElementValue(elemId, name);
                if (WebPlugin.IsValuelessAttribute(name))
                {
                    if (string.IsNullOrEmpty(res))
                        return "False";
                    // Originally in Chrome/Firefox with !string.IsNullOrEmpty(res).
                    // But WebPlugin.IsValuelessAttribute says "Valueless attributes are false by default"
                    else
                        return res;
                }
                return res;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A valueless attribute is written as "true", or as null when the value is empty, "false"
        /// or "False". All other attributes are written as given.
        /// </summary>
        private void SetTagAttribute(string name, string value)
        {
            name = WebFlavor.FixTagAttrNameChromeFirefox(name, tag);

            if (WebPlugin.IsValuelessAttribute(name))
            {
                Proxy.SetElementValue (WindowId, tabId, elemId, name, (string.IsNullOrEmpty(value) || value == "false" || value == "False" ? null : "true"));
            }
            else
            {
                Proxy.SetElementValue(WindowId, tabId, elemId, name, value);
            }
        }

        #endregion
    }
}
