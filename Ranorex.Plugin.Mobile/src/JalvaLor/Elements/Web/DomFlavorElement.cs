/*
 * Represents one node of a web view's DOM as a mobile flavor element. Each instance holds a
 * DomElement snapshot plus the web view element that owns it. Attribute reads come from the
 * snapshot, while writes, clicks, highlighting, making the element visible and screenshots go
 * through the web view element or its app logic channel. Rectangles, visibility and children are
 * computed lazily from the snapshot, scaled by the web view's scale and shifted by its scroll
 * offsets. Update refreshes the snapshot by id and marks the element invalid when it is gone or
 * its tag has changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Data;
using Ranorex.Libs;
using Ranorex.Plugin.Mobile.Capabilities.Actions;
using Ranorex.Plugin.Mobile.Capabilities.Actions.External;
using Ranorex.Plugin.Mobile.JalvaLor.Conversion;

namespace Ranorex.Plugin.Mobile.JalvaLor.Elements.Web
{
    internal class DomFlavorElement : MobileFlavorElement, ISelfHighlight, IChildElementWithId
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private static readonly DomElementConversion DomElementConverter = new DomElementConversion();

        /// <summary>
        /// Each of these is computed on first read and then cached, so Update replacing DomElement
        /// later does not recompute them.
        /// </summary>
        private readonly Lazy<bool> visible;
        private readonly Lazy<Rectangle> elementRectangle;
        private readonly Lazy<Rectangle> absoluteRectangle;
        private readonly Lazy<List<MobileFlavorElement>> children;

        /// <summary>
        /// Starts true and is only ever set to false, by Update.
        /// </summary>
        private bool valid = true;

        public DomFlavorElement(DomElement element, MobileWebFlavorElement webElementWithDom,
            MobileFlavorElement parent)
        : base(webElementWithDom.AppLogicChannel, DomElementConverter, element.AllAttributes, parent)
        {
            DomElement = element;
            WebFlavorElement = webElementWithDom;

            // Fills the inherited name-to-handler table; PerformClick is forwarded to the device
            // under the lowercase name "performclick".
            actionHandlers.Add("GetInnerHtml", ActionGetInnerHtml);
            actionHandlers.Add("GetStyle", ActionGetStyle);
            actionHandlers.Add("SetStyle", ActionSetStyle);
            actionHandlers.Add("PerformClick", ActionPerformClick);
            actionHandlers.Add(TouchAction.ActionName, ActionTouch);
            actionHandlers.Add("EnsureVisible", ActionEnsureVisible);

            elementRectangle = Lazy.From(CalculateElementRectangle);
            absoluteRectangle = Lazy.From(CalculateAbsoluteRectangle);
            visible = Lazy.From(CalcualteVisible);
            // Children are built on first access from the snapshot's children, with this element
            // as parent and the same web view element, so a whole subtree shares one web view.
            children = Lazy.From(() => DomElement.Children.Select(de => new DomFlavorElement(de, WebFlavorElement, this)).Cast<MobileFlavorElement>().ToList());
        }

        public override Rectangle ElementRectangle => elementRectangle.Value;

        public override IList<MobileFlavorElement> Children => children.Value;

        public MobileWebFlavorElement WebFlavorElement { get; private set; }

        public DomElement DomElement { get; private set; }

        public override bool Valid => valid;

        public override bool IsClientRectangle => true;

        public override bool Visible => visible.Value;

        public override EnsureVisibleBehaviorType EnsureVisibleBehavior => EnsureVisibleBehaviorType.TargetOnly;

        private Rectangle AbsoluteRectangleInsideWebView => absoluteRectangle.Value;

        public bool IsTagOfType(string tag)
        {
            return String.Compare(DomElement.Type, tag, StringComparison.OrdinalIgnoreCase) == 0;
        }

        public override object GetAttributeValue(Element element, String name)
        {
            // TemporaryElementId, in any casing, returns the DOM id instead of a DOM attribute;
            // every other name is looked up in the snapshot.
            if (name.Equals("TemporaryElementId", StringComparison.InvariantCultureIgnoreCase))
            {
                return DomElement.Id;
            }
            else
            {
                return DomElement.GetAttribute(name);
            }
        }


        public override void SetAttributeValue(Element element, string name, object value)
        {
            WebFlavorElement.SetDomElementValue(this, value, name);
        }

        public override bool EnsureVisible()
        {
            return WebFlavorElement.EnsureDomElementVisible(this);
        }

        public override bool Equals(object obj)
        {
            var de = obj as DomFlavorElement;
            if (de == null)
            {
                return false;
            }
            // Reading both rectangles forces their lazy computation on this element and on the
            // other one.
            bool rectOk = ElementRectangle.Equals(de.ElementRectangle);

            bool idOk = DomElement.Id == de.DomElement.Id;

            return rectOk && idOk;
        }

        public override int GetHashCode()
        {
            // Uses the inherited Id; Convert.ToInt32 throws when that value cannot be converted to
            // an int.
            return Convert.ToInt32(Id);
        }

        /// <summary>
        /// Crops the web view's screenshot to this element's rectangle inside the web view. Any
        /// failure, such as a zero width making the Bitmap constructor throw, returns null.
        /// </summary>
        public override Bitmap CaptureScreenshot()
        {
            try
            {
                using (Bitmap image = WebFlavorElement.CaptureScreenshotForDomElement())
                {
                    Bitmap rect = new Bitmap(AbsoluteRectangleInsideWebView.Width,
                        AbsoluteRectangleInsideWebView.Height);
                    using (Graphics g = Graphics.FromImage(rect))
                    {
                        if (WebFlavorElement.AppLogicChannel.DeviceInfo.Platform.MobilePlatform == RemotePlatform.Ios)
                        {
                            // On iOS the source area starts at the DOM element's raw left and top
                            // rather than at the scaled, scroll-adjusted rectangle, and it keeps
                            // the cropped size.
                            g.DrawImage(image, new Rectangle(Point.Empty, rect.Size),
                                new Rectangle(new Point((int) DomElement.RectL, (int) DomElement.RectT), rect.Size),
                                GraphicsUnit.Pixel);
                        }
                        else
                        {
                            // Elsewhere the whole image is drawn shifted back by the rectangle's
                            // position: for a rectangle at (20, 40) it is drawn at (-20, -40),
                            // which puts the element at the bitmap's origin.
                            g.DrawImage(image, -AbsoluteRectangleInsideWebView.Left, -AbsoluteRectangleInsideWebView.Top);
                        }
                    }
                    // The full screenshot is disposed by the using block; only the cropped bitmap
                    // leaves this method, passed through BitmapMemoryPressure.Add.
                    return Imaging.BitmapMemoryPressure.Add(rect);
                }

            }
            catch (Exception)
            {
                return null;
            }
        }

        public override void Touch(TouchEvent evt)
        {
            WebFlavorElement.ClickDomElement(this, evt);
        }

        /// <summary>
        /// DOM elements support touches here but not swipes or key presses, which always throw.
        /// </summary>
        public override void Swipe(SwipeEvent evt)
        {
            throw new NotSupportedException();
        }

        public override void PressKeys(string keySequence)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Refreshes the web view first so its DOM is current, then looks this element up by its
        /// id. The new snapshot is kept only if it is found with the same tag; otherwise, or on any
        /// exception, the element turns invalid for good. Rectangles, visibility and children that
        /// were already computed keep their old values.
        /// </summary>
        public override void Update()
        {
            try
            {
                WebFlavorElement.Update();
                DomElement element = WebFlavorElement.TryGetDomElementById(Id);
                if (element != null && element.SameTag(DomElement))
                {
                    DomElement = element;
                }
                else
                {
                    valid = false;
                }
            }
            catch
            {
                valid = false;
            }

        }

        public void Highlight(int msTimeout)
        {
            WebFlavorElement.HighlightDomElement(this, msTimeout);
        }

        public override IList<MobileFlavorElement> GetChildren()
        {
            return Children;
        }

        protected override object[] GetRuntimeTokenValues()
        {
            return new object[]{"domflavorelement", DomElement.Id};
        }

        private Rectangle FixIOsAbsolute(Rectangle absoluteRectangleInsideDom)
        {
            if (WebFlavorElement.AppLogicChannel.DeviceInfo.Platform.MobilePlatform == RemotePlatform.Ios)
            {
                // iOS gives an absolution rectangle inside a the dom element, we want to make it relative to the webview => remove scrollX/Y
                absoluteRectangleInsideDom.Offset(-WebFlavorElement.ScrollX, -WebFlavorElement.ScrollY);
            }
            return absoluteRectangleInsideDom;
        }

        /// <summary>
        /// Multiplies position and size by the web view's scale and truncates toward zero: with
        /// scale 1.5, (10, 15, 33, 7) becomes (15, 22, 49, 10).
        /// </summary>
        private Rectangle Scale(Rectangle r)
        {
            double scale = WebFlavorElement.Scale;
            // With scalable webview, the scale is set to 0 for some reason. There is nothing to scale on iOS, but the result should at least be correct
            if (scale == 0) { scale = 1; }
            return new Rectangle((int)(r.X * scale),
                                             (int)(r.Y * scale),
                                             (int)(r.Width * scale),
                                                              (int)(r.Height * scale));
        }


        /// <summary>
        /// A node the DOM reports hidden is invisible unless it is body. Otherwise, map and area
        /// are always visible. Option and optgroup are visible unless their rectangle is all zero,
        /// because Rectangle.IsEmpty needs both position and size to be zero. Every other tag is
        /// visible when its rectangle overlaps the web view's area placed at the origin.
        /// </summary>
        private bool CalcualteVisible()
        {
            if (!DomElement.Visible && !IsTag("body"))
            {
                return false;
            }
            Rectangle afe = AbsoluteRectangleInsideWebView;

            if (IsTag("map") || IsTag("area"))
            {
                return true;
            }
            else if (IsTag("option") || IsTag("optgroup"))
            {
                return !(afe.IsEmpty);
            }
            // With a 400 by 800 web view, a rectangle at (0, 900) lies below that area and is
            // invisible, while one at (0, 790) with height 20 overlaps it and is visible.
            Rectangle fe = new Rectangle(0, 0, WebFlavorElement.ElementRectangle.Width , WebFlavorElement.ElementRectangle.Height);
            return fe.IntersectsWith(afe);
        }

        /// <summary>
        /// Scales the DOM's absolute rectangle, then subtracts the web view's scroll offsets, which
        /// are not scaled, and stretches body to the web view's edges. With scale 2, DOM rectangle
        /// (10, 100, 50, 20) and vertical scroll 150, the result is (20, 50, 100, 40).
        /// </summary>
        private Rectangle CalculateAbsoluteRectangle()
        {
            var scaled = Scale(DomElement.DomAbsoluteRectangle);
            scaled.Offset(-WebFlavorElement.ScrollX, -WebFlavorElement.ScrollY);
            scaled = FixBodySize(scaled);
            return scaled;
        }

        /// <summary>
        /// Uses the DOM-relative rectangle instead, scaled; only body is shifted by the scroll
        /// offsets and stretched.
        /// </summary>
        private Rectangle CalculateElementRectangle()
        {
            var scaled = Scale(DomElement.DomRelativeRectangle);
            return FixBodyOffsetAndSize(scaled);
        }

        private object ActionGetInnerHtml(Element ele, params object[] args)
        {
            // Each handler validates its arguments against the action's contract before forwarding
            // the call to the device through the app logic channel, naming both the web view and
            // this element.
            GetInnerHtmlAction.ParamsContract.Validate(args);
            // The reply is decoded from Base64, so callers get the inner HTML as plain text.
            return StringTools2.DecodeFromBase64((string)WebFlavorElement.AppLogicChannel.InvokeActionChild(WebFlavorElement, this, "GetInnerHtml", args));
        }

        private object ActionGetStyle(Element ele, params object[] args)
        {
            GetStyleAction.ParamsContract.Validate(args);
            return WebFlavorElement.AppLogicChannel.InvokeActionChild(WebFlavorElement, this, "GetStyle", args);
        }

        private object ActionSetStyle(Element ele, params object[] args)
        {
            SetStyleAction.ParamsContract.Validate(args);
            return WebFlavorElement.AppLogicChannel.InvokeActionChild(WebFlavorElement, this, "SetStyle", args);
        }

        private object ActionPerformClick(Element ele, params object[] args)
        {
            PerformClickAction.ParamsContract.Validate(args);
            WebFlavorElement.AppLogicChannel.InvokeActionChild(WebFlavorElement, this, "performclick", args);
            return null;
        }

        /// <summary>
        /// Makes the element visible first, then touches at the location parsed from the first
        /// argument, which must be a string that Location.Parse accepts.
        /// </summary>
        private object ActionTouch(Element element, object[] args)
        {
            ActionEnsureVisible(element, null);
            var tEvt = new TouchEvent(TouchEvent.TouchTypes.Touch, 0, Location.Parse((string)args[0]));
            WebFlavorElement.AppLogicChannel.TouchChild(WebFlavorElement, this, false, tEvt);
            return null;
        }

        private object ActionEnsureVisible(Element element, object[] args)
        {
            WebFlavorElement.AppLogicChannel.EnsureVisibleChild(WebFlavorElement, this);
            return null;
        }

        private bool IsTag(string tag)
        {
            return DomElement.Type.Equals(tag, StringComparison.InvariantCultureIgnoreCase);
        }

        private Rectangle FixBodyOffsetAndSize(Rectangle source)
        {
            return FixBodySize(FixBodyOffset(source));
        }

        /// <summary>
        /// For body only, shifts the rectangle by the negative scroll offsets.
        /// CalculateAbsoluteRectangle already applies that shift to every element, so it calls only
        /// FixBodySize.
        /// </summary>
        private Rectangle FixBodyOffset(Rectangle source)
        {
            if (String.Compare(DomElement.Type, "body", StringComparison.OrdinalIgnoreCase) == 0)
            {
                source.Offset(-WebFlavorElement.ScrollX, -WebFlavorElement.ScrollY);
            }
            return source;
        }

        /// <summary>
        /// For body only, the size is set so the rectangle reaches the web view's right and bottom
        /// edges: in a web view 400 wide, a body whose left is -10 gets width 410.
        /// </summary>
        private Rectangle FixBodySize(Rectangle source)
        {
            if (String.Compare(DomElement.Type, "body", StringComparison.OrdinalIgnoreCase) == 0)
            {
                source.Size = new Size(WebFlavorElement.ElementRectangle.Width - source.Left, WebFlavorElement.ElementRectangle.Height - source.Top);
            }
            return source;
        }
    }
}
