using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Plugin.CefHost;

namespace Ranorex.Plugin {
	
	/// <summary>
	/// Flavor element for one DOM node inside a CEF-hosted document, addressed by its node id
	/// through a CefElement proxy. Every query goes through the proxy, and a proxy error is turned
	/// into an empty or default value rather than an exception.
	/// </summary>
	public class CefWebFlavorElement : FlavorElement {
		private static readonly NLog.Logger logger =
			NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Only these tags get the disabled attribute consulted in Enabled; every other tag always
		/// reports enabled.
		/// </summary>
		private static readonly string[] TagsNeedingEnabledChecks = {
			"button",
			"fieldset",
			"input",
			"command",
			"keygen",
			"select"
		};

		private readonly string tag;
		private readonly CefWebDocumentFlavorElement parentDocument;
		private readonly CefWebFlavorElement parentFrameElement;
		private readonly CefWebFlavorElement parentElement;

		private readonly ICefElement proxy;
		private readonly long elemId;

		internal CefWebFlavorElement(
			CefWebDocumentFlavorElement parentDocument,
			CefWebFlavorElement parentElement,
			CefWebFlavorElement parentFrameElement,
			long elemId, string tag) : base("cefweb")
		{
			this.parentDocument = parentDocument;
			this.parentFrameElement = parentFrameElement;
			this.parentElement = parentElement;

			this.elemId = elemId;
			// The proxy is built before the tag lookup below because a null tag is read back
			// through Proxy.
			this.proxy = new CefElement(parentDocument.Proxy, elemId);

			if (tag == null) {
				// If the tag cannot be read, the tag becomes empty, so all tag comparisons fail
				// and the element falls back to generic web capabilities.
				tag = Proxy.GetValue("tagName").UnwrapOr(string.Empty);
			}

			// Stored lower-case so every tag comparison in this class can use plain lower-case
			// literals.
			this.tag = tag.ToLowerInvariant();
		}

		public CefWebDocumentFlavorElement ParentDocument {
			get { return parentDocument; }
		}

		public CefWebFlavorElement ParentFrameElement {
			get { return parentFrameElement; }
		}

		public long ElemId {
			get { return elemId; }
		}

		public string Tag {
			get { return tag; }
		}

		public ICefElement Proxy {
			get { return proxy; }
		}

		public override Rectangle ElementRectangle {
			get {
				// With the top-level window disabled, no rectangle is reported at all, even if the
				// node still exists.
				if(!this.ParentDocument.TopLevelAncestor.Enabled)
					return Rectangle.Empty;

				var pdocRect = ParentDocument.ElementRectangle;
				double z = ParentDocument.GetZoom ();

				var result = Proxy.GetRect ();
				if (result.IsError) {
					// turns out, object no longer exists
					return Rectangle.Empty;
				}
				
				var rect = result.Success;

				// The proxy rect is in page coordinates; the zoom factor is applied first, then
				// the offset of the frame or document is added.
				rect = WebFlavor.TransformToScreen (z, rect);
				
				if (parentFrameElement != null) {
					// Inside a frame the origin is the frame element's screen position plus its
					// padding and border, not the document's position.
					rect.Offset (parentFrameElement.ElementRectangle.Location);

					// add frame offset if any
					rect.Offset(GetFrameContentOffset (parentFrameElement.Proxy, z));
				} else {
					rect.Offset (pdocRect.Location);
				}

				return rect;
			}
		}

		public override bool IsClientRectangle {
			get { return false; }
		}

		public override bool Enabled {
			get {
				if (TagsNeedingEnabledChecks.Contains (tag)) {	
					string disabled = GetTagAttribute ("disabled");
					// A valueless attribute comes back as "True" or "False", so this yields true
					// only when the attribute is absent. Example: disabled="" reads as "True",
					// giving false.
					return disabled != null && disabled.Trim ().ToLowerInvariant () == "false";
				}
				return true;
			}
		}

		public override bool HasFocus {
			get {
				return Proxy.HasFocus ().UnwrapOr (false);
			}
		}

		public override bool Valid {
			get {
				return Proxy.IsValid ().UnwrapOr (false);
			}
		}

		public override bool Visible {
			get {
				// Implement our own visibility logic here instead of relying on CEF,
				// in order to be 100% sure we get the same results as for the IE (COM) plugin.
				return CalculateVisibility (false);
			}
		}

		public override bool IsUidDomainRoot {
			get {
				return tag == "frame" || tag == "iframe";
			}
		}

