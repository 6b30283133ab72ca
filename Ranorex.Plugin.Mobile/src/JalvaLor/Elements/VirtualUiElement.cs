/*
 * Represents a virtual UI element that lives inside a container element and has no device handle
 * of its own. Touch, highlight, custom actions and ensure-visible all go through the app logic
 * channel with the container passed alongside this element. Update, CaptureScreenshot and Visible
 * rely on the container or the parent chain. A child created under another VirtualUiElement
 * inherits its "TemporaryElementId" as both "id" and "TemporaryElementId" when it has none of its
 * own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Plugin.Mobile.Capabilities.Actions;

namespace Ranorex.Plugin.Mobile.JalvaLor.Elements
{
    /// <summary>
    /// An element which represents a virtualUi element on the device.
    /// Actions on this element are forwarded to the app logic channel through its container.
    /// </summary>
    internal sealed class VirtualUiElement : GenericUiElement, IChildElementWithId
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private static readonly Dictionary<string, object> EmptyProperties = new Dictionary<string, object>();

        /// <summary>
        /// Key for the virtual ui element id property.
        /// </summary>
        public const string VirtualUiPropertyKey = "rxvuiet";
        private readonly MobileFlavorElement myContainer;
        private readonly VirtualUiElement parent;

        public VirtualUiElement(MobileFlavorElement myContainer, MobileFlavorElement parent, Dictionary<string, object> properties)
            : base(myContainer.AppLogicChannel, myContainer.PlatformConverter, properties, parent)
        {
            this.myContainer = myContainer;
            // Stays null when the parent is a different element type, which ends both the id
            // inheritance and the visibility fallback chain.
            this.parent = parent as VirtualUiElement;
            object identifier;
            // The id is copied only when this element lacks "TemporaryElementId" and the parent
            // VirtualUiElement has one.
            if (!this.propertiesClsComp.ContainsKey("TemporaryElementId") && this.parent != null
                && this.parent.propertiesClsComp.TryGetValue("TemporaryElementId", out identifier))
            {
                this.propertiesClsComp.Add("id", identifier);
                this.propertiesClsComp.Add("TemporaryElementId", identifier);
                // Re-runs property preparation because "id" and "TemporaryElementId" were added
                // after the base constructor had already processed the properties.
                this.PrepareExposedProperties();
            }

            // Replaces any touch handler registered by the base class, so the touch action goes
            // through ActionTouch and this class's Touch override.
            this.actionHandlers[TouchAction.ActionName] = this.ActionTouch;
        }

        public override bool Visible
        {
            get
            {
                try
                {
                    object visibleObj = null;

                    this.propertiesClsComp.TryGetValue("visible", out visibleObj);
                    // Resolution order: own "visible" property, then the parent's Visible
                    // (recursively), then true. A child without "visible" whose parent has
                    // visible=false reports false.
                    return visibleObj != null ? Convert.ToBoolean(visibleObj) : (this.parent != null ? this.parent.Visible : true);
                }
                catch (Exception exc)
                {
                    // A value that cannot be converted to bool is logged and treated as visible.
                    logger.Warn(() => exc.ToString());
                    return true;
                }
            }
        }

        /// <summary>
        /// Performs a touch action on the element.
        /// </summary>
        /// <param name="evt">Touch event.</param>
        public override void Touch(TouchEvent evt)
        {
            // An invisible element is still touched when the adapter is configured to use
            // ensure-visible by default.
            if (this.Visible || Core.Configuration.Current.Adapter.DefaultUseEnsureVisible)
            {
                // try to touch this element for real, using location to obtain touch coordinates in case
                // the element touch point is outside of its parent
                this.AppLogicChannel.TouchChild(this.myContainer, this, false, evt);
                // The touch may change the screen, so the container, and with it this element's
                // data, is refreshed afterwards.
                this.Update();
            }
            else
            {
                throw new Exception("Cannot touch invisible element.");
            }
        }

        public override void Update()
        {
            // This element has no independent state on the device; refreshing means refreshing the
            // container.
            this.myContainer.Update();
        }

        public override void Highlight(int msTimeout)
        {
            this.AppLogicChannel.HighlightChild(this.myContainer, this, msTimeout);
        }

        public override Bitmap CaptureScreenshot()
        {
            // return the parent's screenshot..
            return this.myContainer.CaptureScreenshot();
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            // Locally registered handlers such as the touch handler take precedence. Any other
            // action name is forwarded to the device.
            if (this.actionHandlers.TryGetValue(name, out var handler))
            {
                return handler(element, args);
            }

            var obj = this.AppLogicChannel.InvokeActionChild(this.myContainer, this, name, args);
            // The container is refreshed after a forwarded action because the action may have
            // altered the UI.
            this.myContainer.Update();
            return obj;
        }

        public override bool EnsureVisible()
        {
            // Reports success without checking the outcome of the forwarded call.
            this.AppLogicChannel.InvokeActionChild(this.myContainer, this, "EnsureVisible", Array.Empty<object>());
            return true;
        }

        private object ActionTouch(Element ele, params object[] arguments)
        {
            var loc = Location.Center;
            try
            {
                // The first argument is parsed as a location string. With no arguments, or with an
                // unparsable string (logged below), the element center is used.
                loc = arguments != null && arguments.Length > 0 ? Location.Parse((string)arguments[0]) : Location.Center;
            }
            catch (Exception exc)
            {
                logger.Warn(() => exc.ToString());
            }

            var evt = new TouchEvent
            {
                TouchType = TouchEvent.TouchTypes.Touch,
                ElementLocation = loc,
                PointerId = 0
            };
            this.Touch(evt);
            return null;
        }
    }
}
