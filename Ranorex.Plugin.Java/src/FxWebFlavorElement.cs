using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Implements access to java hosted web applications.
    /// </summary>
    /// <seealso cref="Ranorex.Plugin.Java" />
    public class FxWebFlavorElement : JavaBaseFlavorElement
    {
        readonly string tag;
        readonly FxFlavorElement webView;
        readonly FxWebDocumentFlavorElement parentDocument;
        readonly JavaObjectWrapper htmlElement;

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FxWebFlavorElement"/> class.
        /// </summary>
        /// <param name="tag">The Java script tags.</param>
        /// <param name="element">The element.</param>
        /// <param name="parentDocument">The parent document flavor element.</param>
        /// <param name="webView">The web view.</param>
        internal FxWebFlavorElement(string tag, JavaObjectWrapper element, FxWebDocumentFlavorElement parentDocument, FxFlavorElement webView) : base(element, parentDocument, webView.RootContainerFlavorElement)
        {
            // A null tag falls back to "tag" and every tag is lowercased, so the tag comparisons
            // below only match lowercase names such as "select" or "img".
            this.tag = (tag ?? "tag").ToLowerInvariant();
            this.webView = webView;
            this.parentDocument = parentDocument;
            htmlElement = element;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="FxWebFlavorElement"/> class.
        /// </summary>
        ~FxWebFlavorElement()
        {
            // The finalizer runs on the finalizer thread and may run after the Java side is gone,
            // so any failure releasing the remote reference is swallowed.
            try
            {
                htmlElement.InvokeVoid("#releaseref");
            }
            catch
            {
                // The java agent might already be shutting down and refuse
                // connections, which doesn't matter. Just catch the exception.
            }
        }
        #endregion

        #region FlavorElement overrides

        /// <summary>
        /// Gets the element rectangle.
        /// </summary>
        /// <value>
        /// The element rectangle.
        /// </value>
        public override Rectangle ElementRectangle
        {
            get
            {
                // The page-relative bounds are scaled by the web view zoom first and only then
                // shifted by the web view's screen origin; reversing the order would scale the
                // offset too.
                var r = GetElementClientRect();
                r = WebFlavor.TransformToScreen(GetZoom(), r);
                r.Offset(webView.ElementRectangle.Location);
                return r;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this element is a client rectangle.
        /// </summary>
        /// <value>
        /// <c>true</c> if this element is a client rectangle; otherwise, <c>false</c>.
        /// </value>
        public override bool IsClientRectangle => false;

        /// <summary>
        /// Gets the enabled state of the flavor element. If a flavor element is disabled it can not get woken
        /// up and is, therefore useless for automation, consequently no interaction with the element is possible anymore.
        /// </summary>
        public override bool Enabled => true;

        /// <summary>
        /// Called if the flavor element wants to know if it has focus.
        /// </summary>
        public override bool HasFocus
        {
            get
            {
                try
                {
                    // The active element is read fresh from the document on every call, so focus
                    // reflects the page's current state.
                    var activeElement = parentDocument.jow.Invoke<JavaObjectWrapper>("getDocument").Invoke<JavaObjectWrapper>("getActiveElement");

                    if (activeElement == null)
                        return false;

                    // Node equality is decided on the Java side through isEqualNode, not by
                    // comparing wrapper references.
                    return htmlElement.Invoke<bool>("isEqualNode", activeElement);
                }
                catch (Exception)
                {
                    // Any failure while querying focus is reported as not focused.
                    return false;
                }
            }
        }

        /// <summary>
        /// Called if the flavor element wants to know if it is still valid.
        /// </summary>
        public override bool Valid
        {
            get
            {
                try
                {
                    // The first value of the "valid" special property is taken as the result; any
                    // failure counts as invalid.
                    return (bool)htmlElement.InvokeGetSpecialProperty("valid")[0];
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Determines whether this instance is visible.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is visible; otherwise, <c>false</c>.
        /// </returns>
        public override bool Visible
        {
            get
            {
                try
                {
                    return CalculateVisibility();
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>Gets a value indicating whether the geometric search is to be enforced all the time.</summary>
        public override bool ForceGeometricSearchAll => false;
        #endregion

        #region Own Members
        /// <summary>
        /// Gets the HTML element.
        /// </summary>
        /// <value>
        /// The HTML element.
        /// </value>
        internal JavaObjectWrapper HtmlElement => htmlElement;

        /// <summary>
        /// Gets the web view.
        /// </summary>
        /// <value>
        /// The web view.
        /// </value>
        internal FxFlavorElement WebView => webView;

        /// <summary>
        /// Gets the parent document.
        /// </summary>
        /// <value>
        /// The parent document.
        /// </value>
        internal FxWebDocumentFlavorElement ParentDocument => parentDocument;

        #endregion

        #region FlavorElement overrides

        /// <summary>Called to retrieve the element's capabilities.</summary>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Unknown;

            // For example the tag "input" yields the capability name "inputtag".
            var tagCap = tag + "tag";

            // The tag capability is offered only when the engine knows it; otherwise the element
            // is a plain "webelement".
            if (ElementEngine.Instance.Capabilities.ContainsKey(tagCap))
            {
                capabilities = new[] { "webelement", tagCap };
                preferredCap = tagCap;
            }
            else
            {
                capabilities = new[] { "webelement" };
                preferredCap = "webelement";
            }
        }

        /// <summary>Gets the dynamic value descriptors in order to provide a dynamically changing UI definition.</summary>
        /// <remarks>
        /// If the system is unable to determine this information for the current context, added findable text information contained within 'attributes' will not be displayed.
        /// </remarks>
        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
        {
            attributes = new List<AttributeDescriptor>();
            actions = new List<ActionDescriptor>();

            // Each name returned by "webelementattributes" becomes a user-defined, findable string
            // attribute; no dynamic actions are added.
            foreach (string at in htmlElement.InvokeGetSpecialProperty("webelementattributes"))
            {
                attributes.Add(new AttributeDescriptor(at, "A HTML attribute.", typeof(string), 0, false));
            }
        }

        /// <summary>
        /// Called if clicking on the element requires the element to be visible, the implementation must attempt
        /// to make the element visible and return true or return false, if it can't.
        /// </summary>
        /// <returns>
        /// True if the function succeeded in making the element visible. False otherwise.
        /// </returns>
        /// <remarks>
        /// This works by asking the HTML element to scroll itself into view if needed.
        /// </remarks>
        public override bool EnsureVisible()
        {
            try
            {
                // The argument false is passed through to scrollIntoViewIfNeeded; any exception
                // means the element could not be made visible.
                htmlElement.InvokeVoid("scrollIntoViewIfNeeded", false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Called to give input focus to this flavor element.
        /// </summary>
        public override void Focus()
        {
            htmlElement.InvokeVoid("focus");
        }

        #region Attributes

        /// <summary>
        /// Called to get the attribute value.
        /// </summary>
        /// <remarks>
        /// This supports the attributes tagname, tagvalue, innertext and safeclass. Other names are looked up
        /// as tag attributes and, if not found there, as style attributes.
        /// </remarks>
        public override object GetAttributeValue(Element element, string name)
        {
            // Pseudo attributes are checked before real tag attributes, so an HTML attribute with
            // one of these names is never read here.
            if (name == "tagname")
                return tag;
            if (name == "tagvalue")
                return GetTagAttribute("value");
            if (name == "innertext")
                return htmlElement.InvokeGetSpecialProperty("webelementtext")[0];
            if (name == "safeclass")
                return PseudoAttributes.GetSafeClass(GetAttributeValue(element, "class") as string);

            // Style lookup happens only when no tag attribute was found and the name is not a
            // known capability attribute; an empty style value is returned as null.
            var normalAttr = GetTagAttribute(name);
            if (normalAttr == null && !IsTagAttributeName(name))
            {
                var styleAttr = GetStyleAttribute(name);
                normalAttr = string.IsNullOrEmpty(styleAttr) ? null : styleAttr;
            }
            return normalAttr;
        }

        /// <summary>
        /// Called to set an attribute value.
        /// </summary>
        /// <remarks>
        /// This is called by Ranorex if the user wants to set the attributes text, value text or select the current value. 
        /// </remarks>
        public override void SetAttributeValue(Element element, string name, object value)
        {
            if (name == "tagvalue")
            {
                AssertArgumentType(typeof(string), value, true);
                SetTagAttribute("value", (string)value);

                // Only select and input elements get a "change" event after their value is
                // written.
                if (tag == "select" || tag == "input")
                    WebFlavor.RaiseDomUiEvent(element, "change");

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
                // A string is converted to bool and null counts as false, so the value passed to
                // the type check below is always either bool or whatever non-string value the
                // caller gave.
                if (value is string s)
                    value = ValueConverter.FromString(s, typeof(bool));
                else
                    if (value == null)
                    value = false;

                AssertArgumentType(typeof(bool), value);
                // Written as "true" or "false"; SetTagAttribute then treats "false" as removing a
                // valueless attribute.
                SetTagAttribute(name, (bool)value ? "true" : "false");

                WebFlavor.RaiseSelectValueChangedEvent(element, "change");

                return;
            }

            AssertArgumentType(typeof(string), value, true);
            SetTagAttribute(name, (string)value);
        }
        #endregion

        #region Actions

        /// <summary>
        /// Invokes the action. 
        /// </summary>
        /// <remarks>
        /// This method is called by Ranorex if the user calls one of our actions. 
        /// </remarks>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            if (name == "getinnerhtml")
            {
                AssertArgumentTypes(new Type[0], args);
                return htmlElement.Invoke<string>("getInnerHTML");
            }
            if (name == "getstyle")
            {
                AssertArgumentTypes(new[] { typeof(string) }, args);
                return GetStyleAttribute((string)args[0]);
            }
            if (name == "setstyle")
            {
                // The second argument may be null, the first may not.
                AssertArgumentTypes(new[] { typeof(string), typeof(string) }, args, new[] { false, true });
                SetStyleAttribute((string)args[0], args[1] as string);
                return null;
            }
            if (name == "performclick")
            {
                AssertArgumentTypes(new Type[0], args);
                htmlElement.InvokeVoid("click");
                return null;
            }
            // The "select" action applies only to option elements; on other tags it falls through
            // to the later checks and ends in NotSupportedException.
            if (name == "select" && tag == "option")
            {
                SetTagAttribute("selected", "true");
                WebFlavor.RaiseSelectValueChangedEvent(element, "change");
                return null;
            }
            if (name == "raiseevent")
            {
                AssertArgumentTypes(new[] { typeof(string) }, args);
                WebFlavor.RaiseDomUiEvent(element, (string)args[0]);
                return null;
            }

            throw new NotSupportedException("The operation is not supported.");
        }
        #endregion

        /// <summary>
        /// Get child lineage.
        /// </summary>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            // Returning null with RootContainerGeometric leaves point lookup to the root
            // container's geometric search.
            refineMode = FindRefineMode.SearchAll;
            return null;
        }
        #endregion

        #region Debugging support
        /// <summary>
        /// Gets the runtime token values.
        /// </summary>
        protected override object[] GetRuntimeTokenValues()
        {
            return new object[] { "fxwebelem", tag, htmlElement.ObjectId };
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Sets a style attribute.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        static void SetStyleAttribute(string name, string value)
        {
        }

        private Rectangle GetElementClientRect()
        {
            // Bounds come back as four values in X, Y, width, height order, relative to the
            // document.
            var o = htmlElement.InvokeGetSpecialProperty("webelementbounds", parentDocument.Engine.Invoke<JavaObjectWrapper>("getDocument"));

            return new Rectangle((int)o[0], (int)o[1], (int)o[2], (int)o[3]);
        }

        private double GetZoom()
        {
            // Stays at 1.0 when the zoom cannot be read, so bounds are then used unscaled.
            double zoomFactor = 1.0;
            try
            {
                zoomFactor = webView.jow.Invoke<double>("getZoom");
            }
            catch { }
            return zoomFactor;
        }

        private bool CalculateVisibility()
        {
            try
            {
                //image without image but with usemap => hidden
                if (tag == "img")
                {
                    // An img whose usemap value is longer than one character is treated as hidden.
                    var useMap = GetTagAttribute("usemap");
                    if (useMap != null && useMap.Length > 1)
                        return false;
                }

                var rect = GetElementClientRect();

                //elements that have no size and are not maps and not areas => hidden
                if (rect.Width == 0 && rect.Height == 0 && tag != "map" && tag != "area")
                    return false;

                rect = WebFlavor.TransformToScreen(GetZoom(), rect);
                var domRect = parentDocument.ElementRectangle;
                // The document rectangle is moved to origin 0,0 so it can be compared with the
                // page-relative element rectangle.
                domRect.X = 0;
                domRect.Y = 0;

                // A two-pixel tolerance; for a 800x600 document an element is accepted up to x 802
                // or y 602.
                int domWidth = domRect.Width + 2;
                int domHeight = domRect.Height + 2;

                //if the top-left or bottom-right of the page is visible
                if ((rect.Left >= 0 || rect.Right >= 0)
                    && (rect.Left <= domWidth || rect.Right <= domWidth)
                    && (rect.Top >= 0 || rect.Bottom >= 0)
                    && (rect.Top <= domHeight || rect.Bottom <= domHeight)
                )
                {
                    return GetStyleAttribute("visibility") != "hidden";
                }
                return false;
            }
            catch (Exception) { return false; }
        }

        private string GetStyleAttribute(string name)
        {
            return (string)htmlElement.InvokeGetSpecialProperty("webelementstyle", name, parentDocument.Engine.Invoke<JavaObjectWrapper>("getDocument"))[0];
        }

        private string GetTagAttribute(string name)
        {
            try
            {
                // The HTML "class" attribute is addressed as "className" here, and the same
                // mapping is used when setting.
                if (name == "class")
                    name = "className";
                var res = htmlElement.Invoke<string>("getAttribute", name);
                // For valueless attributes a missing or empty value reads as "False"; other
                // attributes return null when absent.
                if (WebPlugin.IsValuelessAttribute(name))
                {
                    if (string.IsNullOrEmpty(res))
                        return "False";
                    else
                        return res;
                }
                else
                {
                    return res;
                }
            }
            catch { }
            // Any failure reading the attribute yields null, which GetAttributeValue treats as
            // "try style attributes next".
            return null;
        }

        private void SetTagAttribute(string name, string value)
        {
            if (name == "class")
                name = "className";
            if (WebPlugin.IsValuelessAttribute(name))
            {
                // Valueless attributes are written as "true"; null, empty, "false" or "False" pass
                // null instead.
                htmlElement.InvokeVoid("setAttribute", name, string.IsNullOrEmpty(value) || value == "false" || value == "False" ? null : "true");
                return;
            }
            htmlElement.InvokeVoid("setAttribute", name, value);
        }

        private bool IsTagAttributeName(string attr)
        {
            if (string.IsNullOrEmpty(attr))
                return false;

            var caps = ElementEngine.Instance.CapabilityLookup;
            Capability cp = null;

            // Assumes the engine always registers a "webelement" capability; the indexer throws
            // otherwise.
            if (caps["webelement"].Attributes.ContainsKey(attr))
                return true;
            if ((caps.TryGetValue(tag + "tag", out cp)) && cp.Attributes.ContainsKey(attr))
                return true;

            return false;
        }
        #endregion
    }
}
