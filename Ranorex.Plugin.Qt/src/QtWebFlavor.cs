using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Core.Repository;
using System.Drawing;
using NLog;
using Ranorex.QtInjector;
using System.Runtime.CompilerServices;

namespace Ranorex.Plugin {
	/// <summary>
	/// Represents the flavor for elements inside QT applications (e.g. QtWebKit).
	/// </summary>
	public class QtWebFlavor : Flavor {
		private static readonly QtWebFlavor instance = new QtWebFlavor();
		private static Logger logger = LogManager.GetCurrentClassLogger();

		QtWebFlavor() : base("QtWeb", "The Qt WebKit DOM flavor.") {
		}

		/// <summary>
		/// Gets the singleton instance for the Qt WebKit Flavor.
		/// </summary>
		public static QtWebFlavor Instance {
			get { return instance; }
		}

		/// <summary>
		/// Gets the name of the UID attribute.
		/// </summary>
		/// <value>The name of the UID attribute.</value>
		public override string UidAttributeName {
			get { return "id"; }
		}

		/// <summary>
		/// Gets the javascript call wrapper.
		/// </summary>
		/// <returns>The javascript call wrapper.</returns>
		/// <param name="code">Javascript code.</param>
		internal static string GetJavascriptCallWrapper(string code)
		{
			// There is possibility that the code will miss the return statement.
			return "(function() {\r\n"
				+ code
				+ "\r\n})()";
		}

		/// <summary>
		/// Gets the element corresponding to the specified UID.  The UID is a value that maps onto one of the attributes and its value.
		/// </summary>
		/// <returns>The element from UID.</returns>
		/// <param name="uidValue">UID in the format of attrName:attrVal. Matching is case-sensitive.</param>
		/// <param name="parentDoc">Parent document.</param>
		/// <param name="parentFrame">Parent frame.</param>
		/// <param name="result">Result.</param>
		internal static LinkedList<FlavorElement> GetElementFromUid(string uidValue, QtWebDocumentFlavorElement parentDoc, QtWebFlavorElement parentFrame, out UidFindResult result)
		{
			try {
				var elemIds = parentDoc.WebKitProxy.GetElementFromUid(parentDoc.WebViewId, parentFrame != null ? parentFrame.ElemId : 0, uidValue);
				if (elemIds != null) {
					if (elemIds.Count == 0) {
						result = UidFindResult.NotFound;
					} else {
						// parent is still needed for this element because it involves Rectangle calculations etc.
						var list = new LinkedList<FlavorElement>();
						QtWebFlavorElement parent = null;
						foreach (long elemId in elemIds) {
							parent = new QtWebFlavorElement(parentDoc, parent, parentFrame, elemId, null);
							list.AddLast(parent);
						}
						result = UidFindResult.Found;
						return list;
					}
				} else {
					result = UidFindResult.Failed;
				}
			} catch (Exception e) {
				result = UidFindResult.Failed;
			}
			return null;
		}

		/// <summary>
		/// Gets the rectangle (in screen coordinates) covered by the specified area, which is an <map> element's <area> element parameters.
		/// </summary>
		/// <returns>The rectangle (in screen coordinates) covered by the specified area.</returns>
		/// <param name="imgRect">A <img> element's absolute location rectangle.</param>
		/// <param name="areaRectStr"></param>
		/// <param name="shapeStr"></param>
		/// <param name="zoom">Zoom.</param>
		internal static Rectangle GetRectFromArea(Rectangle imgRect, string areaRectStr, string shapeStr, double zoom)
		{
			if (shapeStr == "rect") {
				Rectangle retRect = ParseRectangle(areaRectStr);
				retRect.Width -= retRect.X;
				retRect.Height -= retRect.Y;
				retRect = WebFlavor.TransformToScreen(zoom, retRect);
				retRect.Offset(imgRect.Location);
				return retRect;
			} else if (shapeStr == "circle") {
				var radious = 0;
				Point center = ParseCircle(areaRectStr, out radious);
				Rectangle retRect = new Rectangle(
					center.X - radious, center.Y - radious, 2 * radious, 2 * radious);
				retRect = WebFlavor.TransformToScreen(zoom, retRect);
				retRect.Offset(imgRect.Location);
				return retRect;
			} else if (shapeStr == "poly") {
				List<Point> pointList = ParsePolygon(areaRectStr);
				int left = int.MaxValue, right = 0, top = int.MaxValue, bottom = 0;
				foreach (Point aPoint in pointList) {
					if (aPoint.X < left) {
						left = aPoint.X;
					}
					if (aPoint.Y < top) {
						top = aPoint.Y;
					}
					if (aPoint.X > right) {
						right = aPoint.X;
					}
					if (aPoint.Y > bottom) {
						bottom = aPoint.Y;
					}
				}
				if (left < right && top < bottom) {
					Rectangle retRect = new Rectangle(left, top, right - left, bottom - top);
					retRect = WebFlavor.TransformToScreen(zoom, retRect);
					retRect.Offset(imgRect.Location);
					return retRect;
				} else
					return Rectangle.Empty;
			} else
				return Rectangle.Empty;
		}