		// duplicate of above
		internal bool IsFrameElement {
			get {
				return tag == "frame" || tag == "iframe";
			}
		}

		internal bool IsWebViewElement {
			get {
				return tag == "webview";
			}
		}
		
		#region element methods and properties
		/// <summary>
		/// Every element reads live DOM state through the proxy, so the engine is told never to
		/// cache it.
		/// </summary>
		protected internal override bool DontCache {
			get {
				return true;
			}
		}

		public override void GetElementCapabilities (Ranorex.Core.Element parent,
			out Role role,
			out string[] capabilities,
			out string preferredCap)
		{
			// determine role
			if (tag.Equals ("button"))
				role = Role.Button;
			else
				// for unknown tags, leave role at Unknown, since otherwise RDR would not
				// recognize that our capabilities are insufficient and instead give us
				// the almost useless webelement capabilities
				role = Role.Unknown;

			// determine capability
			string tagCap = tag + "tag";
			
			// A tag-specific capability such as "inputtag" is offered only when the engine defines
			// one for this tag.
			if (ElementEngine.Instance.Capabilities.ContainsKey (tagCap)) {
				capabilities = new string[] { "webelement", "cefwebelement", tagCap };
				preferredCap = tagCap;
			} else {
				// generic HTML tag type. no special attributes are available
				capabilities = new string[] { "webelement", "cefwebelement" };
				preferredCap = "webelement";
			}
		}

		public override void GetDynamicDescriptors (
			out IList<AttributeDescriptor> attributes,
			out IList<ActionDescriptor> actions)
		{
			base.GetDynamicDescriptors (out attributes, out actions);

			var result = Proxy.GetAttributes ();
			// If reading the attribute list fails, only the base descriptors are returned; empty
			// attribute names are skipped.
			foreach (var attr in result.UnwrapOr (new string [0])) {
				if (attr != string.Empty) {
					var desc = new AttributeDescriptor (attr,
						"Dynamic HTML attribute.",
						typeof (string), 0,
						false); // read only
					attributes.Add (desc);
				}
			}
		}
		
		public override object GetAttributeValue (Element element, string name)
		{
			// A disabled top-level window makes every attribute, including tagname, read as null.
			if(!this.ParentDocument.TopLevelAncestor.Enabled)
				return null;

			switch (name) {
			case "tagname":
				return tag;

			case "tagvalue":
				if (tag == "textarea") {
					// .NET's <TextArea> doesn't have a value attribute
					// but instead stores the text area's contained text
					// fragment as an inner text child node.
					var result = Proxy.GetChildText ();
					return result.UnwrapOr (null);
				}

				return GetTagAttribute ("value");

			case "innertext":
				var result2 = Proxy.GetChildText ();
				return result2.UnwrapOr (null);

			case "handle":
				return parentDocument.CefRootWindow.Handle;

			case "safeclass":
				return PseudoAttributes.GetSafeClass (GetAttributeValue (element, "class") as string);

			case "ceftabid":
				return Proxy.TabId;

			case "cefnodeid":
				return elemId;

			default:
				string query = GetTagAttribute (name);

				// An unknown name that is not a known capability attribute falls back to the CSS
				// style of that name. A known attribute name returns its null value without the
				// style lookup.
				if (query == null && !IsTagAttributeName (name)) {
					string s = GetStyleAttribute (name);
					if (!string.IsNullOrEmpty (s))
						return s;
					
					return null;
				}

				return query;
			}
		}

		public override void SetAttributeValue (Element element, string name, object value)
		{
			if (name == "tagvalue") {
				// Null is allowed for a string value, which clears the value attribute.
				AssertArgumentType (typeof(string), value, true);
				SetTagAttribute ("value", (string)value);

				// For a select or input tag with a changed attribute we raise the `change' event.
				if ((tag == "select" || tag == "input")) {
					WebFlavor.RaiseDomUiEvent (element, "change");
				}
			} else if (name == "innertext") {
				AssertArgumentType (typeof(string), value, true);
				SetTagAttribute ("innerText", (string) value);
			} else if (name == "selected" && tag == "option") {
				// A string such as "true" is converted to bool, and null means deselect.
				if (value is string)
					value = ValueConverter.FromString ((string)value, typeof(bool));
				else if (value == null)
					value = false;

				AssertArgumentType (typeof(bool), value);
				SetTagAttribute (name, ((bool) value) ? "true" : "false");
				WebFlavor.RaiseSelectValueChangedEvent (element, "change");
			} else {
				AssertArgumentType (typeof (string), value, true);
				SetTagAttribute (name, (string)value);
			}
		}

