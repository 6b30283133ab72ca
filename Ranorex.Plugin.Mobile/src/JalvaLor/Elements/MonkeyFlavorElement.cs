using System;
using System.Collections.Generic;
using System.Drawing;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Plugin.Mobile.Capabilities.Actions;
using Ranorex.Plugin.Mobile.Device.Channels;
using Ranorex.Plugin.Mobile.PlatformComponents.Conversion;

namespace Ranorex.Plugin.Mobile.JalvaLor.Elements
{
    /// <summary>
    /// <see cref="MobileFlavorElement"/> used for monkey testing.
    /// </summary>
    internal sealed class MonkeyFlavorElement : MobileFlavorElement, ISelfHighlight
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public MonkeyFlavorElement(IAppLogicChannel appLogicChannel, Dictionary<string, object> properties, MobileFlavorElement parent)
            : base(appLogicChannel, new AndroidRanorexConversion(), properties, parent)
        {
        }

        public override bool Valid
        {
            get
            {
                return true;
            }
        }

        public override bool IsClientRectangle
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Constructs the mobile top level element i.e. <see cref="MonkeyFlavorElement"/>.
        /// </summary>
        /// <param name="propElements">All <see cref="PropertiesElement"/>.</param>
        /// <param name="appLogicChannel">App logic channel.</param>
        /// <returns><see cref=" MonkeyFlavorElement"/> built from the passed <see cref="PropertiesElement"/>s.</returns>
        public static MonkeyFlavorElement ConstructUITree(List<PropertiesElement> propElements, IAppLogicChannel appLogicChannel)
        {
            return MobileFlavorElement.GetUITree<MonkeyFlavorElement>(
            (propEle, parent) =>
            {
                return new MonkeyFlavorElement(appLogicChannel, propEle.Properties, parent);
            }, propElements);
        }

        public override IList<MobileFlavorElement> GetChildren()
        {
            return this.AppLogicChannel.GetChildren(this);
        }

        public override void Update()
        {
            try
            {
                this.UpdateProperties();
            }
            catch
            {
                this.isValid = false;
            }
        }

        public override Bitmap CaptureScreenshot()
        {
            try
            {
                var screen = this.AppLogicChannel.GetScreenshot(null, int.MinValue);

                // Create canvas and clip to the element's rectangle
                // Cloning the section of the image prevents the entire image
                // from staying in memory
                var res = this.ElementRectangle;
                res.Intersect(new System.Drawing.Rectangle(0, 0, screen.Width, screen.Height));

                return res.Width > 0 && res.Height > 0 ? screen.Clone(res, screen.PixelFormat) : null;
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Failed to capture screenshot");
                return null;
            }
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            if (string.Equals(name, TouchAction.ActionName, StringComparison.OrdinalIgnoreCase))
            {
                var location = GetLocationFromArgs(args);
                var touchEvt = new TouchEvent
                {
                    ElementLocation = new Location(location.GetLocationForRect(ElementRectangle)),
                };

                this.Touch(touchEvt);
            }
            else
            {
                throw new NotSupportedException(string.Format("Invoking action '{0}' is not supported by MonkeyElements.", name));
            }

            return null;
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            if (string.Equals(name, "text", StringComparison.OrdinalIgnoreCase))
            {
                this.AppLogicChannel.SetValue(this, value, name);
            }
            else
            {
                throw new NotSupportedException("MonkeyElement doesn't support setting attribute values.");
            }
        }

        public override bool EnsureVisible()
        {
            return true;
        }

        public override void Touch(TouchEvent evt)
        {
            // currently, all properties are assumed to be absolute
            // but since we work within the context of the top level element we need to translate it all to absolute terms

            if (evt.ElementLocation.IsProportional)
            {
                evt.ElementLocation = new Location(evt.ElementLocation.GetLocationForRect(this.ElementRectangle));
            }

            base.Touch(evt);
        }

        public override void Swipe(SwipeEvent evt)
        {
            // currently, all properties are assumed to be absolute
            // but since we work within the context of the top level element we need to translate it all to absolute terms

            // convert start location proportional to bounds of this element
            var relativeStartLocationPoint = evt.ElementLocation.GetLocationForRect(this.ElementRectangle);

            // get fixed distance relative to the bounding rect
            var distance = evt.Distance.CalculateFixedDistance(this.ElementRectangle, evt.GestureDirection);

            var relativeEvt = new SwipeEvent(new Location(relativeStartLocationPoint), evt.GestureDirection, new Distance(distance), evt.SwipeDuration, evt.Steps);

            base.Swipe(relativeEvt);
        }

        public void Highlight(int msTimeout)
        {
        }

        protected override object[] GetRuntimeTokenValues()
        {
            return new object[] { "monkeymobileflavorelement", this.Id };
        }
    }
}