		/// <summary>
		/// Parses the rectangle from coordinates.
		/// </summary>
		/// <returns>The rectangle.</returns>
		/// <param name="coordString">Coordinate string.</param>
		internal static Rectangle ParseRectangle(string coordString)
		{
			string[] coordStrs = coordString.Split(',');
			var left = int.Parse(coordStrs[0]);
			var top = int.Parse(coordStrs[1]);
			var width = int.Parse(coordStrs[2]);
			var height = int.Parse(coordStrs[3]);
			if (width < 0) {
				left += width;
				width = -width;
			}
			if (height < 0) {
				top += height;
				height = -height;
			}
			return new Rectangle(left, top, width, height);

		}

		/// <summary>
		/// Parses the circle from coordinates.
		/// </summary>
		/// <returns>The circle.</returns>
		/// <param name="coordString">Coordinate string.</param>
		/// <param name="radius">Radius.</param>
		internal static Point ParseCircle(string coordString, out int radius)
		{
			string[] coordStrs = coordString.Split(',');
			var centerX = int.Parse(coordStrs[0]);
			var centerY = int.Parse(coordStrs[1]);
			var r = int.Parse(coordStrs[2]);
			radius = r;
			return new Point(centerX, centerY);
		}

		/// <summary>
		/// Parses the polygon from coordinates.
		/// </summary>
		/// <returns>The polygon.</returns>
		/// <param name="coordString">Coordinate string.</param>
		internal static List<Point> ParsePolygon(string coordString)
		{
			string[] coordStrs = coordString.Split(',');
			List<Point> pointList = new List<Point>();
			for (int i = 0; i < coordStrs.Length; i += 2) {
				var x = int.Parse(coordStrs[i]);
				var y = int.Parse(coordStrs[i + 1]);
				pointList.Add(new Point(x, y));
			}
			return pointList;
		}

		/// <summary>
		/// Determines whether a given attribute name is an attribute name unqualified by a tag name or is specific to a given tag name.
		/// </summary>
		/// <returns><c>true</c> if is tag attribute name the specified tag attr; otherwise, <c>false</c>.</returns>
		/// <param name="tag">Tag.</param>
		/// <param name="attr">Attr.</param>
		internal static bool IsTagAttributeName(string tag, string attr)
		{
			if (string.IsNullOrEmpty(attr))
				return false;
			var lookup = ElementEngine.Instance.CapabilityLookup;
			if (lookup["webelement"].Attributes.ContainsKey(attr))
				return true;
			Capability tagCap;
			if (lookup.TryGetValue(tag + "tag", out tagCap) && tagCap.Attributes.ContainsKey(attr))
				return true;
			return false;
		}
	}

	/// <summary>
	/// A flavor implementation for the WebKit backend.
	/// </summary>
	public class QtWebFlavorElement : FlavorElement {
		readonly QtWebDocumentFlavorElement parentDocument;
		readonly QtWebFlavorElement parentFrameElement;
		readonly QtWebFlavorElement parentElement;
		readonly string tag;
		readonly long elemId;
		static readonly Logger logger = LogManager.GetCurrentClassLogger();

