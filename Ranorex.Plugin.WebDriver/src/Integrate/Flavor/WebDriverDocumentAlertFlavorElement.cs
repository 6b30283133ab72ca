/*
 * Presents a WebDriver browser alert, through Selenium's IAlert, as flavor elements that recording
 * and automation can query and drive. An element tagged "alertbox" reports three synthetic
 * children: an accept button, a dismiss button and an "inputtag" element. Touching one of the
 * buttons accepts or dismisses the alert, key presses go to the alert, and the "title" attribute
 * returns the alert's text. Attribute reads, attribute writes and actions first look for a
 * delegate registered in the constructor; unregistered attribute names fall back to the underlying
 * document element. Calls on that element go through wrappers that catch ObjectDisposedException,
 * mark this element invalid and return a default value. Every action or attribute write afterwards
 * asks the document to refresh its DOM.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using NLog;
using OpenQA.Selenium;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Core.Remoting.Web;
using Ranorex.Libs.Collections;
using Ranorex.Libs.PerformanceLogger;
using Ranorex.Plugin.Driver;

using CoreImaging = Ranorex.Imaging;

using Action = System.Action;

namespace Ranorex.Plugin.Integrate.Flavor
{
	internal sealed class WebDriverDocumentAlertFlavorElement : WebDriverFlavorElement, IRemoteElement, ISelfHighlight
	{
        public WebDriverDocumentAlertFlavorElement(IDocument document, IDocElement docElement)
		{
			this.document = document.CheckNotNull("document");
			this.docElement = docElement.CheckNotNull("docElement");

            // The alert is fetched once and kept for this object's lifetime; each child built in
            // GetChildren fetches it again in its own constructor.
            alertElement = document.GetAlert();

            // The delegate tables must be filled here, before any GetAttributeValue, InvokeAction
            // or SetAttributeValue call reads them.
            InitGetAttributeDelegates();
			InitInvokeActionDelegates();
			InitSetAttributeDelegate();
		}

		public override bool Enabled
		{
			// A missing "disabled" attribute, or a disposed element, gives false here, so the
			// element counts as enabled.
			get { return !TryGetAttribute("disabled".ToName(), false); }
		}

		public override bool HasFocus
		{
			get { return TryGetAttribute("focus".ToName(), false); }
		}

		public override bool IsClientRectangle
		{
			get { return false; }
        }

		public override Rectangle ElementRectangle
		{
			get
			{
				// For the body element, the rectangle is shifted back by the scroll offset and
				// grown by it. For example, a body at (0,0) sized 800x600 with a scroll offset of
				// (0,300) becomes location (0,-300) and size 800x900.
				var elementRectangle = TryGetProperty(e => e.ElementRectangle, Rectangle.Empty);

				if (Tag?.Equals("body", StringComparison.OrdinalIgnoreCase) ?? false)
				{
					var location = elementRectangle.Location - document.ScrollOffset;
					var area = new Rectangle(location, elementRectangle.Size + document.ScrollOffset);

					// A body that reports no height takes the height of the whole document.
					if (area.Height == 0)
						area.Height = document.ElementRectangle.Height;

					return area;
				}
				else
					return elementRectangle;
			}
		}

		public override bool Valid
		{
			get { return valid; }
		}

		public override bool Visible
		{
			get
			{
				var isVisible = TryGetAttribute("visible".ToName(), false);
                // The body always counts as intersecting; any other element must overlap the
                // document rectangle. Both this check and the "visible" attribute must be true.
                var intersects = (Tag?.Equals("body", StringComparison.OrdinalIgnoreCase) ?? false) || document.ElementRectangle.IntersectsWith(ElementRectangle);

                return isVisible && intersects;
            }
		}

		public override EnsureVisibleBehaviorType EnsureVisibleBehavior
		{
			get { return EnsureVisibleBehaviorType.TargetOnly; }
		}

		private bool HasNoArea
		{
			// CaptureScreenshot checks this and returns null instead of blitting an empty area.
			get { return ElementRectangle.Width <= 0 || ElementRectangle.Height <= 0; }
		}

		private string Tag
		{
			get
			{
				// A blank or missing tag becomes null, so the callers' "?. ... ?? false" checks
				// match nothing. Any other tag is lower-cased.
				var tag = TryGetAttribute("tag".ToName(), string.Empty);

				if (tag.IsNullOrWhiteSpace())
					return null;

				return tag.ToLowerInvariant();
			}
		}

		public override IEnumerable<WebDriverFlavorElement> GetChildren()
		{
			var list = new List<WebDriverFlavorElement>();

			// Only an alertbox has children. Each child wraps a DocElement built from a fixed
			// property bag, and new instances are created on every call, so identity comparison
			// between calls does not work; use IsEqual instead.
			if (Tag?.Equals("alertbox", StringComparison.OrdinalIgnoreCase) ?? false)
			{
				var okButtonElement = new DocElement(new DomElementData() { Properties =
				{
					{"tag", "button"},
					{"type", "accept"}
				} }, document.Driver, document.Driver);
				var okButton = new WebDriverDocumentAlertFlavorElement(document, okButtonElement);
				
				list.Add(okButton);

				var cancelButtonElement = new DocElement(new DomElementData() { Properties =
				{
					{"tag", "button"},
					{"type", "dismiss"}
				} }, document.Driver, document.Driver);
				var cancelButton = new WebDriverDocumentAlertFlavorElement(document, cancelButtonElement);
                
				list.Add(cancelButton);

				var inputTagElement = new DocElement(new DomElementData() { Properties =
				{
					{"tag", "inputtag"}
				} }, document.Driver, document.Driver);
				var inputTag = new WebDriverDocumentAlertFlavorElement(document, inputTagElement);
                
				list.Add(inputTag);
            }

			return list;
		}

		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			base.GetDynamicDescriptors(out attributes, out actions);

			var htmlAttributes = TryExecute(e => e.GetSupportedPropertiesAndAttributes(), Enumerable.Empty<string>());

			// The data-rxid attribute is kept out of the dynamic attribute list.
			var dynamicAttributes = htmlAttributes.Except(new[] { "data-rxid".ToLowerInvariant() });

			foreach (var attribute in dynamicAttributes)
				attributes.Add(new AttributeDescriptor(attribute, "Dynamic HTML attribute.", typeof(string)));
		}

        public override void GetElementCapabilities (Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Unknown;
            
			// The single capability is the tag, which may be null when the element reports none.
			capabilities = new [] { Tag };
            preferredCap = Tag;
        }
         
		public override object GetAttributeValue(Element element, string name)
		{
			// A registered getter wins; any other name is read from the document element, and a
			// missing value becomes null.
			if (attributeGetters.TryGetValue(name, out var getter))
				return getter();
			else
				return TryGetAttribute(name.ToName(), default(object));
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (actionInvokers.TryGetValue(name, out var invoker))
			{
				var result = invoker(element, args);

				// After a successful action the document is told to refresh its DOM, so later
				// reads see the changed state.
				InvalidateDocument();
				return result;
			}

			// A name with no registered invoker throws InvalidOperationException.
			var message = string.Format(Localization.ErrorActionNotSupported2A, nameof(WebDriverDocumentAlertFlavorElement), name);

			throw new InvalidOperationException(message);
        }
        
		public override void Focus()
		{
			TryExecute(e => e.Focus());
		}

		public override bool EnsureVisible()
		{
			try
			{
				// The document is made visible before the element. Any exception from either call
				// is logged and turned into false.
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

		public override bool IsEqual(FlavorElement flavorElem)
		{
			var other = flavorElem as WebDriverDocumentAlertFlavorElement;

			// Only another alert flavor element can be equal; the comparison is then done by the
			// wrapped document elements.
			if (other == null)
				return false;

			return docElement.IsEqual(other.docElement);
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			if (attributeSetters.TryGetValue(name, out var setter))
				setter(element, name, value);
			else
			{
				// The fallback path accepts only a string value.
				AssertArgumentType(typeof(string), value, true);
				SetTagAttribute(name, (string)value);
			}

			InvalidateDocument();
		}

		public void Highlight(int msTimeout)
		{
		}

		Bitmap IRemoteElement.CaptureRootScreenshot()
		{
			// The document screenshot is cloned, so the caller gets its own copy and can dispose
			// it without affecting the document.
			return (Bitmap)document.Screenshot.Clone();
		}

		Bitmap IRemoteElement.CaptureScreenshot()
		{
			if (HasNoArea)
				return null;

			var screenShot = document.Screenshot;

			// Cuts the element's rectangle out of the document screenshot.
			return CoreImaging.BlitFromBitmap(ElementRectangle, screenShot);
		}

		void IRemoteElement.Touch(TouchEvent evt)
		{
            if (Tag?.Equals("button", StringComparison.OrdinalIgnoreCase) ?? false)
            {
                // Only the types "accept" and "dismiss" act on the alert. A missing type reads as
                // "unknown", so any other button, or any non-button element, ignores the touch.
                var type = (string) TryGetAttribute("type".ToName(), (object) "unknown");

                if (type == "accept")
                    alertElement.Accept();
                else if (type == "dismiss")
                    alertElement.Dismiss();
            }
        }

		void IRemoteElement.Swipe(SwipeEvent evt)
		{
			throw new NotSupportedException("Swipe is not supported by WebDriver alert elements");
		}

		void IRemoteElement.PressKeys(string keySequence)
		{
			using (Performance.ThreadScope(PerformanceMeasurePoint.DocumentElement, "docfele-presskeys"))				
            {
                // Keys go to the alert itself, for example a prompt's input field, not to the
                // wrapped document element.
                alertElement.SendKeys(keySequence);
            }
		}

		void IRemoteElement.Update()
		{
		}

		public IDevToolsSession GetDevToolsSession()
		{
			throw new System.NotSupportedException("Dev tools session is not supported by WebDriver document elements");
		}

		protected override object[] GetRuntimeTokenValues()
		{
			// Runtime tokens use the raw element rectangle, not the scroll-adjusted one used for
			// bodies.
			var elementRectangle = TryGetProperty(e => e.ElementRectangle, Rectangle.Empty);

			return new object[] { Tag, elementRectangle };
		}

		private void InvalidateDocument()
		{
			using (Performance.ThreadScope(PerformanceMeasurePoint.DocumentElement, "docfele-invalidate"))
			{
				document.RequestDomUpdate();

                // The screenshot is refreshed only when the WebDriver configuration asks for it,
                // since the DOM update alone does not replace it.
                if (WebDriverConfig.Instance.UpdateScreenshotAfterInvalidate)
                {
                    document.RequestScreenshotUpdate();
                }
			}
		}

		private void SetTagAttribute(string name, string value)
		{
		}

		private void InitGetAttributeDelegates()
		{
			attributeGetters.Add("tagname", () => Tag);
			attributeGetters.Add("innertext", GetInnerText);
			attributeGetters.Add("tagvalue", GetTagValue);
		}

		private void InitInvokeActionDelegates()
		{
			// The click runs through TryExecute, so a disposed element only invalidates this
			// wrapper; the action returns null.
			actionInvokers.Add("performClick", (_, __) => { TryExecute(e => e.PerformClick()); return null; });
			actionInvokers.Add("getstyle", GetStyle);
			actionInvokers.Add("setstyle", SetStyle);
			actionInvokers.Add("getinnerhtml", GetInnerHtml);
			actionInvokers.Add("raiseevent", RaiseEvent);
			actionInvokers.Add("select", Select);
		}

		private void InitSetAttributeDelegate()
		{
			attributeSetters.Add("tagvalue", SetTagValue);
			attributeSetters.Add("selected", SetSelected);
		}

		private string GetInnerText()
		{
            return null;
		}

		private object GetTagValue()
		{
			return TryGetAttribute("value".ToName(), default(object));
		}

		private void Invalidate()
		{
			valid = false;
		}

		private object GetStyle(Element element, object[] args)
		{
			return null;
        }

		private object SetStyle(Element element, object[] args)
		{
            return null;
        }

		private object GetInnerHtml(Element element, object[] args)
		{
			return string.Empty;
        }

		private object RaiseEvent(Element element, object[] args)
		{
            return null;
        }

		private void SetTagValue(Element element, string name, object value)
		{
			AssertArgumentType(typeof(string), value, true);
			SetTagAttribute("value", (string)value);

			// Tag is lower-cased, so these comparisons match any casing of the tag. A "change"
			// event is raised so that listeners on select and input elements react to the new
			// value.
			if (Tag == "select" || Tag == "input")
				WebFlavor.RaiseDomUiEvent(element, "change");
		}

		private void SetSelected(Element element, string name, object value)
		{
		}

		private object Select(Element element, object[] args)
		{
			return null;
		}

		private T TryGetAttribute<T>(Name attribute, T defaultValue)
		{
			// "title" is answered from the alert text instead of the document element; with no
			// alert, the default is returned.
			if (attribute.Value == "title")
            {
            if (alertElement == null)
                    return defaultValue;
                else
                    return (T) (object) alertElement.Text;
            }

            var value = TryExecute(e => e.TryGetAttribute(attribute), (object) null);

            // A null result gives the default; any other result is cast directly to T.
            return value == null ? defaultValue : (T) value;
        }

		private T TryExecute<T>(Func<IDocElement, T> func, T defaultValue)
		{
			// Only ObjectDisposedException is caught, and it marks this element invalid. Other
			// exceptions reach the caller.
			try
			{
				return func(docElement);
			}
			catch (ObjectDisposedException ex)
			{
				Invalidate();
				Logger.Debug("Document element disposed:", ex);

				return defaultValue;
			}
		}

		private void TryExecute(Action<IDocElement> action)
		{
			try
			{
				action(docElement);
			}
			catch (ObjectDisposedException ex)
			{
				Invalidate();
				Logger.Debug("Document element disposed:", ex);
			}
		}

		private T RetTryExecute<T>(Func<IDocElement, T> action)
		{
			try
			{
				return action(docElement);
			}
			catch (ObjectDisposedException ex)
			{
				Invalidate();
				Logger.Debug("Document element disposed:", ex);

				return default(T);
			}
		}

		/// <summary>
		/// Behaves like TryExecute, but is used for property reads such as ElementRectangle.
		/// </summary>
		private T TryGetProperty<T>(Func<IDocElement, T> accessor, T defaultValue)
		{
			try
			{
				return accessor(docElement);
			}
			catch (ObjectDisposedException ex)
			{
				Invalidate();
				Logger.Debug("Document element disposed:", ex);

				return defaultValue;
			}
		}

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IDocument document;
		private readonly IDocElement docElement;

        private readonly OpenQA.Selenium.IAlert alertElement;
        
		/// <summary>
		/// Name-to-delegate tables for actions, attribute reads and attribute writes. They are
		/// filled only by the Init methods called from the constructor.
		/// </summary>
		private readonly CaseInsensitiveDictionary<Func<Element, object[], object>> actionInvokers =
			new CaseInsensitiveDictionary<Func<Element, object[], object>>();

		private readonly CaseInsensitiveDictionary<Func<object>> attributeGetters =
			new CaseInsensitiveDictionary<Func<object>>();

		private readonly CaseInsensitiveDictionary<Action<Element, string, object>> attributeSetters =
			new CaseInsensitiveDictionary<Action<Element, string, object>>();

        /// <summary>
        /// Starts true and is set to false when a wrapped call finds the element disposed; nothing
        /// shown sets it back to true.
        /// </summary>
        private bool valid = true;
	}
}
