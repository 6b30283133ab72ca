using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using NLog;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
	public class FirefoxWebFlavorElement
        : FlavorElement
        , IWebFlavorElement
        , IFirefoxFlashInvokable
	{
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly string tag;
        private readonly FirefoxWebDocumentFlavorElement parentDocument;
        private readonly FirefoxWebFlavorElement parentFrameElement;   
        private readonly FirefoxWebFlavorElement parentElement;
        private readonly int tabId;     //Cached TAB ID
        private readonly NpPtr elemId;

        private long frameElementFrameId = NpPtr.NoFrameId;

        internal FirefoxWebFlavorElement(FirefoxWebDocumentFlavorElement parentDocument,
            FirefoxWebFlavorElement parentElement, FirefoxWebFlavorElement parentFrameElement,
            NpPtr elemId, string tag = null)
            : base("firefoxweb")
        {
            this.parentDocument = parentDocument;
            this.parentFrameElement = parentFrameElement;
            this.parentElement = parentElement;
            this.elemId = elemId;
            tabId = parentDocument.TabId;
            
            //NOTE: elements can only have just one tag, so cache them
            if (tag == null)
            {
                this.tag = Proxy.GetElementValue(elemId, "tagName");
                this.tag = (this.tag ?? string.Empty).ToLowerInvariant();
            }
            else
                this.tag = tag.ToLowerInvariant();
        }

        ~FirefoxWebFlavorElement()
        {
            //Check that parentDocument is not null since the destructor can be called at anytime during runtime by the gc
            if (parentDocument != null)
            {
                //Touch the parent document to keep it alive until all children elements are garbage collected.
                //Win32.IsWindow is one of the faster win32 calls
                Win32.IsWindow(parentDocument.RootHwnd);
            }
        }

        public FirefoxWebDocumentFlavorElement ParentDocument
        {
            get { return parentDocument; }
        }

        public FirefoxWebFlavorElement ParentFrameElement
        {
            get { return parentFrameElement; }
        }

        public NpPtr ElemId
        {
            get { return elemId; }
        }

        public string Tag
        {
            get { return tag; }
        }

        public override Rectangle ElementRectangle
        {
            get
            {
                try
                {
                    double zoom = ParentDocument.GetZoom();

                    if (tag == "area" || tag == "map")
                    {
                        /* If current element is an Image Map Area or Image Map, we now need to get
                        the coordinates of the image to which this image map applies.
                        The AREA element can only be a child of MAP element.
                        The MAP elements can only be a child of IMG element */

                        NpPtr imgElemId = Proxy.GetImageElementFromImageMap(WindowId, tabId, tag == "area" ? parentElement.elemId : elemId);
                        Rectangle imgRect = ParseRectangle(Proxy.GetElementValue(imgElemId, "#RECT"));

                        imgRect = WebFlavor.TransformToScreen(zoom, imgRect);

                        if (tag == "map")
                        {
                            //A map element
                            return imgRect;
                        }
                        if (tag == "area")
                        {
                            //Area element of a map
                            string coords = Proxy.GetElementValue(elemId, "coords");
                            string shape = Proxy.GetElementValue(elemId, "shape");

                            return GetRectFromArea(imgRect, coords, shape, zoom);
                        }
                        return Rectangle.Empty;
                    }

                    //The default, un-refined rendering rectangle
                    Rectangle r = ParseRectangle(Proxy.GetElementValue(elemId, "#RECT"));

                    //Calculate screen coordinates
                    r = WebFlavor.TransformToScreen(zoom, r);

                    return r;
                }
                catch (Exception)
                {

                }
                return Rectangle.Empty;
            }
        }

        public override bool IsClientRectangle
        {
            get { return false; }
        }

        public override bool Enabled
        {
            get
            {
                try
                {
                    //Possible elements with "disabled" attribute - via MSDN
                    if (tag == "button" || tag == "fieldset" || tag == "input" || tag == "command" || tag == "keygen" || tag == "select")
                    {
                        string d = GetTagAttribute("disabled");

                        //Disabled if the attribute was found and it doesn't contain "false"
                        //No disabled attribute => enabled control
                        return string.IsNullOrEmpty(d) || d.ToLowerInvariant() == "false";
                    }

                    //Unknown tag, assume enabled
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
                    //NOTE: this attribute is always enabled. Still, if can't be enabled won't be any errors, it would just return "false"
                    return Proxy.GetElementValue(elemId, "#HASFOCUS") == "true";
                }
                catch (Exception)
                {

                }
                return false;
            }
        }

        public override bool Valid
        {
            get
            {
                try
                {
                    string val = Proxy.GetElementValue(elemId, "#VALID");

                    if (val == "#noowner")
                        return false;

                    if (tag == "body" || tag == "html")
                        return ParentDocument.Valid;

                    if (val == "#nocontain")
                        return false;

                    return val == "valid" && ParentDocument.Valid;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public override bool Visible
        {
            get { return CalculateVisibility(false); }
        }

        public override bool IsUidDomainRoot
        {
            get { return IsFrameElement; }
        }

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
                    frameElementFrameId = ParentFrameElement?.FrameElementFrameId ?? NpPtr.RootFrameId;

                return frameElementFrameId;
            }
        }

        // Each element knows the WindowId.
        internal int WindowId
        {
            get { return parentDocument.CalcWindowId(); }
        }

        internal bool IsFrameElement
        {
            get { return tag == "frame" || tag == "iframe"; }
        }

        protected internal override bool DontCache
        {
            get
            {
                return true;
            }
        }

        private IDom Proxy
        {
            get { return parentDocument.Proxy; }
        }

        #region FlavorElement Overrides

        /// <summary>
        /// Retrieves the basic role and possible capabilities of the FlavorElement.
        /// The role identifies which controls can be interacted wiith by performing general logic.
        /// For example: If the role is Role.Button, by performing a single click, this FlavorElement would get clicked.
        /// </summary>
        /// <param name="parent">The parent element the interface that you could get as parameter.</param>
        /// <param name="role">The role out parameter ( should be one of the Ranorex.Core.Role enumerations ). If the control
        /// doesn't fit in any of the given roles, use Role.Unknown and override the Capabilities out parameter.</param>
        /// <param name="capabilities">The list of capabilities.</param>
        /// <param name="preferredCap">The preferred capability.</param>
        public override void GetElementCapabilities(Core.Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            if (tag.Equals("button"))
                role = Role.Button;
            else
                role = Role.Unknown;

            string tagCap = tag + "tag";

            //Register first in the DomCapabilities class, then it should be available for use here
            if (ElementEngine.Instance.Capabilities.ContainsKey(tagCap))
            {
                capabilities = new string[] { "webelement", tagCap };
                preferredCap = tagCap;
            }
            else
            {
                capabilities = new string[] { "webelement" };
                preferredCap = "webelement";
            }
        }


        /// <summary>
        /// Defines the dynamic attributes an action and also the static descriptor for the flavor ( if you pass it down in the constructor ).
        /// Those attributes and actions are also used by the AddElement() functionality so UI Elements that are created inside the editor
        /// as a dynamic element won't loose attributes.
        /// Override this method to get a hook for adding runtime attributes / actions.
        /// Those methods are typically called once ( for one instance ).
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        /// <param name="actions">The actions.</param>
        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
        {
            base.GetDynamicDescriptors(out attributes, out actions);

            string expando = Proxy.GetElementValue(elemId, "#EXPANDO");

            if (expando == null)
                return;

            foreach (string att in expando.Split(';'))
            {
                if (att != string.Empty)
                    attributes.Add(new AttributeDescriptor(att, "Dynamic HTML attribute.", typeof(string), 0, false));
            }
        }

        /// <summary>
        /// Gets attribute value of an element
        /// </summary>
        /// <param name="element">The element to get the attribute value from</param>
        /// <param name="name">name of the attribute to get</param>
        /// <returns>the value of the attribute</returns>
        /// <exception cref="System.Exception">If for some reason the value could not be retrieved.</exception>
        public override object GetAttributeValue(Core.Element element, string name)
        {
            if (name == "tagname")
                return tag;

            if (name == "tagvalue")
                return GetTagAttribute("value");

            if (name == "innertext")
                return Proxy.GetElementValue(elemId, "#INNERTEXT");

            if (name == "handle")
                return parentDocument.TabHwnd;

            if (name == "safeclass")
                return PseudoAttributes.GetSafeClass(GetAttributeValue(element, "class") as string);
            
            string tag_value = GetTagAttribute(name);

            if (tag_value == null && !IsTagAttributeName(name))
            {
                //If there is no such read-only property let's try a CSS style
                string style_value = GetStyleAttribute(name);

                if (!string.IsNullOrEmpty(style_value))
                    return style_value;

                //Return null if no such style attribute
                return null;
            }
            
            return tag_value;
        }

        /// <summary>
        /// Invokes a token 'flashcallfunction'. Typically called on pseudo EMBED-Elements inside of object elements
        /// </summary>
        public string InvokeOnEmbedElement(string param)
        {
            return Proxy.InvokeFlashCallFunction(elemId, param);
        }

        /// <summary>
        /// Gets attribute value of an element
        /// </summary>
        /// <param name="element">The element to get the attribute value from</param>
        /// <param name="name">name of the attribute to set</param>
        /// <param name="value">new value of the attribute</param>
        /// <exception cref="System.Exception">If for some reason the value could not be set.</exception>
        public override void SetAttributeValue(Core.Element element, string name, object value)
        {
            if (name == "tagvalue")
            {
                AssertArgumentType(typeof(string), value, true);
                SetTagAttribute("value", (string)value);

                // need to simulate that the value gets changed on the client
                if (tag == "select" ||
                    tag == "input")
                {
                    WebFlavor.RaiseDomUiEvent(element, "change");
                }
                return;
            }
            if (name == "innertext")
            {
                AssertArgumentType(typeof(string), value, true);
                SetTagAttribute("innerText", (string)value);
                return;
            }

            if (name == "selected" && tag == "option")
            {
                if (value is string)
                {
                    value = ValueConverter.FromString((string)value, typeof(bool));
                }
                else if (value == null)
                {
                    value = false;
                }

                AssertArgumentType(typeof(bool), value);
                SetTagAttribute(name, (bool)value ? "true" : "false");

                // need to simulate that the value gets changed on the client
                WebFlavor.RaiseSelectValueChangedEvent(element, "change");
                return;
            }

            AssertArgumentType(typeof(string), value, true);
            SetTagAttribute(name, (string)value);
        }

        /// <summary>
        /// Invokes a specific action / method, previously set up using RegisterAction
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The name of the action.</param>
        /// <param name="args">The arguments ( input / out ) given to the method.</param>
        /// <returns>The return value for a given action.</returns>
        /// <exception cref="System.InvalidOperationException">If the arguments do not match the expected ones.</exception>
        /// <exception cref="System.NotSupportedException">If the action could not be found or it's not possible to invoke it.</exception>
        public override object InvokeAction(Core.Element element, string name, object[] args)
        {
            switch (name)
            {
                case "flashcallfunction":
                    AssertArgumentTypes(new Type[] { typeof(string) }, args);
                    return Proxy.InvokeFlashCallFunction(elemId, (string)args[0]);
                    
                case "getinnerhtml":
                    AssertArgumentTypes(new Type[] { }, args);
                    return Proxy.GetElementValue(elemId, "innerHTML");

                case "getstyle":
                    AssertArgumentTypes(new Type[] { typeof(string) }, args);
                    return GetStyleAttribute((string)args[0]);

                case "setstyle":
                    AssertArgumentTypes(new Type[] { typeof(string), typeof(string) }, args, new[] { false, true });
                    SetStyleAttribute((string)args[0], (string)args[1]);
                    return null;

                case "press":
                case "performclick":
                    AssertArgumentTypes(new Type[] { }, args);

                    // wait for the page to be loaded
                    // this should ensure the new node exists after clicking &c.
                    try
                    {
                        int reads = 20;
                        while (reads-- > 0)
                        {
                            var status = Proxy.GetTabInfo(WindowId, tabId).Status;
                            if (status == "complete" || string.IsNullOrEmpty(status))
                                break;
                            //	very small timeout for reading the status of page
                            Thread.Sleep(50);
                        }

                        Proxy.PerformClick(WindowId, tabId, elemId, 0, 0);
                    }
                    catch (Exception)
                    {
                        //May throw: no such extension: Document removed to recover idle proxies.
                    }

                    return null;

                case "getdochtml":
                    {
                        AssertArgumentTypes(new Type[] { }, args);

                        if (IsFrameElement)
                        {
                            NpPtr newElemId = new NpPtr(elemId.WndId, elemId.TabId, FrameElementFrameId, 0);
                            return Proxy.GetElementValue(newElemId, "#FRAMEOUTERHTML");
                        }

                        return null;
                    }

                case "executescript":
                    {
                        if (IsFrameElement)
                        {
                            AssertArgumentTypes(new Type[] { typeof(string) }, args);

                            //Execute script in the context of this frame
                            return Proxy.ExecuteScript(-1, tabId, FrameElementFrameId, NpPtr.Empty,
                                FirefoxWebFlavor.GetJavascriptCallWrapper((string)args[0]), Array.Empty<string>());
                        }

                        break;
                    }
                case "select":
                    // targeting HTML options
                    // set the selected attribute = true
                    if (tag == "option")
                    {
                        SetTagAttribute("selected", "true");
                        // need to simulate that the value gets changed on the client
                        WebFlavor.RaiseSelectValueChangedEvent(element, "change");

                        return null;
                    }

                    break;

                case "raiseevent":
                    AssertArgumentTypes(new Type[] { typeof(string) }, args);
                    WebFlavor.RaiseDomUiEvent(element, (string)args[0]);
                    return null;
            }

            //NOTE: For any special actions defined fort a specific element, please extend here.
            throw new NotSupportedException("The operation is not supported.");
        }

        public override bool EnsureVisible()
        {
            try
            {
                bool visibility = CalculateVisibility(true);
                if (visibility)
                    return true;

                if (tag == "body")
                {
                    return true;
                }

                if (Proxy.GetElementValue(elemId, "#ENSUREVISIBLE") != null)
                    return true;
            }
            catch
            {

            }
            return false;
        }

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

        /// <summary>
        ///     Find a child element of the current element from a screen point.
        ///     Callee should fall back on this behavior, and call it as the last
        ///     resort, if there are no descendant-specific rules to apply.
        /// </summary>
        /// <param name="screenLocation"></param>
        /// <param name="refineMode"></param>
        /// <returns></returns>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            //By default always ignore children
            refineMode = FindRefineMode.None;
            return new LinkedList<FlavorElement>();
        }

        /// <summary>
        ///     Find a child element of the current element from a unique id.
        /// </summary>
        /// <param name="uidValue">uidValue</param>
        /// <param name="result">Returns the status of this request</param>
        /// <returns>The lineage that satisfies the unique id while starting from this element.
        /// Can be an empty list but not <c>null</c>.</returns>
        public override LinkedList<FlavorElement> GetChildLineageFromUid(string uidValue, out UidFindResult result)
        {
            return FirefoxWebFlavor.GetElementFromUid(uidValue, parentDocument, this, out result);
        }

        /// <summary>
        /// Gets a list of child element lineages matching the specified path restrictions.
        /// </summary>
        /// <param name="path">The path to find a match in the children with.</param>
        /// <param name="startIndex">The index to start considering the steps from.</param>
        /// <param name="findSingle">if set to <c>true</c> only a single match is returned, otherwise there's no restriction on how many matches must be fetched.</param>
        /// <param name="consumedSteps">How many path steps were matched. The matching always starts with the first element and the step index.</param>
        /// <returns>
        /// Lists of element lineages uniquely specifying an element each.
        /// Can be an empty list but not <c>null</c>.
        /// </returns>
        public override IList<LinkedList<FlavorElement>> GetChildLineagesFromPath(RxPath path, int startIndex, bool findSingle, out int consumedSteps)
        {
            // don't automatically descend into frames from FirefoxWeb documents
            // this saves roundtrips to firefox since we don't need
            // to know about the inner frame documents when we're
            // not searching in them
            return PluginOperations.GetChildLineagesFromPath(parentDocument,
				Proxy,
				(pd, pe, pfe, eleId) => new FirefoxWebFlavorElement(pd, pe, pfe, eleId, null),
				IsFrameElement ? this : parentFrameElement,
				path, startIndex, findSingle, out consumedSteps);
        }

        public override bool SupportsNativePathSearch
        {
            get
            {
                // we perform native search if
                // we're targeting a frame element itself
                return IsFrameElement && WebFlavor.IsFromPathSearchEnabled;
            }
        }

        public override bool IsEqual(FlavorElement flavorElem)
        {
            if (this == flavorElem)
            {
                return true;
            }

            FirefoxWebFlavorElement webelem = flavorElem as FirefoxWebFlavorElement;

            if (webelem != null)
            {
                if (webelem.ElemId.Equals(elemId))
                {
                    return true;
                }

                // check if current is html, while a frame, iframe
                // are equal to html if actually they targe a Firefox Web Document
                if (this.tag == "html")
                {
                    if (webelem.tag == "frame" || webelem.tag == "iframe")
                        return true;
                }

                // check if current is frame, iframe & flavorElem
                // is a html then they are equal
                if (webelem.tag == "html")
                {
                    if (this.tag == "frame" || this.tag == "iframe")
                        return true;
                }
            }

            // check if the flavorElem is a Firefox Web Document 
            // & if current element isn't a frame or embed element
            // which are handled above
            if (flavorElem is FirefoxWebDocumentFlavorElement)
            {
                if (tag == "html")
                    return true;
            }
            return false;
        }

        #endregion

        #region Private methods

        internal static Rectangle ParseRectangle(string coordString)
        {
            if (string.IsNullOrEmpty(coordString))
            {
                return Rectangle.Empty;
            }

            string[] parts = coordString.Split(',');
            
            //JS might return negative values
            int x;
            int.TryParse(parts[0], out x);
            int y;
            int.TryParse(parts[1], out y);
            int width;
            int.TryParse(parts[2], out width);
            int height;
            int.TryParse(parts[3], out height);
            
            if (width < 0)
            {
                x += width;
                width = -width;
            }
            
            if (height < 0)
            {
                y += height;
                height = -height;
            }
            
            return new Rectangle(x, y, width, height);
        }

        protected static Point ParseCircle(string coordString, out int radius)
        {
            string[] parts = coordString.Split(',');
            int x = int.Parse(parts[0]);
            int y = int.Parse(parts[1]);
            int r = int.Parse(parts[2]);
            radius = r;
            return new Point(x, y);
        }

        protected static List<Point> ParsePolygon(string coordString)
        {
            string[] parts =
                coordString.Split(',');

            List<Point> points = new List<Point>();

            for (int i = 0; i < parts.Length; i += 2)
            {
                int x = int.Parse(parts[i]);
                int y = int.Parse(parts[i + 1]);
                points.Add(new Point(x, y));
            }

            return points;
        }

        #endregion

        protected override object[] GetRuntimeTokenValues()
        {
            return new object[] { tag, elemId };
        }

        private static Rectangle GetRectFromArea(Rectangle imgRect, string areaRectStr, string shapeStr, double zoom)
        {
            if (shapeStr == "rect")
            {
                Rectangle areaRect = ParseRectangle(areaRectStr);

                areaRect.Width -= areaRect.X;
                areaRect.Height -= areaRect.Y;

                areaRect = WebFlavor.TransformToScreen(zoom, areaRect);

                // Make absolute coordinate
                areaRect.Offset(imgRect.Location);

                return areaRect;
            }

            if (shapeStr == "circle")
            {
                int r;
                Point point = ParseCircle(areaRectStr, out r);

                Rectangle boundingCircle =
                    new Rectangle(
                        point.X - r,
                        point.Y - r,
                        2 * r,
                        2 * r);

                boundingCircle = WebFlavor.TransformToScreen(zoom, boundingCircle);

                // Make absolute coordinate
                boundingCircle.Offset(imgRect.Location);

                return boundingCircle;
            }

            if (shapeStr == "poly")
            {
                List<Point> points =
                    ParsePolygon(areaRectStr);

                int maxX = 0;
                int maxY = 0;
                int minX = int.MaxValue;
                int minY = int.MaxValue;

                foreach (Point point in points)
                {
                    if (point.X < minX)
                    {
                        minX = point.X;
                    }

                    if (point.Y < minY)
                    {
                        minY = point.Y;
                    }

                    if (point.X > maxX)
                    {
                        maxX = point.X;
                    }

                    if (point.Y > maxY)
                    {
                        maxY = point.Y;
                    }
                }

                if (minX < maxX && minY < maxY)
                {
                    //It is possible to have both width and height 0

                    Rectangle boundingRect =
                        new Rectangle(minX,
                            minY,
                            maxX - minX,
                            maxY - minY);
                    boundingRect = WebFlavor.TransformToScreen(zoom, boundingRect);

                    // Make absolute coordinate
                    boundingRect.Offset(imgRect.Location);

                    return boundingRect;
                }

                //Returning default empty rect
                return Rectangle.Empty;
            }

            //unkown shapeStr - return empty rect
            return Rectangle.Empty;
        }

        private bool CalculateVisibility(bool requireTotalVisibility)
        {
            try
            {
                if (tag == "img")
                {
                    //Image those *-maps cannot be supported very well until we have multiple points
                    //for an item / control due to non-rectangle shapes. Thus we'll mark the actual *-map
                    //as not visible.

                    string usemapAttr = Proxy.GetElementValue(elemId, "usemap");
                    if (usemapAttr != null && usemapAttr.Length > 1)
                        return false;
                }

                Rectangle r = ParseRectangle(Proxy.GetElementValue(elemId, "#RECT"));

                //Element with no width and height are not visible
                if (r.Width == 0 && r.Height == 0 && tag != "map" && tag != "area")
                    return false;

                r = WebFlavor.TransformToScreen(ParentDocument.GetZoom(), r);

                Rectangle checkRect;

                if (parentFrameElement != null)
                    checkRect = parentFrameElement.ElementRectangle;
                else
                    checkRect = parentDocument.ElementRectangle;

                int maxWidth = checkRect.Width + 2;
                int maxHeight = checkRect.Height + 2;

                //Take windows scrollbars in some cases into consideration to avoid OffscreenExceptions (RANOREXPRO-3206)
                if (requireTotalVisibility && parentFrameElement != null)
                {
                    //Magic number for scrollbars
                    maxWidth -= 16;
                    maxHeight -= 16;
                }

                //In any case this has to be true
                bool inRelVis = checkRect.IntersectsWith(r);

                bool inPosVis;

                if (!requireTotalVisibility)
                {
                    inPosVis = inRelVis;
                }
                else
                {
                    FirefoxWebFlavorElement ancestor = parentElement;
                    Rectangle ro = r;
                    while (ancestor != null)
                    {
                        string ancestorTag = ancestor.tag.ToLowerInvariant();
                        if (ancestorTag == "body" || ancestorTag == "html")
                            break;

                        //Query element style of an ancestor
                        string qs = Proxy.GetElementStyle(ancestor.WindowId, ancestor.tabId, elemId.FrameId, ancestor.elemId, "overflow");

                        //CSS2 suggests scrollable elements to return 'scroll', 'auto' or 'hidden'
                        //Also if 'overflow-x' overrides 'overflow'
                        if (qs != null)
                        {

                            if (qs.StartsWith("scroll") || qs == "auto")
                            {
                                Rectangle ar = ParseRectangle(Proxy.GetElementValue(ancestor.elemId, "#RECT"));
                                //Possibly scrollable here. So let's see whether the element is visible from here.
                                ro.Intersect(ar);

                                if (ro.Width < r.Width || ro.Height < r.Height)
                                {
                                    //Partially visible => invisible
                                    return false;
                                }
                            }
                        }

                        ancestor = ancestor.parentElement;
                    }

                    inPosVis = r.Left >= 0 &&
                        r.Right <= maxWidth &&
                        r.Top >= 0 &&
                        r.Bottom <= maxHeight;

                    //In some very rare cases the frame rectangle is bigger than the parent rectangle (NOTE: No real-world frame case discovered yet)
                    //then we need to handle this additionally
                    if ((maxHeight < r.Height || maxWidth < r.Width) && inRelVis)
                    {
                        //Parent control is smaller then current element then return relative visibility
                        return true;
                    }
                }

                if (inPosVis)
                {
                    //Check if the element's style hides it
                    return Proxy.GetElementStyle(WindowId, tabId, elemId.FrameId, elemId, "visibility") != "hidden";
                }

                return false;
            }
            catch (Exception)
            {
            }

            return false;
        }

        private bool IsTagAttributeName(string attr)
        {
            if (string.IsNullOrEmpty(attr))
                return false;

            var caps = ElementEngine.Instance.CapabilityLookup;

            // try to resolve attribute in the global web element registry
            if (caps["webelement"].Attributes.ContainsKey(attr))
                return true;

            // try to resolve attribute in the tag specifc registries
            Capability tagSpecific;
            if (caps.TryGetValue(tag + "tag", out tagSpecific) && tagSpecific.Attributes.ContainsKey(attr))
                return true;

            return false;
        }

        private string GetStyleAttribute(string name)
        {
            if (name.StartsWith("data-", StringComparison.OrdinalIgnoreCase))
                return null;

            //NOTE: No fixes needed for CSS attributes at the moment.
            return Proxy.GetElementStyle(WindowId, tabId, elemId.FrameId, elemId, name);
        }

        private void SetStyleAttribute(string name, string value)
        {
            //NOTE: No fixes needed for CSS attributes at the moment.
            Proxy.SetElementStyle(WindowId, tabId, elemId, name, value);
        }

        private string GetTagAttribute(string name)
        {
            try
            {
                name = WebFlavor.FixTagAttrNameChromeFirefox(name, tag);

                string v = Proxy.GetElementValue(elemId, name);

                if (WebPlugin.IsValuelessAttribute(name))
                {
                    //Look whether the value was _not_ found
                    if (string.IsNullOrEmpty(v))
                        return "False";
                    return v;
                }

                return v;
            }
            catch
            {

            }
            return null;
        }

        private void SetTagAttribute(string name, string value)
        {
            name = WebFlavor.FixTagAttrNameChromeFirefox(name, tag);

            if (WebPlugin.IsValuelessAttribute(name))
            {
                Proxy.SetElementValue(WindowId, tabId, elemId, name,
                    (string.IsNullOrEmpty(value) || value == "false" || value == "False") ? null : "true");
            }
            else
                Proxy.SetElementValue(WindowId, tabId, elemId, name, value);
        }
    }
}