		internal QtWebFlavorElement (QtWebDocumentFlavorElement parentDocument, QtWebFlavorElement parentElement, QtWebFlavorElement parentFrameElement, long elemId, string tag)
		: base ("qtweb")
		{
			this.parentDocument = parentDocument;
			this.parentFrameElement = parentFrameElement;
			this.parentElement = parentElement;
			this.elemId = elemId;
			if (tag == null) {
				this.tag = (string) WebKitProxy.GetElementValue (elemId, "#TAGNAME");
				this.tag = (this.tag ?? string.Empty).ToLowerInvariant ();
			} else {
				this.tag = tag.ToLowerInvariant ();
			}

			WebKitProxy.SetElementValue(elemId, "#ADDREF", string.Empty);
		}

		/// <summary>
		/// Releases a document element corresponding to the specified tag.
		/// </summary>
		~QtWebFlavorElement()
		{
			// there is no need to release element which is part of a released document.
			if (parentDocument == null || !parentDocument.Valid)
				return;
			try {
				WebKitProxy.SetElementValue(elemId, "#RELEASE", string.Empty);
			} catch (Exception ex) {
				logger.Warn("QtWebFlavorElement failed to release." + ex);
			}
		}

		/// <summary>
		/// Gets the parent document.
		/// </summary>
		public QtWebDocumentFlavorElement ParentDocument {
			get { return parentDocument; }
		}

		/// <summary>
		/// Gets the parent frame element.
		/// </summary>
		public QtWebFlavorElement ParentFrameElement {
			get { return parentFrameElement; }
		}

		/// <summary>
		/// Gets the element identifier.
		/// </summary>
		public long ElemId {
			get { return elemId; }
		}


		/// <summary>
		/// Gets the tag name of the IHtmlElement represented by this element.
		/// </summary>
		public string Tag {
			get { return tag; }
		}

