/*
 * Wraps one DOM element of a WebDriver document as a Ranorex flavor element, answering geometry,
 * visibility, attribute and action queries by delegating to an IDocElement and its owning
 * IDocument. Named attributes, actions and setters go through three case-insensitive delegate
 * tables filled in the constructor, and names not in the tables fall back to the element's raw
 * attributes. Most calls into the element pass through helpers that turn an
 * ObjectDisposedException into a default value and mark the wrapper permanently invalid. After
 * each completed action, attribute write, touch or key press, the document is asked to refresh its
 * DOM and, if configured, its screenshot.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using NLog;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Web;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Plugin.Driver;
using Ranorex.Libs.Collections;
using Ranorex.Libs.PerformanceLogger;

namespace Ranorex.Plugin.Integrate.Flavor
{
    internal sealed class WebDriverDocumentElementFlavorElement
        : WebDriverFlavorElement,
        IRemoteElement,
        ISelfHighlight
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Read from each child element by GetInnerText to collect the text of text nodes.
        /// </summary>
        private static readonly Name ValueAttributeName = "text".ToName();

        private readonly IDocument document;
        private readonly IDocElement docElement;

        /// <summary>
        /// Keys compare ignoring case, so a call for "PerformClick" or "GETSTYLE" finds its entry.
        /// These tables are consulted first, before any fallback to raw attributes.
        /// </summary>
        private readonly CaseInsensitiveDictionary<Func<Element, object[], object>> actionInvokers = new CaseInsensitiveDictionary<Func<Element, object[], object>>();
        private readonly CaseInsensitiveDictionary<Func<object>> attributeGetters = new CaseInsensitiveDictionary<Func<object>>();
        private readonly CaseInsensitiveDictionary<Action<Element, string, object>> attributeSetters = new CaseInsensitiveDictionary<Action<Element, string, object>>();

        /// <summary>
        /// Starts true and only ever turns false, through Invalidate when a disposed element is
        /// hit. Nothing resets it.
        /// </summary>
        private bool valid = true;

        /// <summary>
        /// Both arguments are checked for null before the delegate tables are filled.
        /// </summary>
        public WebDriverDocumentElementFlavorElement(IDocument document, IDocElement docElement)
        {
            this.document = document.CheckNotNull(nameof(document));
            this.docElement = docElement.CheckNotNull(nameof(docElement));

            InitGetAttributeDelegates();
            InitInvokeActionDelegates();
            InitSetAttributeDelegate();
        }

        public override Rectangle ElementRectangle
        {
            get
            {
                // An empty rectangle comes back if the element has been disposed.
                Rectangle rect = TryGetProperty(e => e.ElementRectangle, Rectangle.Empty);

                // body rectangle is based on the document size which doesn't account for possible
                // scroll offset --> return rectangle based on window dimensions if any scrolling happened
                if (Tag?.Equals("body", StringComparison.OrdinalIgnoreCase) is true)
                {
                    // Example: a body at (0,0) sized 1000x3000 with scroll offset (0,500) becomes
                    // a rectangle at (0,-500) sized 1000x3500.
                    var topLeftPoint = rect.Location - document.ScrollOffset; //take into account scroll offset
                    Rectangle rectWithoutOffset = new Rectangle(topLeftPoint, rect.Size + document.ScrollOffset);
                    // A zero height falls back to the document's own height, so the body still
                    // gets an area.
                    if (rectWithoutOffset.Height == 0)
                        rectWithoutOffset.Height = document.ElementRectangle.Height;
                    return rectWithoutOffset;
                }
                else return rect;
            }
        }

        public override bool Enabled
        {
            get
            {
                try
                {
                    // A missing attribute reads as false, so an element that reports neither
                    // enabled nor disabled counts as enabled. It is disabled only when enabled is
                    // absent or false and disabled is true.
                    return TryGetAttribute("enabled".ToName(), false) || !TryGetAttribute("disabled".ToName(), false);
                }
                catch (Exception e)
                {
                    // A failed read, for example a non-bool value failing the cast in
                    // TryGetAttribute, reports the element as disabled.
                    Logger.Warn(() => $"Getting Enabled property value failed for element {e}");
                    return false;
                }
            }
        }

        public override bool HasFocus
        {
            // A missing focus attribute or a disposed element reads as not focused.
            get { return TryGetAttribute("focus".ToName(), false); }
        }

        public override bool IsClientRectangle
        {
            get { return false; }
        }

        public override bool Valid
        {
            get { return valid; }
        }

        public override bool Visible
        {
            get
            {
                // Both conditions must hold. The element must report visible as true, and its
                // rectangle must overlap the document rectangle.
                bool visibleAttribute = TryGetAttribute("visible".ToName(), false);
                bool visibleRect = false;
                // The body is exempt from the overlap test because its rectangle is adjusted for
                // scrolling in ElementRectangle.
                if (Tag?.Equals("body", StringComparison.OrdinalIgnoreCase) is true)
                    visibleRect = true;
                else
                    visibleRect = document.ElementRectangle.IntersectsWith(ElementRectangle); //touching is sufficient
                return visibleAttribute && visibleRect;
            }
        }

        public override EnsureVisibleBehaviorType EnsureVisibleBehavior
        {
            get
            {
                return EnsureVisibleBehaviorType.TargetOnly;
            }
        }

        public override IEnumerable<WebDriverFlavorElement> GetChildren()
        {
            // If the element is disposed, this yields no children rather than throwing.
            var children = TryGetProperty(e => e.Children, Enumerable.Empty<IDocElement>());

            //filter out children that are not reported by the browser as elements (e.g. text nodes)
            children = children.Where(e => e.Tag.HasValue);

            // Where and Select are deferred, so a fresh wrapper sharing this document is built for
            // each child each time the result is enumerated.
            return children.Select(e => new WebDriverDocumentElementFlavorElement(document, e));
        }

        private bool HasNoArea
        {
            // ElementRectangle is read twice, and each read goes to the element. CaptureScreenshot
            // returns null whenever this is true.
            get { return ElementRectangle.Width <= 0 || ElementRectangle.Height <= 0; }
        }

        private string Tag
        {
            get
            {
                // Null for a blank or missing tag, otherwise lower-cased, so checks such as Tag ==
                // "select" do not depend on the case the browser reports.
                string tag = TryGetAttribute("tag".ToName(), string.Empty);
                return tag.IsNullOrWhiteSpace() ? null : tag.ToLowerInvariant();
            }
        }

        public override bool EnsureVisible()
        {
            try
            {
                // The document is brought into view before the element. Any exception from either
                // call is logged and reported as false, not rethrown.
                document.EnsureVisible();
                docElement.EnsureVisible();
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Ensure visible");
                return false;
            }
        }

        public override void Focus()
        {
            TryExecute(e => e.Focus());
        }

        public override object GetAttributeValue(Element element, string name)
        {
            Func<object> getter;
            // Named getters take precedence. Any other name is read as a raw attribute, giving
            // null when it is missing or the element is disposed.
            if (attributeGetters.TryGetValue(name, out getter))
            {
                return getter();
            }

            return TryGetAttribute(name.ToName(), (object)null);
        }

        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
        {
            base.GetDynamicDescriptors(out attributes, out actions);

            // "data-rxid" is a custom attribute which is filtered out
            IEnumerable<string> names = TryExecute(e => e.GetSupportedPropertiesAndAttributes(), Enumerable.Empty<string>())
                .Except(new[] { "data-rxid".ToLowerInvariant() });

            // Except also drops duplicate names. Each remaining name becomes a string-typed
            // dynamic attribute descriptor.
            foreach (string name in names)
            {
                attributes.Add(new AttributeDescriptor(name, "Dynamic HTML attribute.", typeof(string), 0, false));
            }
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Unknown;
            // For example, a tag "input" gives "inputtag", and a null tag gives "tag", because
            // concatenation treats null as empty.
            string tagCapability = Tag + "tag";

            // any dynamic element based on the wrapper-element should have the
            // webelement attribute to allow fall-back in case the element was
            // use for another flavor
            if (ElementEngine.Instance.Capabilities.ContainsKey(tagCapability))
            {
                capabilities = new[] { "webelement", tagCapability };
                preferredCap = tagCapability;
            }
            else
            {
                capabilities = new[] { "webelement" };
                preferredCap = "webelement";
            }
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            Func<Element, object[], object> actionInvoker;
            // The document is invalidated only after the invoker returns. An unknown name throws
            // without invalidating, and an invoker that throws skips invalidation too.
            if (actionInvokers.TryGetValue(name, out actionInvoker))
            {
                object result = actionInvoker(element, args);
                InvalidateDocument();
                return result;
            }

            throw new InvalidOperationException(
                string.Format(Localization.ErrorActionNotSupported2A, nameof(WebDriverDocumentElementFlavorElement), name));
        }

        public override bool IsEqual(FlavorElement flavorElem)
        {
            WebDriverDocumentElementFlavorElement other = flavorElem as WebDriverDocumentElementFlavorElement;
            // Only another wrapper of this same class can be equal. The comparison itself is left
            // to the underlying elements.
            if (other == null)
            {
                return false;
            }

            return docElement.IsEqual(other.docElement);
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            Action<Element, string, object> setter;
            // Names without a setter are written as raw tag attributes and must carry a string
            // value.
            if (attributeSetters.TryGetValue(name, out setter))
            {
                setter(element, name, value);
            }
            else
            {
                AssertArgumentType(typeof(string), value, true);
                SetTagAttribute(name, (string)value);
            }

            // Runs even when a setter does nothing, such as SetSelected on a non-option element.
            InvalidateDocument();
        }

        public void Highlight(int msTimeout)
        {
            // The document is made visible first; the timeout is in milliseconds.
            document.EnsureVisible();
            TryExecute(e => e.Highlight(TimeSpan.FromMilliseconds(msTimeout)));
        }

        Bitmap IRemoteElement.CaptureRootScreenshot()
        {
            // A clone is returned, so the caller owns a bitmap separate from the document's cached
            // screenshot.
            return (Bitmap)document.Screenshot.Clone();
        }

        Bitmap IRemoteElement.CaptureScreenshot()
        {
            if (HasNoArea)
            {
                return null;
            }

            Bitmap image = document.Screenshot;
            // The element rectangle is used directly as the crop region within the document
            // screenshot.
            return Imaging.BlitFromBitmap(ElementRectangle, image);
        }

        void IRemoteElement.Touch(TouchEvent evt)
        {
            using (Performance.ThreadScope(PerformanceMeasurePoint.DocumentElement, "docfele-touch"))
            {
                // These calls go straight to docElement without the disposal helpers, so an
                // ObjectDisposedException propagates and the valid flag stays true. An unsupported
                // touch type throws before the document is invalidated.
                switch (evt.TouchType)
                {
                    case TouchEvent.TouchTypes.Touch:
                        docElement.PerformClick(evt.ElementLocation);
                        break;
                    case TouchEvent.TouchTypes.TouchMove:
                        docElement.MoveTo(evt);
                        break;
                    case TouchEvent.TouchTypes.DoubleTap:
                        docElement.PerformDoubleClick();
                        break;
                    case TouchEvent.TouchTypes.TouchStart:
                        docElement.TouchStart();
                        break;
                    case TouchEvent.TouchTypes.TouchEnd:
                        docElement.TouchEnd();
                        break;
                    default:
                        throw new NotSupportedException(string.Format(Localization.ErrorTouchTypeNotSupportedA1, evt.TouchType));
                }

                InvalidateDocument();
            }
        }

        void IRemoteElement.Swipe(SwipeEvent evt)
        {
            throw new NotSupportedException();
        }

        void IRemoteElement.PressKeys(string keySequence)
        {
            using (Performance.ThreadScope(PerformanceMeasurePoint.DocumentElement, "docfele-presskeys"))
            {
                // A disposed element makes the key press a no-op that marks the wrapper invalid.
                // The document is invalidated in both cases.
                TryExecute(e => e.PressKeys(keySequence));
                InvalidateDocument();
            }
        }

        void IRemoteElement.Update()
        {
            //NOP: no update needed
        }

        public IDevToolsSession GetDevToolsSession()
        {
            throw new NotSupportedException("Dev tools session is not supported by WebDriver document elements");
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // Uses the raw element rectangle, not the body-adjusted ElementRectangle of this
            // class.
            Rectangle rect = TryGetProperty(e => e.ElementRectangle, Rectangle.Empty);
            return new object[] { Tag, rect };
        }

        private void InvalidateDocument()
        {
            using (Performance.ThreadScope(PerformanceMeasurePoint.DocumentElement, "docfele-invalidate"))
            {
                // The DOM refresh is always requested; the screenshot refresh only when the
                // configuration asks for it.
                document.RequestDomUpdate();

                if (WebDriverConfig.Instance.UpdateScreenshotAfterInvalidate)
                {
                    document.RequestScreenshotUpdate();
                }
            }
        }

        private void SetTagAttribute(string name, string value)
        {
            // The document is made visible before any attribute write.
            document.EnsureVisible();

            // HTML attributes are case-insensitive and get stored in lower case
            // If e.g. "readOnly" would be set instead, the dev tools would interpret
            // it as an invalid attribute name
            if (WebPlugin.IsValuelessAttribute(name))
            {
                // valueless attributes are always set to an empty string value to
                // reduce complexity and avoid potential invalid attribute names
                TryExecute(e => e.SetAttribute(name,
                    string.IsNullOrEmpty(value) || value.ToLowerInvariant() == "false"
                        ? ""
                        : name));
            }
            else
            {
                TryExecute(e => e.SetAttribute(name, value));
            }
        }

        private void InitGetAttributeDelegates()
        {
            // These keys make tagname, innertext and tagvalue computed values instead of raw
            // attribute reads.
            attributeGetters.Add("tagname", () => Tag);
            attributeGetters.Add("innertext", GetInnerText);
            attributeGetters.Add("tagvalue", GetTagValue);
        }

        private void InitInvokeActionDelegates()
        {
            // Ignores the element and arguments and always returns null. A disposed element turns
            // the click into a no-op.
            actionInvokers.Add("performClick", (_, __) =>
               {
                   TryExecute(e => e.PerformClick());
                   return null;
               });
            actionInvokers.Add("getstyle", GetStyle);
            actionInvokers.Add("setstyle", SetStyle);
            actionInvokers.Add("getinnerhtml", GetInnerHtml);
            actionInvokers.Add("raiseevent", RaiseEvent);
            actionInvokers.Add("select", Select);
        }

        private void InitSetAttributeDelegate()
        {
            // "selected" and "tagvalue" writes need extra checks and events beyond a plain
            // attribute write.
            attributeSetters.Add("tagvalue", SetTagValue);
            attributeSetters.Add("selected", SetSelected);
        }

        private string GetInnerText()
        {
            // No children, or a disposed element, gives null.
            var children = TryExecute(e => e.Children, Enumerable.Empty<IDocElement>());
            // For performance reasons: only get first string and only create a StringBuilder if more text nodes are present
            string firstString = null;
            StringBuilder builder = null;
            foreach (IDocElement child in children)
            {
                string txt = child.TryGetAttribute(ValueAttributeName) as string;
                if (string.IsNullOrWhiteSpace(txt))
                    continue;
                // Example: children with texts "a", " " and "b" give "ab". The blank one is
                // skipped and pieces are joined without a separator. A single text is returned
                // without a builder.
                if (firstString is null)
                    firstString = txt;
                else
                    (builder ??= new StringBuilder(firstString)).Append(txt);
            }

            return builder?.ToString() ?? firstString;
        }

        private object GetTagValue()
        {
            return TryGetAttribute("value".ToName(), (object)null);
        }

        private void Invalidate()
        {
            // One-way: the flag is never set back to true.
            valid = false;
        }

        private object GetStyle(Element element, object[] args)
        {
            document.EnsureVisible();
            // Exactly one string argument, the style name, is expected. A disposed element yields
            // null.
            AssertArgumentTypes(new[] { typeof(string) }, args);
            return TryExecute(e => e.GetStyle((string)args[0]), (object)null);
        }

        private object SetStyle(Element element, object[] args)
        {
            document.EnsureVisible();
            // Takes a style name and a value; a disposed element makes this a no-op.
            AssertArgumentTypes(new[] { typeof(string), typeof(string) }, args, new[] { false, true });
            TryExecute(e => e.SetStyle((string)args[0], (string)args[1]));
            return null;
        }

        private object GetInnerHtml(Element element, object[] args)
        {
            document.EnsureVisible();
            // Takes no arguments. A disposed element yields an empty string.
            AssertArgumentTypes(Type.EmptyTypes, args);
            return TryExecute(e => e.GetHtml(), string.Empty);
        }

        private object RaiseEvent(Element element, object[] args)
        {
            AssertArgumentTypes(new[] { typeof(string) }, args);
            // The event name is the single string argument and is raised on the Ranorex element,
            // not on the DOM element directly.
            WebFlavor.RaiseDomUiEvent(element, (string)args[0]);
            return null;
        }

        private void SetTagValue(Element element, string name, object value)
        {
            AssertArgumentType(typeof(string), value, true);
            // The value is written first. A change event follows only for select and input tags,
            // and Tag is re-read from the element for this check.
            SetTagAttribute("value", (string)value);

            if (Tag == "select" || Tag == "input")
            {
                WebFlavor.RaiseDomUiEvent(element, "change");
            }
        }

        private void SetSelected(Element element, string name, object value)
        {
            // Non-option elements are ignored silently, though SetAttributeValue still invalidates
            // the document afterwards.
            if (Tag != "option")
            {
                return;
            }

            // Strings are converted to bool and null counts as false. Any other value must already
            // be a bool.
            if (value is string)
            {
                value = ValueConverter.FromString((string)value, typeof(bool));
            }
            else if (value == null)
            {
                value = false;
            }

            AssertArgumentType(typeof(bool), value);
            // Written as "True" or "False". If the name counts as valueless, SetTagAttribute turns
            // "False" into an empty value and "True" into the name itself.
            SetTagAttribute(name, (bool)value ? "True" : "False");

            WebFlavor.RaiseSelectValueChangedEvent(element, "change");
        }

        private object Select(Element element, object[] args)
        {
            if (Tag != "option")
            {
                return null;
            }

            // Goes through the same write path as SetSelected with a true value, then raises the
            // same change event.
            SetTagAttribute("selected", "true");

            WebFlavor.RaiseSelectValueChangedEvent(element, "change");
            return null;
        }

        private T TryGetAttribute<T>(Name attribute, T defaultValue)
        {
            object value = TryExecute(e => e.TryGetAttribute(attribute), (object)null);
            // Null becomes the default. A value of another type makes the cast throw
            // InvalidCastException, which is not caught here.
            return value is null ? defaultValue : (T)value;
        }

        private T TryExecute<T>(Func<IDocElement, T> func, T defaultValue)
        {
            try
            {
                // Only ObjectDisposedException is caught. Any other failure propagates to the
                // caller.
                return func(docElement);
            }
            catch (ObjectDisposedException de)
            {
                Invalidate();
                Logger.Debug("Document element disposed:", de);
                return defaultValue;
            }
        }

        private void TryExecute(Action<IDocElement> action)
        {
            try
            {
                // The action is skipped on disposal, with the wrapper marked invalid and nothing
                // returned.
                action(docElement);
            }
            catch (ObjectDisposedException de)
            {
                Invalidate();
                Logger.Debug("Document element disposed:", de);
            }
        }

        private T RetTryExecute<T>(Func<IDocElement, T> action)
        {
            try
            {
                // On disposal this falls through to default(T), with no caller-supplied fallback.
                return action(docElement);
            }
            catch (ObjectDisposedException de)
            {
                Invalidate();
                Logger.Debug("Document element disposed:", de);
            }

            return default(T);
        }

        private T TryGetProperty<T>(Func<IDocElement, T> accessor, T defaultValue)
        {
            try
            {
                // Same disposal handling as TryExecute<T>: the wrapper is marked invalid and the
                // supplied default is returned.
                return accessor(docElement);
            }
            catch (ObjectDisposedException de)
            {
                Invalidate();
                Logger.Debug("Document element disposed:", de);
                return defaultValue;
            }
        }
    }
}