		public override object InvokeAction (Element element, string name, object [] args)
		{
			if (name == "getinnerhtml") {
				AssertArgumentTypes (new Type [0], args);

				var r = Proxy.ExecuteScript (CefWebFlavor.GetJavascriptCallWrapper ("return this.innerHTML"));
				return r.UnwrapOr (null);
			} else if (name == "getstyle") {
				AssertArgumentTypes (new Type [] { typeof (string) }, args);
				return GetStyleAttribute ((string)args [0]);
			} else if (name == "setstyle") {
				AssertArgumentTypes (new Type [] { typeof (string), typeof (string) }, args, new[] { false, true });
				SetStyleAttribute ((string)args[0], args[1] as string);
				return null;

			} else if (name == "performclick" || name == "press") {
				AssertArgumentTypes (new Type [0], args);
				
				// Waits for the tab to finish loading before the click, polling 20 times at 50 ms,
				// so at most about one second. The click is sent even if the status never reaches
				// complete.
				int count = 20;
				// wait for tab to complete loading
				while (count-- > 0) {
					var r = Proxy.GetTabInfo ();
					if (r.IsSuccess) {
						var status = r.Success.Status;
						if (status == "complete" || status == null) {
							// status == null happens in the non-tabbed case
							break;
						}
					}
					Ranorex.Libs.Threading.ThreadOps.TracedSleep (50);
				}

				Proxy.PerformClick (0, 0);

				return null;
				
			} else if (name == "getdochtml") {
				AssertArgumentTypes (new Type [0], args);
				
				if (tag == "frame" || tag == "iframe") {
					return Proxy.GetElementHtml ().UnwrapOr (null);
				}
				return null;
			} else if (name == "executescript") {
				// For tags other than frame and iframe, this falls through to the
				// NotSupportedException below.
				if (tag == "frame" || tag == "iframe") {
					AssertArgumentTypes (new Type [] { typeof(string) }, args);

					var result = Proxy.ExecuteScript (CefWebFlavor.GetJavascriptCallWrapper ((string)args [0]));
					// A script error is raised to the caller here, unlike getinnerhtml, which
					// silently returns null.
					CefWebDocumentFlavorElement.ThrowOnError (result);
					
					return result.UnwrapOr (null);
				}
			} else if (name == "select" && tag == "option") {
				SetTagAttribute ("selected", "true");
				WebFlavor.RaiseSelectValueChangedEvent (element, "change");
				return null;
			} else if (name == "raiseevent") {
				AssertArgumentTypes (new Type [] { typeof (string) }, args);
				WebFlavor.RaiseDomUiEvent (element, (string)args [0]);
				return null;
			}
	
			throw new NotSupportedException ("The operation is not supported.");
		}

		public override bool EnsureVisible ()
		{
			// The element is checked first, so it is scrolled only when it is not already fully
			// visible.
			if (CalculateVisibility (true))
				return true;

			// The body element is always treated as visible, without scrolling.
			if (tag == "body")
				return true;

			return Proxy.EnsureVisible ().IsSuccess;
		}

