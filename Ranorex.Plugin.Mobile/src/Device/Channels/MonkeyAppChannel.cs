/*
 * Serves an Android app's UI to the element engine from accessibility data read through an
 * IMonkeyDevice, and passes touches, swipes, key presses and text entry to that device. Raw UI
 * trees arrive as lists of property dictionaries. They are converted with a shared Android
 * conversion into PropertiesElement objects and assembled by MonkeyFlavorElement.ConstructUITree.
 * Child lookups go through PrepareChannel, which prefers the element engine cache and otherwise
 * serves a snapshot held by a time-lease cache that is rebuilt once it is no longer valid. Every
 * input action revokes the lease, and operations the device cannot perform throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.Device.Cache;
using Ranorex.Plugin.Mobile.PlatformComponents.Conversion;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;
using Ranorex.Plugin.Mobile.Tools.Android.Monkey.Interfaces;
using Ranorex.Plugin.Mobile.Utils;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    /// <summary>
    /// Implementation of the <see cref="IAppLogicChannel"/> based on the accessibility info collected by
    /// Monkey.
    /// </summary>
    internal sealed class MonkeyAppChannel : IAppLogicChannel
    {
        /// <summary>
        /// Lease length in milliseconds given to every ConstantRefreshCache this channel creates,
        /// both at construction and on blocking rebuilds.
        /// </summary>
        private const int CacheLeaseTimeMs = 10000;

        /// <summary>
        /// Owned by this channel: Dispose disposes it.
        /// </summary>
        private readonly Tools.Android.Monkey.Interfaces.IMonkeyDevice monkeyDevice;
        private readonly IRemoteEndpointInformation deviceInfo;
        /// <summary>
        /// Static and shared by all instances; it turns each raw property dictionary into a
        /// PropertiesElement.
        /// </summary>
        private static readonly IPlatformRanorexConversion converter = new AndroidRanorexConversion();
        /// <summary>
        /// Optional and may be null, which every use below checks. When it reports a present
        /// channel, that channel is served instead of the lease cache.
        /// </summary>
        private readonly IChannelCache elementEngineCache;
        /// <summary>
        /// Set once by Dispose; the read methods then return null.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Fired to notify other components about failures.
        /// </summary>
        public event EventHandler<FailureEventArgs> FailureEvent = (a, b) => { };

        /// <summary>
        /// Fired to notify of a triggered host event.
        /// </summary>
        public event EventHandler<RemoteCallEventArgs> RemoteCallEvent = (a, b) => { };

        /// <summary>
        /// Lease caching for app logic
        /// </summary>
        private ITimeLeaseCache timeLeaseCache;

        /// <summary>
        /// Device info and monkey device are required; the element engine cache is not checked. The
        /// constructor does not wait for a UI tree, because the initial cache starts empty and is
        /// refreshed asynchronously.
        /// </summary>
        public MonkeyAppChannel(IRemoteEndpointInformation deviceInfo, IMonkeyDevice monkeyDevice, IChannelCache elementEngineCache)
        {
            if (deviceInfo == null) throw new ArgumentNullException("deviceInfo");
            if (monkeyDevice == null) throw new ArgumentNullException("monkeyDevice");
            this.deviceInfo = deviceInfo;
            this.monkeyDevice = monkeyDevice;
            this.elementEngineCache = elementEngineCache;
            this.timeLeaseCache = CreateTimeLeaseCacheNonBlocking();
        }

        public void Dispose()
        {
            // The flag makes a second Dispose do nothing, so the cache and device are disposed
            // only once.
            if (!disposed)
            {
                disposed = true;
                if (timeLeaseCache != null)
                {
                    timeLeaseCache.Dispose();
                }
                if (monkeyDevice != null)
                {
                    monkeyDevice.Dispose();
                }
            }
        }

        public bool IsDisposed()
        {
            return disposed;
        }

        public IRemoteEndpointInformation DeviceInfo
        {
            get { return deviceInfo; }
        }

        /// <summary>
        /// Retrieves the element at the given location (slow).
        /// </summary>
        /// <param name="pt">The point which holds the position on the device screen.</param>
        /// <returns>Element at the given point. If no data could be retrieved, null will be returned.</returns>
        public static MobileFlavorElement GetFromPoint(Point pt)
        {
            throw new NotSupportedException(string.Format(MobileResources.ExcMonkeyAppNotSupported1A, "GetFromPoint"));
        }

        /// <summary>
        /// No connection step takes place; the monkey device is used as passed in.
        /// </summary>
        public void Connect(TimeSpan timeout)
        {
        }

        /// <inheritdoc/>
        public IList<MobileFlavorElement> GetChildren()
        {
            // Answers come from the cached tree through PrepareChannel, not from a fresh device
            // read.
            return disposed ? null : PrepareChannel().GetChildren();
        }

        /// <inheritdoc/>
        public IList<MobileFlavorElement> GetChildren(IElementWithId element)
        {
            return disposed ? null : PrepareChannel().GetChildren(element);
        }

        /// <inheritdoc/>
        public MobileFlavorElement GetFullHierachy()
        {
            // Always reads and converts a fresh tree from the device, bypassing both caches; the
            // blocking cache rebuild relies on this.
            return disposed ? null : MonkeyFlavorElement.ConstructUITree(GetElements(), this);
        }

        /// <inheritdoc/>
        public Bitmap GetScreenshot(string type, int compression)
        {
            // The type and compression arguments are not passed on. Both overloads make the same
            // parameterless device call, so the element argument of the next overload is ignored
            // too.
            return disposed ? null : monkeyDevice.GetScreenshot();
        }

        /// <inheritdoc/>
        public Bitmap GetScreenshot(IElementWithId element, string type, int compression)
        {
            return disposed ? null : monkeyDevice.GetScreenshot();
        }

        /// <inheritdoc/>
        public void Highlight(IElementWithId elementIdentifier, int timeoutMs)
        {
        }

        /// <inheritdoc />
        public void HighlightChild(IElementWithId element, IChildElementWithId childElement, int msTimeout)
        {
            throw new NotSupportedException(string.Format(MobileResources.ExcMonkeyAppNotSupported1A, "HightlightChild"));
        }

        /// <inheritdoc/>
        public object InvokeAction(IElementWithId element, string name, params object[] arguments)
        {
            throw new NotSupportedException(string.Format(MobileResources.ExcMonkeyAppNotSupported1A, "InvokeAction"));
        }

        /// <inheritdoc/>
        public object InvokeActionChild(IElementWithId element, IChildElementWithId childElement, string name, params object[] arguments)
        {
            throw new NotSupportedException(string.Format(MobileResources.ExcMonkeyAppNotSupported1A, "InvokeActionChild"));
        }

        /// <inheritdoc/>
        public void UtilCommand(string command, string param)
        {
            throw new NotSupportedException(string.Format(MobileResources.ExcMonkeyAppNotSupported1A, "UtilCommand"));
        }

        /// <inheritdoc/>
        public void Touch(IElementWithId element, TouchEvent evt)
        {
            // Only the event's fixed location is used; the element argument is ignored.
            monkeyDevice.Touch(evt.ElementLocation.FixedLocation.X, evt.ElementLocation.FixedLocation.Y);
            // Revoking the lease makes the next lookup through the lease cache rebuild the tree,
            // since the touch may have changed the screen.
            timeLeaseCache.RevokeLease();
        }

        /// <inheritdoc />
        public void Swipe(IElementWithId element, SwipeEvent evt)
        {
            // Start point, gesture angle, fixed distance, step count and the duration's
            // Milliseconds value go straight to the device.
            monkeyDevice.Swipe(evt.ElementLocation.FixedLocation.X,
                evt.ElementLocation.FixedLocation.Y, evt.GestureDirection.Angle,
                evt.Distance.FixedDistance, evt.Steps, evt.SwipeDuration.Milliseconds);
            timeLeaseCache.RevokeLease();
        }

        /// <inheritdoc />
        public void ReplayKeySequence(IElementWithId element, string sequence)
        {
            // The whole sequence string goes to the device's Press call unchanged.
            monkeyDevice.Press(sequence);
            timeLeaseCache.RevokeLease();
        }

        /// <inheritdoc/>
        public void TouchChild(IElementWithId element, IChildElementWithId childElement, bool isLongTouch, TouchEvent evt)
        {
            throw new NotSupportedException(string.Format(MobileResources.ExcMonkeyAppNotSupported1A, "TouchChild"));
        }

        /// <inheritdoc/>
        public void SetValue(IElementWithId elementId, object value, string name)
        {
            // Only the property named text, in any letter case, is supported; any other name
            // throws NotSupportedException.
            if (string.Equals(name, "text", StringComparison.OrdinalIgnoreCase))
            {
                // The cast needs an element of this channel's MonkeyFlavorElement type; any other
                // IElementWithId throws InvalidCastException.
                var mfe = (MonkeyFlavorElement) elementId;
                // Text is entered at the element's centre using integer division. For example, X
                // 100 and Width 51 give 100 + 25 = 125.
                monkeyDevice.SetText(mfe.ElementRectangle.X + mfe.ElementRectangle.Width/2, 
                    mfe.ElementRectangle.Y + mfe.ElementRectangle.Height/2, value.ToString());
                timeLeaseCache.RevokeLease();
            }
            else
            {
                throw new NotSupportedException(
                    string.Format(MobileResources.ExcMonkeyAppNotSupported1A, "SetValue"));
            }
        }

        /// <inheritdoc />
        public void SetValueChild(IElementWithId elementId, IChildElementWithId childElementId, object value, string name)
        {
            throw new NotSupportedException(string.Format(MobileResources.ExcMonkeyAppNotSupported1A, "SetValueChild"));
        }

        /// <inheritdoc/>
        public void EnableMovementCapture(bool enable)
        {
            throw new NotSupportedException(string.Format(MobileResources.ExcMonkeyAppNotSupported1A, "EnableMovementCapture"));
        }

        /// <inheritdoc/>
        public Dictionary<string, object> GetProperties(IElementWithId elementId)
        {
            // Reads a fresh tree and needs exactly one element with the given Id;
            // Enumerable.Single throws InvalidOperationException when there are none or several.
            return GetElements().Single(e => e.Id == elementId.Id).Properties;
        }

        /// <inheritdoc/>
        public IDisposable SetTemporaryCachedTree(MobileFlavorElement treeRoot)
        {
            throw new NotSupportedException(string.Format(MobileResources.ExcMonkeyAppNotSupported1A, "SetTemporaryCachedTree"));
        }

        /// <inheritdoc/>
        public void SetDeviceOrientation(DeviceOrientation orientation)
        {
            throw new NotSupportedException(string.Format(MobileResources.ExcMonkeyAppNotSupported1A, "SetDeviceOrientation"));
        }

        /// <inheritdoc/>
        public bool EnsureVisible(IElementWithId elementId)
        {
            throw new NotSupportedException(string.Format(MobileResources.ExcMonkeyAppNotSupported1A, "EnsureVisible"));
        }

        /// <inheritdoc/>
        public bool EnsureVisibleChild(IElementWithId elementId, IChildElementWithId childId)
        {
            throw new NotSupportedException(string.Format(MobileResources.ExcMonkeyAppNotSupported1A, "EnsureVisibleChild"));
        }

        private static List<PropertiesElement> ToPropertyElements(List<Dictionary<string, object>> source)
        {
            // Each dictionary becomes one PropertiesElement through the shared converter, in the
            // same order.
            return source.Select(d => new PropertiesElement(d, converter)).ToList();
        }

        private IAppLogicChannel PrepareChannel()
        {
            // After disposal no cache is touched and null is returned.
            if (!disposed)
            {
                // A present element engine cache takes priority over the lease cache.
                if (elementEngineCache != null && elementEngineCache.IsPresent)
                {
                    return elementEngineCache.CacheChannel;
                }

                // A rebuild here blocks the caller until a fresh tree has been read from the
                // device. It happens when there is no lease cache or the cache no longer reports
                // itself valid.
                if (timeLeaseCache == null || !timeLeaseCache.IsValid())
                {
                    timeLeaseCache = CreateTimeLeaseCacheBlocking();
                }
                return timeLeaseCache.GetChannel();
            }
            return null;
        }

        /// <summary>
        /// Creates a new cache, which blocks until cached tree is built
        /// </summary>
        private TimeLeaseCache CreateTimeLeaseCacheBlocking()
        {
            // The snapshot is built synchronously from a full device read before the cache wraps
            // it.
            var snapshotChannel = new SnapshotAppChannel(GetFullHierachy());
            var cache = new ConstantRefreshCache(snapshotChannel, this, CacheLeaseTimeMs);
            if (elementEngineCache != null)
            {
                // The same snapshot channel is handed to the element engine cache, if there is
                // one.
                elementEngineCache.Store(snapshotChannel);
            }
            return cache;
        }

        /// <summary>
        /// Create a temporary cache, which does not block; tree is built asynchronously
        /// </summary>
        private TimeLeaseCache CreateTimeLeaseCacheNonBlocking()
        {
            // Starts with a null tree, which RefreshAsync is asked to fill in without blocking the
            // caller.
            var snapshotChannel = new SnapshotAppChannel(null);
            var cache = new ConstantRefreshCache(snapshotChannel, this, CacheLeaseTimeMs);
            cache.RefreshAsync();
            if (elementEngineCache != null)
            {
                elementEngineCache.Store(snapshotChannel);
            }
            return cache;
        }

        private List<PropertiesElement> GetElements()
        {
            // Each call queries the device for its whole UI tree; there is no caching at this
            // level.
            return ToPropertyElements(monkeyDevice.GetUiTree());
        }
    }
}
