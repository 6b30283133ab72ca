/*
 * Base for handlers of remote recording events, with shared helpers. The resolve helpers find an
 * element recorded on the device by running an RxPath query against the element tree. The query is
 * scoped to the device's display name and matches on the TemporaryElementId attribute. Found
 * elements are wrapped in ElementInfo objects tagged with the RemoteRecorder source. Other helpers
 * build a UI tree from an RPC element array and decode screenshot bytes into a CompressedImage,
 * cropping it for DOM elements. Lookup and decoding failures become null results rather than
 * exceptions.
 */
using System;
using System.IO;

using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.PlatformComponents.Conversion;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;
using Ranorex.Plugin.Mobile.JalvaLor.Elements.Web;
using Ranorex.Plugin.Mobile.XmlRpc;
using NLog;

namespace Ranorex.Plugin.Mobile.Device.RequestHandlers
{
    /// <summary>
    /// Base class of all "Event" RequestHandlers implementing common functionality
    /// for remote elements.
    /// </summary>
    internal abstract class RequestEventHandlerBase : IRemoteRequestHandler
    {
        protected readonly Duration DEFAULT_DURATION = new Duration(500);

        protected const int UNKNOWN_COORDINATE = -1;
        private readonly static Logger logger = LogManager.GetCurrentClassLogger();
        protected const string SOURCE_NAME = "RemoteRecorder";

        public abstract void Execute(MobileDevice device, params object[] arguments);

        public virtual bool RequiresSynchedUi => false;

        /// <summary>
        /// Convenience overload for callers that need only the info and not the element.
        /// </summary>
        protected static ElementInfo ResolveInfoFromElementId(MobileDevice device, int remoteElementId)
        {
            Element ele;
            return ResolveInfoFromElementId(device, remoteElementId, out ele);
        }

        protected static ElementInfo ResolveChildInfoFromElementIds(MobileDevice device, int remoteElementId, int childId)
        {
            Element ele;
            return ResolveChildInfoFromElementIds(device, remoteElementId, childId, out ele);
        }

        /// <summary>
        /// Any exception from the lookup or from ElementInfo creation is swallowed, and both the
        /// result and ele become null. A null result therefore means either not found or failed.
        /// </summary>
        protected static ElementInfo ResolveInfoFromElementId(MobileDevice device, int remoteElementId, out Element ele)
        {
            try {
                ele = ResolveElementFromElementId(device, remoteElementId);
                return ele != null ? CreateElementInfo(ele) : null;
            } catch {
                ele = null;
                return null;
            }
        }

        /// <summary>
        /// Same contract as above, but it looks up a child beneath the given parent id.
        /// </summary>
        protected static ElementInfo ResolveChildInfoFromElementIds(MobileDevice device, int remoteElementId, int childId, out Element ele)
        {
            try {
                ele = ResolveChildElementFromElementIds(device, remoteElementId, childId);
                return ele != null ? CreateElementInfo(ele) : null;
            } catch {
                ele = null;
                return null;
            }
        }

        /// <summary>
        /// Converts the RPC properties with the device's platform converter, then builds a tree
        /// bound to the device's app channel.
        /// </summary>
        protected static GenericUiElement GetTree(RpcArray elements, MobileDevice device)
        {
            IPlatformRanorexConversion platformConverter = device.GetConverter();
            GenericUiElement elementTree = null;
            elementTree = GenericUiElement.ConstructUITree(XmlRpcSerializer.GetPropertyElements(elements, platformConverter), device.AppChannel, platformConverter);
            return elementTree;
        }

        /// <summary>
        /// Crops only for DOM-flavoured elements. The element rectangle is first clipped to the
        /// virtual screen so the crop stays inside the image. The uncropped image is disposed once
        /// the cropped one is made. A null or non-DOM element gets the uncropped screenshot, and
        /// undecodable data gives null.
        /// </summary>
        protected static CompressedImage CreateHelperScreenshot(byte[] imageData, Element ele)
        {
            var origHelperScreenshot = CreateHelperScreenshot(imageData);
            if (origHelperScreenshot != null)
            {
                // intersect the helper screen with the bounding rectangle of the recording element
                if (ele != null && ele.FlavorElement is DomFlavorElement)
                {
                    var elenScreenRectParentCropped = ele.ScreenRectangle;
                    elenScreenRectParentCropped.Intersect(ele.Screen.VirtualScreen);

                    var croppedHelperScreenshot = Imaging.Crop(origHelperScreenshot.Image, elenScreenRectParentCropped);
                    origHelperScreenshot.Image.Dispose();
                    return new CompressedImage(croppedHelperScreenshot);
                }
            }
            return origHelperScreenshot;
        }

        /// <summary>
        /// Null or empty data returns null without logging. A decode failure is logged as a warning
        /// and also returns null. The decoded bitmap is disposed when the using block ends, after
        /// the CompressedImage has been built from it.
        /// </summary>
        protected static CompressedImage CreateHelperScreenshot(byte[] imageData)
        {
            if (imageData != null && imageData.Length > 0)
            {
                try
                {
                    using (var screenshot = (System.Drawing.Bitmap)System.ComponentModel.TypeDescriptor.
                                                                    GetConverter(typeof (System.Drawing.Bitmap)).
                                                                    ConvertFrom(imageData))
                    {
                        return new CompressedImage(screenshot);
                    }
                }
                catch (Exception ex)
                {
                    logger.Warn(() => ex.ToString());
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first mobileapp root whose devicename equals the escaped display name, or
        /// null if none matches.
        /// </summary>
        protected Element ResolveRemoteRootElement(MobileDevice device, int remoteElementId)
        {
            //search for root element
            var pathRoot = new RxPath($"/mobileapp[@devicename='{RxPath.Escape(device.RemoteInfo.DisplayName)}']");
            var rootElements = ElementEngine.Instance.RootElement.Find(pathRoot);
            if (rootElements.Count >= 1)
            {
                return rootElements[0];
            }

            return null;
        }

        static Element ResolveElementFromElementId(MobileDevice device, int remoteElementId)
        {
            try {
                var path = new RxPath(string.Format("/mobileapp[@devicename='{0}']//*[@{2}='{1}']", RxPath.Escape(device.RemoteInfo.DisplayName), remoteElementId, "TemporaryElementId"));
                var rootElements = ElementEngine.Instance.RootElement.Find(path);
                if (rootElements.Count >= 1) {
                    return rootElements[0];
                }

                return null;
            } catch {
                return null;
            }
        }

        static Element ResolveChildElementFromElementIds(MobileDevice device, int remoteElementId, int childId)
        {
            try {
                // Argument {3} supplies the attribute name twice. The child id must lie at any
                // depth below the element with the parent id, so a matching id elsewhere in the
                // tree is not found.
                var path = new RxPath(string.Format("/mobileapp[@devicename='{0}']//*[@{3}='{1}']//*[@{3}='{2}']",
                                                                                       RxPath.Escape(device.RemoteInfo.DisplayName),
                                                                                       remoteElementId,
                                                                                       childId,
                                                                                       "TemporaryElementId"));
                var rootElements = ElementEngine.Instance.RootElement.Find(path);
                if (rootElements.Count >= 1) {
                    return rootElements[0];
                }

                return null;
            } catch {
                return null;
            }
        }

        private static ElementInfo CreateElementInfo(Element ele)
        {
            // Marks the resulting info with SOURCE_NAME as its source.
            return (ele == null) ? null : ElementInfo.Create(ele, null, null, false, true, SOURCE_NAME);
        }
    }
}
