/*
 * Stands for one DOM element inside an IE document. It is addressed by a remote element reference
 * plus the chain of enclosing frame element references, and every read and write goes through the
 * ITridentDom proxy. The constructor resolves the tag name from initialValues or from a remote
 * call. It also builds refedHandles from the frame references, the element reference and the
 * browser reference. Their remote counts are added when doRemoteRefCnt is set and released by the
 * finalizer while the IE window exists. Reads fall back from HTML attributes to style values.
 * Writes go through IE name mapping and special-case valueless attributes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NLog;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using Ranorex.Plugin;
using Ranorex.Plugin.TridentIpc;

namespace Ranorex.Plugin
{
	public class WebRemoteFlavorElement : FlavorElement
	{
		private readonly IntPtr elemRef;
        private readonly IntPtr ieHandle;
		private readonly List<IntPtr> parentFrameElemRefs;
		private readonly IntPtr browserRef;
		private readonly ITridentDom proxy;
		private readonly string tag;
		private readonly IntPtr[] refedHandles;
		static ILogger logger = LogManager.GetCurrentClassLogger();
		private IDictionary<string, object> initialValues;

		internal WebRemoteFlavorElement(IntPtr elementRef, IntPtr superBrowserRef, List<IntPtr> parentFrameElemRefs, IntPtr ieHandle, ITridentDom proxy, IDictionary<string, object> initialValues, bool doRemoteRefCnt)
			: base ("web")
		{
			this.elemRef = elementRef;
			this.proxy = proxy;
			// A tag name from initialValues is used as given. One fetched remotely is lower-cased.
			if (initialValues != null && initialValues.ContainsKey("tagname")) {
				this.tag = initialValues["tagname"].ToString();
			} else {
				this.tag = proxy.GetElementValue(elemRef, "tag", true).ToLowerInvariant();
			}
			this.browserRef = superBrowserRef;
			this.parentFrameElemRefs = parentFrameElemRefs;
			this.ieHandle = ieHandle;
			this.initialValues = initialValues;
			// Order is frame references, then the element, then the browser reference. The
			// finalizer releases this same array.
			var refedHandles = new List<IntPtr>(parentFrameElemRefs);
			refedHandles.Add(elementRef);
			refedHandles.Add(superBrowserRef);
			this.refedHandles = refedHandles.ToArray();
			// When this is false, no counts are added here.
			if(doRemoteRefCnt)
			    proxy.AddRefCounts(this.refedHandles);
		}
		
		~WebRemoteFlavorElement() {
			// Once the IE window is gone, the release is skipped entirely. Any other failure is
			// only logged.
			if (!Win32.IsWindow(ieHandle)) {
				return;
			}
			try {
				proxy.ReleaseRefCounts(refedHandles);
			} catch (Exception e) {
				logger.Warn(()=>"Failed to release remote web handle on element: "+e);
			}
		}
		
		public ITridentDom Proxy {
			get {
				return proxy;
			}
		}
		public IntPtr ElemRef {
			get {
				return elemRef;
			}
		}

		public IntPtr IeHandle {
			get {
				return ieHandle;
			}
		}

		public string Tag {
			get {
				return tag;
			}
		}

		public override Rectangle ElementRectangle {
			get { try {
					return proxy.GetElementRectangle(elemRef, parentFrameElemRefs, ieHandle);
				} catch (Exception) {
					return Rectangle.Empty;
				}
			}
		}

		public override bool IsClientRectangle {
			get {return false;}
		}

		public override bool Enabled {
			get {
				try {
					// Only these tags read the disabled attribute. All other tags, and any error,
					// report enabled.
					if (tag == "button" || tag == "fieldset" || tag == "input" || tag=="command" || tag=="keygen")
					{
						var att = GetTagAttribute("disabled");
						// A missing or empty disabled attribute, or "false" in any case, means
						// enabled.
						return string.IsNullOrEmpty(att) || att.ToLowerInvariant() == "false";
					}
				} catch (Exception e) {
					logger.Warn(()=>"Element is Invalid: "+e);
				}
				return true;
			}
		}

		public override bool HasFocus {
			get {
				try {
					// The element has focus only when the remote side returns exactly "true".
					// Failures are logged and count as no focus.
					return proxy.GetElementValue(elemRef, "hasfocus", true) == "true";
				} catch (Exception e) {
					logger.Warn(()=>"Element is Invalid: "+e);
				}
				return false;
			}
		}

		public override bool Valid {
			get {
				try {
					return (proxy.GetElementValue(elemRef, "valid", true) == "valid");
				} catch (Exception e) {
					logger.Warn(()=>"Element is Invalid: "+e);
				}
				return false;
			}
		}

		public override bool Visible {
			get {
				try {
					// Visibility is decided remotely using the frame chain and window handle.
					// Errors count as hidden.
					return proxy.GetElementVisible(elemRef, parentFrameElemRefs, ieHandle) == "true";
				} catch (Exception e) {
					logger.Warn(()=>"Unexpected error in Webflavorelement.Visible: "+e);
				}
				return false;
			}
		}

		public virtual string InnerText {
			get {
				try {
					return proxy.GetElementValue(elemRef, "innertext", true);
				} catch (Exception e) {
					logger.Warn(()=>"Failed to get InnerText: "+e);
					return null;
				}
			}
		}

		public virtual string InnerHtml {
			get {
				try {
					return proxy.GetElementValue(elemRef, "innerhtml", true);
				} catch (Exception) {
					return null;
				}
			}
		}

		public override bool IsUidDomainRoot {
			get {
				// Frames and iframes start their own UID domain.
				return tag == "frame" || tag == "iframe";
			}
		}

		internal IntPtr[] RefedHandles {
			get {
				return refedHandles;
			}
		}

		internal List<IntPtr> ParentFrameElemRefs {
			get {
				return parentFrameElemRefs;
			}
		}

		internal IntPtr BrowserRef {
			get {
				return browserRef;
			}
		}

		internal Rectangle RawBoundingRect {
			get { try {
					// The rectangle is queried without the frame chain or window handle. IsEqual
					// uses it to compare two wrappers on the same terms.
					return proxy.GetElementRectangle(elemRef, null, IntPtr.Zero);
				} catch (Exception) {
					return Rectangle.Empty;
				}
			}
		}

		protected internal override bool DontCache {
			get {
				return true;
			}

		}

		public override IDictionary<string, object> GetInitialValues()
		{
			// Initial values are handed out once; any later call returns null.
			var result = initialValues;
			initialValues = null;
			return result;
		}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Unknown;
			// For example, tag "input" gives "inputtag". That capability is offered only if the
			// engine has registered it.
			var tagCap = tag+"tag";
			if (ElementEngine.Instance.Capabilities.ContainsKey(tagCap)) {
				capabilities = new[]{"webelement", tagCap};
				preferredCap = tagCap;
			} else {
				capabilities = new[]{"webelement"};
				preferredCap = "webelement";
			}
		}

		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			base.GetDynamicDescriptors(out attributes, out actions);
			// The EXPANDO value is split on ';'. For example, "a;b" adds the dynamic string
			// attributes a and b.
			var headers = proxy.GetElementValue(elemRef, "EXPANDO", true);
			var expando = headers.Split(';');
			foreach (var item in expando) {
				attributes.Add(new AttributeDescriptor(item, "Dynamic HTML attribute.", typeof(string), 0, false));
			}
		}

		public override object GetAttributeValue(Element element, string name)
		{
			if (name == "tagname") {
				return tag;
			} else if (name == "tagvalue") {
				var value = GetTagAttribute("value");
				// An input with no value attribute reports "" instead of null.
				if (tag == "input" && value == null) {
					return "";
				}
				return value;
			} else if (name == "innertext") {
				return InnerText;
			} else if (name == "handle") {
				return ieHandle;
			} else if (name == "safeclass") {
				// Reads the class attribute through this same method and derives the safe class
				// from it.
				return PseudoAttributes.GetSafeClass(GetAttributeValue(element, "class") as string);
			} else if (name == "nativeobject") {
				return Proxy.GetFlashProxy(elemRef);
			} else {
				var value = GetTagAttribute(name);
				// An empty attribute value is treated as missing.
				var tagAttributeValue = string.IsNullOrEmpty(value) ? null : value;
				// Style is consulted only when the attribute is also not declared by any of the
				// element's capabilities. A declared but empty attribute returns null rather than
				// a style value.
				if (tagAttributeValue == null && !HasAttributeInCap(element, name)) {
					var styleAttributeValue = GetStyleAttribute(name);
					return !string.IsNullOrEmpty(styleAttributeValue) ? styleAttributeValue : null;
				}
				return tagAttributeValue;
			}
		}
		
		/// <summary>
		/// Linear scan over every attribute descriptor of every capability.
		/// </summary>
		static bool HasAttributeInCap(Element element, string name) {
			foreach (var cap in element.Capabilities) {
				foreach (var desc in cap.Attributes.Values) {
					if (desc.Name == name) {
						return true;
					}
				}
			}
			return false;
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			if (name == "tagvalue") {
				AssertArgumentType(typeof(string), value, true);
				SetTagAttribute("value", (string)value);
				// After the value is written, select and input elements get a change event.
				if (tag == "select" || tag == "input") {
					WebFlavor.RaiseDomUiEvent(element, "change");
				}
			} else if (name == "innertext") {
				AssertArgumentType(typeof(string), value, true);
				SetTagAttribute("innerText", (string)value);
			} else if (name == "selected" && tag == "option") {
				// A string is converted to bool and null counts as false. The result is written as
				// "True" or "False", followed by a change event.
				if (value is string) {
					value = ValueConverter.FromString((string)value, typeof(bool));
				} else if (value == null) {
					value = false;
				}
				AssertArgumentType (typeof(bool), value);
				SetTagAttribute(name, (bool)value == true ? "True" : "False");
			    WebFlavor.RaiseSelectValueChangedEvent(element, "change");
			} else if (value == null) {
				// null clears the attribute to "".
				SetTagAttribute(name, "");
			} else if (value is bool) {
				// true writes the attribute's own name and false writes "". For example,
				// checked=true stores "checked".
				SetTagAttribute(name, (bool)value ? name : "");
			} else {
				AssertArgumentType (typeof(string), value, true);
				SetTagAttribute(name, (string)value);
			}
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "getinnerhtml") {
				AssertArgumentTypes(new Type[0], args);
				return InnerHtml;
			} else if (name == "getstyle") {
				AssertArgumentTypes(new[]{typeof(string)}, args);
				return GetStyleAttribute((string)args[0]);
			} else if (name == "setstyle") {
				// The second argument, the style value, may be null.
				AssertArgumentTypes(new[]{typeof(string), typeof(string)}, args, new[]{false, true});
				SetStyleAttribute((string)args[0], args[1] as string);
				return null;
			} else if (name == "performclick") {
				AssertArgumentTypes(new Type[0], args);
				proxy.PerformClick(elemRef);
				return null;
			} else if (name == "getdochtml") {
				AssertArgumentTypes(new Type[0], args);
				// Only frames and iframes return their document HTML; other tags return null.
				if (tag == "frame" || tag == "iframe") {
					return proxy.GetElementValue(elemRef, "#FRAMEOUTERHTML", true);
				}
				return null;
			} else if (name == "executescript") {
				// The script is scoped to this frame element with a zero browser reference. For
				// non-frame tags the call falls through to NotSupportedException.
				if (tag == "frame" || tag == "iframe") {
					AssertArgumentTypes(new[]{typeof(string)}, args);
					return proxy.ExecuteScript(IntPtr.Zero, elemRef, (string)args[0]);
				}
			} else if (name == "select" && tag == "option") {
				SetTagAttribute("selected", "True");
				WebFlavor.RaiseSelectValueChangedEvent(element, "change");
				return null;
			} else if (name == "raiseevent") {
				AssertArgumentTypes(new[]{typeof(string)}, args);
				WebFlavor.RaiseDomUiEvent(element, (string)args[0]);
				return null;
			}
			
			throw new NotSupportedException ("The operation is not supported.");
		}

		public override bool EnsureVisible()
		{
			try {
				// The command is sent as a named element value. Failure is logged and returns
				// false.
				proxy.SetElementValue(elemRef, "RXENSUREVISIBLE", "");
				return true;
			} catch (Exception e) {
				logger.Warn(()=>"Failed to execute scrollIntoView(): "+e);
			}
			return false;
		}

		public override void Focus()
		{
			try {
				proxy.SetElementValue(elemRef, "RXFOCUS", "");
			} catch (Exception e) {
				logger.Warn(()=>"Failed to execute focus(): "+e);
			}
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			// No hit testing below this element; the list is always empty.
			return new LinkedList<FlavorElement>();
		}

		public override LinkedList<FlavorElement> GetChildLineageFromUid(string uidValue, out UidFindResult result)
		{
			var lineage = proxy.GetChildLineageFromUid(IntPtr.Zero, elemRef, uidValue);
			var parentFrameElemRefs = new List<IntPtr>(this.parentFrameElemRefs);
			// Children found under this element get it appended to their frame chain.
			parentFrameElemRefs.Add(elemRef);
			return WebFlavor.GetChildLineageFromUId(lineage, parentFrameElemRefs, browserRef, ieHandle, proxy, out result);
		}

		public override bool IsEqual(FlavorElement flavorElem)
		{
			try {
				// Checks run in this order: same instance, document wrapper, identical reference,
				// html against frame or iframe, then a field-by-field comparison. Any exception
				// counts as not equal.
				if (flavorElem == this) return true;
				if(flavorElem is WebDocumentRemoteFlavorElement)
				{
					// A document wrapper matches only an html element.
					return tag == "html";
				}
				var psSubDocument = flavorElem as WebRemoteFlavorElement;
				if (psSubDocument == null) return false;
				if (elemRef == psSubDocument.elemRef) return true;
				if(tag == "html" && (psSubDocument.tag == "iframe" || psSubDocument.tag == "frame"))
					return true;
				var sourceIndex1 = proxy.GetElementValue(elemRef, "sourceindex", true);
				var sourceIndex2 = proxy.GetElementValue(psSubDocument.elemRef, "sourceindex", true);
				// Tag, source index, raw rectangle, frame depth and window position must all
				// match.
				return (tag == psSubDocument.tag &&
				        sourceIndex1 == sourceIndex2 &&
				        psSubDocument.RawBoundingRect.Equals(RawBoundingRect) &&
				        psSubDocument.parentFrameElemRefs.Count == this.parentFrameElemRefs.Count &&
				        IsSameDoc(psSubDocument, this));
			} catch {
				return false;
			}
		}

		protected override object[] GetRuntimeTokenValues()
		{
			try {
				var sourceIndex = proxy.GetElementValue(elemRef, "sourceindex", true);
				return new object[]{tag, sourceIndex};
			} catch {
				// When the source index can't be read, three values are returned with -1 and an
				// empty rectangle.
				return new object[]{tag, -1, System.Drawing.Rectangle.Empty};
			}
		}
		
		private string GetStyleAttribute(string name) {
			try {
				// The style name is normalized first, and a failed call yields null.
				return proxy.GetElementStyle(elemRef, WebUtil.FixStyleName(name));
			} catch (Exception) {
				return null;
			}
		}
		
		private void SetStyleAttribute(string name, string value) {
			try {
				proxy.SetElementStyle(elemRef, WebUtil.FixStyleName(name), value);
				return;
			} catch(Exception e) {
				logger.Warn(()=>"SetElementStyle failed:"+e);
			}
		}
		
		private bool IsSameDoc(WebRemoteFlavorElement a, WebRemoteFlavorElement b) {
			try {
				// Compares the "#WNDPOS" values of both elements. If they can't be read, the two
				// are treated as being in the same document.
				var wndA = proxy.GetElementValue(a.elemRef, "#WNDPOS", true);
				var wndB = proxy.GetElementValue(b.elemRef, "#WNDPOS", true);
				return wndA == wndB;
			} catch (Exception) {
			}
			return true;
		}

		private string GetTagAttribute(string name)
		{
			// The name is mapped for IE before the remote read. A failure yields null.
			name = WebFlavor.FixTagAttributeNameIe(tag, name);
			try {
				return proxy.GetElementValue(elemRef, name, false);
			} catch (Exception) {
			}
			return null;
		}

		private void SetTagAttribute(string name, string value)
		{
			name = WebFlavor.FixTagAttributeNameIe(tag, name);
			if (WebPlugin.IsValuelessAttribute(name)) {
				// A valueless attribute gets its own name when the value is "true" in any case or
				// equals the name, and "" otherwise. For example, ("disabled", "True") stores
				// "disabled".
				proxy.SetElementValue(elemRef, name, value.ToLowerInvariant() == "true" || string.Equals(value, name, StringComparison.OrdinalIgnoreCase) ? name : "");
				return;
			}
			proxy.SetElementValue(elemRef, name, value);
		}

    }
}