		public override void Focus ()
		{
			Proxy.Focus ();
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint (Point screenLocation, out FindRefineMode refineMode)
		{
			// attributes are child elements, not children of elements
			refineMode = FindRefineMode.None;
			
			return new LinkedList<FlavorElement> ();
		}

		public override LinkedList<FlavorElement> GetChildLineageFromUid (string uidValue, out UidFindResult result)
		{
			return CefWebFlavor.GetElementFromUid (uidValue, parentDocument, this, out result);
		}

		public override bool IsEqual (FlavorElement flavorElem)
		{
			// Nodes are equal by id. An html node and a frame or iframe node are also treated as
			// equal in either direction, and so are an html node and a document element, so frame
			// hierarchies match.
			if (this == flavorElem)
				return true;

			if (flavorElem is CefWebFlavorElement) {
				var ceFlavEl = flavorElem as CefWebFlavorElement;
				if (ceFlavEl.ElemId.Equals (ElemId))
					return true;

				// Special case for DOM root elements: We always use <html> as a pseudo DOM root (uid root).
				// For IFrames we expand into hierarchies. This happens e.g., when AutoSearch
				// yields an Element pointing to the outer DOM 'document', then argandoutput the results.
				// In this case we do not want to consider hierarchies different. Absolutely necessary for TCs!
				if (tag == "html" && ((ceFlavEl.tag == "frame")
					|| (ceFlavEl.tag == "iframe"))) {
					return true;
				}

				// Similar issue as above. But now we searched starting from the html tag 'document'
				// to yield a frame element.
				if (ceFlavEl.tag == "html" && ((tag == "frame") || (tag == "iframe"))) {
					return true;
				}
			} else if (flavorElem is CefWebDocumentFlavorElement && tag == "html") {
				return true;
			}

			return false;
		}

		protected override object [] GetRuntimeTokenValues ()
		{
			return new object [] {
				Proxy.TabId,
				tag,
				Proxy.Id
			};
		}

		#endregion // element methods and properties
		
		#region private utility methods
		/// <summary>
		/// Returns the zoomed offset from the frame's border-box origin to its content origin,
		/// which is the left padding plus border and the top padding plus border. Example: 2 px
		/// padding, 1 px border and zoom 1.5 give (5,5), since 4.5 rounds to even.
		/// </summary>
		private Point GetFrameContentOffset (ICefElement element, double z)
		{
			int x = 0; // border + padding to find content orig
			int y = 0;
			
			int pl = WebFlavor.ParseStyleIntValue (element.GetStyle ("padding-left").UnwrapOr (null));
			int bl = WebFlavor.ParseStyleIntValue (element.GetStyle ("border-left-width").UnwrapOr (null));

			y = WebFlavor.ParseStyleIntValue (element.GetStyle ("padding-top").UnwrapOr (null));
			       
			x = pl + bl;
			y += WebFlavor.ParseStyleIntValue (element.GetStyle ("border-top-width").UnwrapOr (null));
			
			return new Point ((int)Math.Round (x * z), (int)Math.Round (y * z));
		}

		/// <summary>
		/// With requireTotalVisibility false, this returns true if any part of the element overlaps
		/// its frame or document rectangle. With it true, the whole element must fit inside the
		/// frame or document, and inside any scrolling ancestor below body. In both cases CSS
		/// visibility:hidden makes it false.
		/// </summary>
		private bool CalculateVisibility (bool requireTotalVisibility)
		{
			var result = Proxy.GetRect ();
			if (result.IsError) {
				logger.Debug ("Failed to GetElementRect: {0}", result.Error.Value.Message);
				return false;
			}
			var rect = result.Success;
			// A zero-size element is never visible. Only one zero dimension still goes on to the
			// checks below.
			if (rect.Width == 0 && rect.Height == 0)
				return false;
			rect = WebFlavor.TransformToScreen (ParentDocument.GetZoom (), rect);

			// if the element is located within a frame,
			// then compare to the frame's boundaries instead of the document's boundaries
			Rectangle docRect;
			if (parentFrameElement != null) {
				docRect = parentFrameElement.ElementRectangle;
			} else {
				docRect = parentDocument.ElementRectangle;
			}

			// determine margin allowance
			int clientWidth = docRect.Width + 2;
			int clientHeight = docRect.Height + 2;

            int scrollbarWidth = 16;
			// depending on the z factor, we might be left with fractional values that we need to round up to the next logical pixel
			int scrollbarWidthZ = (int)Math.Ceiling ((double)scrollbarWidth);

			// Scrollbar room is taken away only for full visibility inside a frame.
			if (requireTotalVisibility && parentFrameElement != null) {
				clientWidth -= scrollbarWidthZ;
				clientHeight -= scrollbarWidthZ;
			}

			bool totalIsVisible = false;
			bool partlyVisible = false;
			
			// check visibility
			if (rect.Left >= 0 || rect.Right >= 0) {
				if (rect.Left <= clientWidth || rect.Right <= clientWidth) {
					if (rect.Top >= 0 || rect.Bottom >= 0) {
						if (rect.Top <= clientHeight || rect.Bottom <= clientHeight) {
							partlyVisible = true;
						}
					}
				}
			}
			
			if (!requireTotalVisibility) {
				// log stuff
				if (rect.Left < 0 && rect.Right < 0) {
					logger.Trace (string.Format ("Invisible {0} because left {1} and right {2} < 0",
						Tag, rect.Left, rect.Right));
				}
				if (rect.Left > clientWidth && rect.Right > clientWidth) {
					logger.Trace (string.Format ("Invisible {0} because left {1} and right {2} > docWidth {3}",
						Tag, rect.Left, rect.Right, clientWidth));
				}
				if (rect.Top < 0 && rect.Bottom < 0) {
					logger.Trace (string.Format ("Invisible {0} because top {1} and bottom {2} < 0",
						Tag, rect.Top, rect.Bottom));
				}
				if (rect.Top > clientHeight && rect.Bottom > clientHeight) {
					logger.Trace (string.Format ("Invisible {0} because top {1} and bottom {2} > docWidth {3}",
						Tag, rect.Top, rect.Bottom, clientHeight));
				}
				totalIsVisible = partlyVisible;
			} else {
				// make sure container elements don't clip by checking whether
				// they allow scrolling. unfortunately, in HTML, every element potentially provides a scrollable region,
				// regardless of whether its child content is clipped or not. as a heuristic, we assume that if
				// 1) an element has `overflow: scroll` or `overflow: auto`
				// 2) its client area is smaller than its stole size
				// then allow it to scroll.
				// Wnen we walk up the container chain and encounter a size violation of our element w.r.t.
				// any of its container's scroll regions, then declare the element as not visible.
				var elem = parentElement;
				var xfa = rect;
				for (; elem != null; elem = elem.parentElement) {
					string elemTagName = elem.tag.ToLowerInvariant ();
					if (elemTagName == "body" || elemTagName == "html")
						break;

					var r1 = elem.Proxy.GetStyle ("overflow");
					if (r1.IsSuccess) {
						var overflow = r1.Success;
						if (overflow != null && (overflow.StartsWith ("scroll") || overflow == "auto")) {
							var r2 = elem.Proxy.GetRect ();
							if (r2.IsSuccess) {
								var docRect2 = r2.Success;
								// The area left after cutting by each scrolling ancestor is
								// carried up the chain. Any shrink below the element's own size
								// means it is clipped.
								xfa.Intersect (docRect2);
                                
                                if (xfa.Width < rect.Width || xfa.Height < rect.Height) {
									return false;
								}
							}							
						}
					}
				}
				totalIsVisible = rect.Left >= 0 &&
					rect.Right <= clientWidth &&
					rect.Top >= 0 &&
					rect.Bottom <= clientHeight;
				
				// the target element might not fit in the parent container, in which case we fail the
				// test above but still want to declare it as visible. So we check this separately.
				if ((clientHeight < rect.Height || clientWidth < rect.Width) && partlyVisible) {
					return true;
				}
			}
			
			if (totalIsVisible) {
				var r = Proxy.GetStyle ("visibility");
				if (r.IsError) {
					logger.Warn (r.Error.Value);
					return false;
				} else {
					var visValue = r.Success;
					return visValue != "hidden";
				}
			} else {
				return false;
			}
		}

		private bool IsTagAttributeName (string attr)
		{
			if (string.IsNullOrEmpty (attr))
				return false;

			var capLookup = ElementEngine.Instance.CapabilityLookup;

			// check web generic
			if (capLookup ["webelement"].Attributes.ContainsKey (attr))
				return true;
			// check tag specific
			Capability cap;
			if (capLookup.TryGetValue (tag + "tag", out cap) && cap.Attributes.ContainsKey (attr))
				return true;

			return false;
		}

		private string GetStyleAttribute (string name)
		{
			var result = Proxy.GetStyle (WebUtil.FixStyleName (name));
			return result.UnwrapOr (null);
		}

		private void SetStyleAttribute (string name, string value)
		{
            Proxy.SetStyle(WebUtil.FixStyleName(name), value);
		}

		private string GetTagAttribute (string name)
		{
			var result = Proxy.GetValue (name).UnwrapOr (null);
			// Mimic IE plugin behavior regarding valueless attributes
            // (i.e. checked, disabled, readonly, coords, etc.).
            if (WebPlugin.IsValuelessAttribute (name)) {
                if (result == null || string.Compare (result, "false", true) == 0)
                       return "False";
                return "True";
            }
			return result;
		}

		private void SetTagAttribute (string name, string value)
		{
			// Mimic IE plugin behavior regarding valueless attributes
			if (WebPlugin.IsValuelessAttribute (name)) {
				// Null, empty or "false" removes the attribute, and anything else sets it to
				// "true".
				Proxy.SetValue (name, string.IsNullOrEmpty (value) || value == "false" || value == "False" ? null : "true");
			} else {
				Proxy.SetValue (name, value);
			}
		}
		#endregion // private utility methods

	}
}