		/// <summary>
		/// Gets the rectangle of this flavor element in screen coordinates.
		/// </summary>
		/// <value>The element rectangle.</value>
		public override Rectangle ElementRectangle {
			get {
				try {
					var pRect = ParentDocument.ElementRectangle;
					var zoom = ParentDocument.GetZoom();
					Rectangle retRect;
					if (tag == "area" || tag == "map") { // if it's an area, we need to consider its parent as well
						var imgElemId = WebKitProxy.GetImageElementFromImageMap(tag == "area" ? parentElement.elemId : elemId);
						var imgRect = (Rectangle) WebKitProxy.GetElementValue(imgElemId, "#RECT");
						imgRect = WebFlavor.TransformToScreen(zoom, imgRect);

						if (tag == "map") {
							retRect = imgRect;
						} else if (tag == "area") {
							var coord = (string) WebKitProxy.GetElementValue(elemId, "coords");
							var shape = (string) WebKitProxy.GetElementValue(elemId, "shape");
							retRect = QtWebFlavor.GetRectFromArea(imgRect, coord, shape, zoom);
						} else {
							return Rectangle.Empty;
						}
						if (parentFrameElement != null) {
							Rectangle parentFrameRect = parentFrameElement.ElementRectangle;
							retRect.Offset(parentFrameRect.Location);
							retRect.Offset(GetFrameContentOffset(parentFrameElement.elemId, zoom));
						} else
							retRect.Offset(pRect.Location);
						return retRect;
					} else {
						Rectangle rect = (Rectangle) WebKitProxy.GetElementValue(elemId, "#RECT");
						rect = WebFlavor.TransformToScreen(zoom, rect);

						if (parentFrameElement != null) {
							Rectangle parentFrameRect = parentFrameElement.ElementRectangle;
							rect.Offset(parentFrameRect.Location);
							rect.Offset(GetFrameContentOffset(parentFrameElement.elemId, zoom));
						} else
							rect.Offset(pRect.Location);
						return rect;
					}
				} catch (Exception e) {
					return Rectangle.Empty;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this flavor element is a client rectangle.
		/// </summary>
		/// <value><c>true</c> if is client rectangle; otherwise, <c>false</c>.</value>
		public override bool IsClientRectangle {
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Ranorex.Plugin.QtWebFlavorElement"/> is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		public override bool Enabled {
			get {
				try {
					if ((tag == "button" || tag == "fieldset" || tag == "input" || tag == "command" || tag == "keygen" || tag == "select")) {
						var disabled = GetTagAttribute("disabled");
						return String.IsNullOrEmpty(disabled) || disabled.ToLowerInvariant() == "false";
					} else
						return true;
				} catch (Exception e) {
					return true;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Ranorex.Plugin.QtWebFlavorElement"/> has a focus.
		/// </summary>
		/// <value><c>true</c> if has focus; otherwise, <c>false</c>.</value>
		public override bool HasFocus {
			get {
				try {
					return (bool) WebKitProxy.GetElementValue(elemId, "#HASFOCUS");
				} catch (Exception e) {
					return false;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Ranorex.Plugin.QtWebFlavorElement"/> is valid.
		/// </summary>
		/// <value><c>true</c> if valid; otherwise, <c>false</c>.</value>
		public override bool Valid {
			get {
				try {
					return (bool) WebKitProxy.GetElementValue(elemId, "#VALID");
				} catch (Exception e) {
					return false;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Ranorex.Plugin.QtWebFlavorElement"/> is visible.
		/// </summary>
		/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
		public override bool Visible {
			get { return CalculateVisibility(false); }
		}

		/// <summary>
		/// Gets a value indicating whether its element tag is "frame" or "iframe" thus a frame <see cref="Ranorex.Plugin.QtWebFlavorElement"/>.
		/// </summary>
		/// <value><c>true</c> if is UID domain root; otherwise, <c>false</c>.</value>
		public override bool IsUidDomainRoot {
			get {
				return tag == "frame" || tag == "iframe";
			}
		}

		/// <summary>
		/// Gets or sets the web kit proxy.
		/// </summary>
		/// <value>The web kit proxy.</value>
		internal IQtWebKitAutomation WebKitProxy {
			get { return parentDocument.WebKitProxy; }
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Ranorex.Plugin.QtWebFlavorElement"/> is a frame element.
		/// </summary>
		/// <value><c>true</c> if is frame element; otherwise, <c>false</c>.</value>
		internal bool IsFrameElement {
			get { return tag == "frame" || tag == "iframe"; }
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Ranorex.Plugin.QtWebFlavorElement"/> does not cache.
		/// </summary>
		/// <value><c>true</c> if dont cache; otherwise, <c>false</c>.</value>
		protected internal override bool DontCache {
			get { return true; }
		}

		/// <summary>
		/// Gets the element capabilities.
		/// </summary>
		/// <returns>The element capabilities.</returns>
		/// <param name="parent">Parent element.</param>
		/// <param name="role">Role.</param>
		/// <param name="capabilities">Capabilities.</param>
		/// <param name="preferredCap">Preferred capability.</param>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			if (tag.Equals("button")) {
				role = Role.Button;
			} else {
				role = Role.Unknown;
			}
			var tagName = tag + "tag";
			if (ElementEngine.Instance.Capabilities.ContainsKey(tagName)) {
				capabilities = new string[] { "webelement", tagName };
				preferredCap = tagName;
			} else {
				capabilities = new string[] { "webelement" };
				preferredCap = "webelement";
			}
		}

		/// <summary>
		/// Gets dynamic descriptors for this element.
		/// </summary>
		/// <param name="attributes">Additional attributes.</param>
		/// <param name="actions">Additional actions.</param>
		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			base.GetDynamicDescriptors(out attributes, out actions);
			var expandos = ((string) WebKitProxy.GetElementValue(elemId, "#EXPANDO") ?? "").Split(';');
			foreach (var expando in expandos) {
				if (expando != String.Empty) {
					attributes.Add(new AttributeDescriptor(expando, "Dynamic HTML attribute.", typeof(string), 0, false));
				}
			}
		}

		/// <summary>
		/// Gets the value of a given attribute from this element.
		/// </summary>
		/// <returns>The attribute value.</returns>
		/// <param name="element">The parent element.</param>
		/// <param name="name">The attribute name.</param>
		public override object GetAttributeValue(Element element, string name)
		{
			// often needed, extracted as individual property
			if (name == "tagname") {
				return tag;
			}
			
			// often needed, extracted as individual property
			if (name == "tagvalue") {
				return GetTagAttribute("value");
			}
			
			if (name == "innertext") {
				return WebKitProxy.GetElementValue(elemId, "#INNERTEXT");
			}
			if (name == "safeclass") {
				var css = GetAttributeValue(element, "class") as string;
				return PseudoAttributes.GetSafeClass(css);
			}

			var val = GetTagAttribute(name);
			if (val == null && !QtWebFlavor.IsTagAttributeName(tag, name)) {
				// the attribute is not an HTML tag attribute applicable to all tags or tag-specific at all. it may be a style
				var style = GetStyleAttribute(name);
				if (!string.IsNullOrEmpty(style))
					return style;
				return null;
			} // else returns null when val == null but the attribute is an HTML-defined tag attribute
			return val;
		}

		/// <summary>
		/// Invokes the flash call function.
		/// </summary>
		/// <returns>result of call</returns>
		/// <param name="param">function parameter to be called</param>
		public string InvokeOnEmbedElement (string param)
		{
			return WebKitProxy.InvokeFlashCallFunction (elemId, param);
		}

		/// <summary>
		/// Sets the value of a given attribute on this element.
		/// </summary>
		/// <param name="element">The parent element.</param>
		/// <param name="name">The attribute name.</param>
		/// <param name="value">The new attribute value.</param>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			// often needed, extracted as individual property
			if (name == "tagvalue") {
				AssertArgumentType(typeof(string), value, true);
				SetTagAttribute("value", (string)value);
				if (tag == "select" || tag == "input") {
					WebFlavor.RaiseDomUiEvent(element, "change");
				}
				return;
			} else if (name == "innertext") {
				AssertArgumentType(typeof(string), value, true);
				SetTagAttribute("innerText", (string)value);
                return;
			} else if (name == "selected" && tag == "option") {
				if (value is string)
					value = ValueConverter.FromString((string)value, typeof(bool));
				else if (value == null)
					value = false;
				AssertArgumentType(typeof(bool), value);
				SetTagAttribute(name, (bool)value ? "true" : "false");
				WebFlavor.RaiseSelectValueChangedEvent(element, "change");
				return;
			}
			
			AssertArgumentType(typeof(string), value, true);
			SetTagAttribute(name, (string)value);
		}
		
		/// <summary>
		/// Invokes an action specified as a name with a list of arguments on this element.
		/// </summary>
		/// <returns>The action result.</returns>
		/// <param name="element">The parent element.</param>
		/// <param name="name">The action name.</param>
		/// <param name="args">The action arguments.</param>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "flashcallfunction") {
				AssertArgumentTypes(new Type[] { typeof(string) }, args);
				return WebKitProxy.InvokeFlashCallFunction (elemId, (string)args[0]);
			} else if (name == "getinnerhtml") {
				AssertArgumentTypes(new Type[] { }, args);
				return WebKitProxy.GetElementValue(elemId, "#INNERHTML");
			} else if (name == "getstyle") {
				AssertArgumentTypes(new Type[] { typeof(string) }, args);
				return GetStyleAttribute((string)args[0]);
			} else if (name == "setstyle") {
				AssertArgumentTypes(new Type[] { typeof(string), typeof(string) }, args, new[] { false, true });
				SetStyleAttribute((string)args[0], args[1] as string);
				return null;
			} else if (name == "performclick" || name == "press") {
				AssertArgumentTypes(new Type[] { }, args);
				// check whether page is already loaded:
				try {
					var timeoutOps = 20;
					while (timeoutOps-- > 0) {
						var state = WebKitProxy.GetDocumentValue(parentDocument.WebViewId, "#STATE");
						if (state == "complete" || state == "interactive" || state == null)
							break;

						// document not loaded yet: wait
						Ranorex.Libs.Threading.ThreadOps.TracedSleep(50);
					}
					WebKitProxy.PerformClick(parentDocument.WebViewId, elemId, 0, 0);
				} catch (Exception e) {
					// Note: when clicking causes a javascript execution context change, the wc_wkclicked() script callback
					// will fail because it will no longer be registered in the current execution context.
				}
				return null;
			} else if (name == "getdochtml") {
				AssertArgumentTypes(new Type[] {}, args);
				if (tag == "frame" || tag == "iframe") {
					return WebKitProxy.GetElementValue(elemId, "#FRAMEOUTERHTML");
				}
				return null;
			} else if (name == "executescript") {
				if (tag == "frame" || tag == "iframe") {
					AssertArgumentTypes(new Type[] { typeof(string) }, args);
					return WebKitProxy.ExecuteScript(parentDocument.WebViewId, elemId, QtWebFlavor.GetJavascriptCallWrapper((string)args[0]));
				}
			} else if (name == "select" && tag == "option") {
				SetTagAttribute("selected", "true");
				WebFlavor.RaiseSelectValueChangedEvent(element, "change");
				return null;
			} else if (name == "raiseevent") {
				AssertArgumentTypes(new Type[] { typeof(string) }, args);
				WebFlavor.RaiseDomUiEvent(element, (string)args[0]);
				return null;
			}
			throw new NotSupportedException("The operation is not supported.");
		}

		/// <summary>
		/// Ensures the visibility.
		/// </summary>
		/// <returns><c>true</c>, if visible was ensured, <c>false</c> otherwise.</returns>
		public override bool EnsureVisible()
		{
			try {
				if (CalculateVisibility(true))
					return true;
				if (tag == "body")
					return true;

				// scroll to visibility if not visible
				if (WebKitProxy.SetElementValue(elemId, "#ENSUREVISIBLE", string.Empty))
					return true;
			} catch {
				return false;
			}
			return false;
		}

		/// <summary>
		/// Focus this flavor element and make sure that the test target controls
		/// have focus..
		/// </summary>
		public override void Focus()
		{
			try {
				WebKitProxy.SetElementValue(elemId, "#FOCUS", string.Empty);
			} catch {
			}
		}

		/// <summary>
		/// Gets a lineage of flavor elements pointed to by a point in desktop coordinates.
		/// </summary>
		/// <returns>The child lineage from point.</returns>
		/// <param name="screenLocation">Screen location.</param>
		/// <param name="refineMode">Refine mode.</param>
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.SearchAll;
			return new LinkedList<FlavorElement>();
		}

		/// <summary>
		/// Get the lineage of flavor elements from child elements by a UID within the domain of this element.
		/// </summary>
		/// <returns>The child lineage from UID.</returns>
		/// <param name="uidValue">Uid value.</param>
		/// <param name="result">Result.</param>
		public override LinkedList<FlavorElement> GetChildLineageFromUid(string uidValue, out UidFindResult result)
		{
			return QtWebFlavor.GetElementFromUid(uidValue, parentDocument, this, out result);
		}

		/// <summary>
		/// Determines whether the specified flavor element is equal to this element.
		/// </summary>
		/// <returns><c>true</c> if the specified flavor element is equal; otherwise, <c>false</c>.</returns>
		/// <param name="flavorElem">Flavor element.</param>
		public override bool IsEqual(FlavorElement flavorElem) {
			if (this == flavorElem)
				return true;
			var elem = flavorElem as QtWebFlavorElement;
			if (elem != null) {
				if (elem.ElemId.Equals(elemId))
					return true;
				if (tag == "html") {
					if (elem.tag == "frame" || elem.tag == "iframe")
						return true;
				}
				if (elem.tag == "html") {
					if (tag == "frame" || tag == "iframe")
						return true;
				}
			}
			// The HTML tag gets the same DOM connection from HtmlDocument as the main HTML tag itself.
			if (flavorElem is QtWebDocumentFlavorElement && tag == "html") {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Calculates the offset of the frame's coordinate system from its outer rectangle.
		/// The Offset is the sum of "border, padding and margin" of the Frame element.
		/// </summary>
		/// <returns> A Point struct with X and Y coordinates as Offsets</returns>
		/// <param name="elemId">Element identifier.</param>
		private Point GetFrameContentOffset(long elemId, double z) {
			var offsetX = 0;
			var offsetY = 0;
			try {
			    offsetX = WebFlavor.ParseStyleIntValue(WebKitProxy.GetElementStyle(elemId, "padding-left"));
			    offsetY = WebFlavor.ParseStyleIntValue(WebKitProxy.GetElementStyle(elemId, "padding-top"));
			    offsetX += WebFlavor.ParseStyleIntValue(WebKitProxy.GetElementStyle(elemId, "border-left-width"));
			    offsetY += WebFlavor.ParseStyleIntValue(WebKitProxy.GetElementStyle(elemId, "border-top-width"));
			} catch (Exception e) {
				return Point.Empty;
			}
			return new Point((int) System.Math.Round(offsetX * z), (int) System.Math.Round(offsetY * z));
		}
		/// <summary>
		/// Gets the flavor element's visibility.
		/// </summary>
		/// <param name="requireTotalVisibility">If set to <c>true</c> require total visibility.</param>
		/// <returns>Visibility of the flavor element.</returns>
		private bool CalculateVisibility(bool requireTotalVisibility)
		{
			try {
				if (tag == "img") {
					string useMap = (string)WebKitProxy.GetElementValue(elemId, "usemap");
					if (useMap != null && useMap.Length > 1)
						return false;
				}

				var elemRect = (Rectangle) WebKitProxy.GetElementValue(elemId, "#RECT");
				if (elemRect.Width == 0 && elemRect.Height == 0 && tag != "map" && tag != "area") {
					// hidden elements don't need visibility check -> hidden controls would never be visible
					return false;
				}
				elemRect = WebFlavor.TransformToScreen(ParentDocument.GetZoom(), elemRect);

				// convert to screen coordinates
				Rectangle visibleArea;
				if (parentFrameElement != null) {
					visibleArea = parentFrameElement.ElementRectangle;
				} else
					visibleArea = parentDocument.ElementRectangle;
				var viewWidth = visibleArea.Width + 2;
				var viewHeight = visibleArea.Height + 2;
				// undo negative scrollbar offset
				if (requireTotalVisibility && parentFrameElement != null) {
					viewWidth -= 16;
					viewHeight -= 16;
				}
									
				var ret = (elemRect.Left >= 0 || elemRect.Right >= 0)
					&& (elemRect.Left <= viewWidth || elemRect.Right <= viewWidth)
					&& (elemRect.Top >= 0 || elemRect.Bottom >= 0)
					&& (elemRect.Top <= viewHeight || elemRect.Bottom <= viewHeight);
				if (!requireTotalVisibility) {
					// no need for avoiding border cases
					return ret && WebKitProxy.GetElementStyle(elemId, "visibility") != "hidden";
				}
				var cur = parentElement;
				var rect = elemRect;
				// check parents visibility on overflow scroll
				while (cur != null) {
					var tag = cur.tag.ToLowerInvariant();
					if (tag == "body" || tag == "html")
						break;
					var overflow = WebKitProxy.GetElementStyle(cur.elemId, "overflow");
					if (overflow != null && (overflow.StartsWith("scroll") || overflow == "auto")) {
						var rect2 = (Rectangle)WebKitProxy.GetElementValue(cur.elemId, "#RECT");
						rect.Intersect(rect2);
						if (rect.Width < elemRect.Width || rect.Height < elemRect.Height)
							return false;
					}
					cur = cur.parentElement;
				}

				var ret2 = elemRect.Left >= 0 && elemRect.Right <= viewWidth
					&& elemRect.Top >= 0 && elemRect.Bottom <= viewHeight;
				if ((viewHeight < elemRect.Height || viewWidth < elemRect.Width) && ret) {
					// border cases: if the element can only be visible in the given dimensions if those are lesser than the element,
					// users usually expect the desired element visibility to be overridden.
					// If a element is wider than the view, it is visible however wide it may be, only its height will be judged.
					return true;
				}
				if (!ret2)
					return false;

				return WebKitProxy.GetElementStyle(elemId, "visibility") != "hidden";
			} catch (Exception e) {
				return false;
			}
		}

		#region Private
		private string GetStyleAttribute(string name)
		{
			return WebKitProxy.GetElementStyle(elemId, name);
		}

		private void SetStyleAttribute(string name, string value)
		{
			WebKitProxy.SetElementStyle(elemId, name, value);
		}

		private string GetTagAttribute(string name)
		{
			try {
				if (name == "class")
					name = "className";
				var val = (string) WebKitProxy.GetElementValue(elemId, name);
				if (WebPlugin.IsValuelessAttribute(name)) {
					if (String.IsNullOrEmpty(val))
						return "False";
					return val;
				} else
					return val;
			} catch {
				return null;
			}
		}

		private void SetTagAttribute(string name, string value)
		{
			if (name == "class")
				name = "className";
			if (WebPlugin.IsValuelessAttribute(name)) {
				WebKitProxy.SetElementValue(elemId, name, string.IsNullOrEmpty(value) || value == "false" || value == "False" ? null : "true");
			} else {
				WebKitProxy.SetElementValue(elemId, name, value);
			}
		}
		#endregion

		protected override object[] GetRuntimeTokenValues()
		{
			return new object[] { tag, elemId };
		}
	}


}
