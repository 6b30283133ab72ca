/*
 * Gives one device a tree-walking and replay interface on top of an IProtocolChannel, turning each
 * operation into a named remote method call. Tree reads such as GetChildren do not query the
 * device directly. PrepareChannel hands them to a SnapshotAppChannel built from one
 * GetFullHierachy result, and that snapshot is reused while a temporary action tree, the element
 * engine cache or the time lease cache can supply it. Replay calls such as touches, swipes, key
 * sequences and value setting first revoke the time lease, so the next read fetches a fresh
 * hierarchy. Most calls push HasI8Tag into MethodCallFactory before building their call. That flag
 * is learned from the first hierarchy response that carries the tag.
 */
using NLog;
using Ranorex.Core;
using Ranorex.Core.Recorder.Touch;
using System.Drawing;
using Ranorex.Plugin.Mobile.Capabilities.Actions;
using Ranorex.Plugin.Mobile.Device.Cache;
using Ranorex.Plugin.Mobile.PlatformComponents;
using Ranorex.Plugin.Mobile.PlatformComponents.Conversion;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;
using Ranorex.Plugin.Mobile.Utils;
using Ranorex.Plugin.Mobile.XmlRpc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    /// <summary>
    /// Subclasses supply the connection-time setup through PostConnectInit; everything else is
    /// shared here, and both the protocol channel and the lease cache are owned and disposed by
    /// this instance.
    /// </summary>
    internal abstract class AppLogicChannel : IAppLogicChannel
    {
        #region Fields

        /// <summary>
        /// Shared by every instance; each instance still gets its own converter from it, chosen by
        /// its DeviceInfo.
        /// </summary>
        private static readonly IPlatformConverterFactory converterFactory = new PlatformConverterFactory();
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Owned by this channel: Dispose disposes it, and its RemoteCallEvent and FailureEvent are
        /// forwarded through this class's events.
        /// </summary>
        protected readonly IProtocolChannel protocolChannel;

        /// <summary>
        /// Lifetime passed to each new TimeLeaseCache, so a snapshot taken by PrepareChannel can
        /// serve reads for this long unless a replay call revokes it first.
        /// </summary>
        private const int DefaultLeaseTimeMs = 2000;
        /// <summary>
        /// Element id sent when no element is given, as in the whole-screen GetScreenshot overload.
        /// </summary>
        private const long Root = 0L;
        private readonly IPlatformRanorexConversion converter;
        private readonly IChannelCache elementEngineCache;

        /// <summary>
        /// Set only by SetTemporaryCachedTree; while non-null it wins over every cache in
        /// GetBestChannel.
        /// </summary>
        private IAppLogicChannel actionSpecificTree;

        /// <summary>
        /// Only ever turned on: once one hierarchy response carries the tag, the check is skipped
        /// and the flag stays true for every later call.
        /// </summary>
        private bool HasI8Tag = false;
        private bool disposed;
        /// <summary>
        /// Null until the first snapshot is created in HandleCacheCreation, so every use is
        /// null-checked.
        /// </summary>
        private TimeLeaseCache timeLeaseCache;

        #endregion

        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check even
        /// when nobody subscribed.
        /// </summary>
        public event EventHandler<FailureEventArgs> FailureEvent = (a, b) => { };
        public event EventHandler<RemoteCallEventArgs> RemoteCallEvent = (a, b) => { };

        #region Constructor, Destructor

        /// <exception cref="ArgumentNullException">Thrown when <paramref name="protocolChannel"/> is <c>null</c></exception>
        protected AppLogicChannel(Ranorex.Core.Remoting.IRemoteEndpointInformation deviceInfo, IProtocolChannel protocolChannel, IChannelCache channelCache)
        {
            // The protocol channel and device info are required; channelCache may be null, and
            // GetBestChannel and HandleCacheCreation check for that.
            this.protocolChannel = protocolChannel ?? throw new ArgumentNullException(nameof(protocolChannel));
            DeviceInfo = deviceInfo ?? throw new ArgumentNullException(nameof(deviceInfo));

            this.elementEngineCache = channelCache;

            // Subscribing here means remote calls and failures from the protocol layer are
            // re-raised with this channel as sender from construction on, even before Connect.
            this.protocolChannel.RemoteCallEvent += HandleProtocolChannelRemoteCallEvent;
            this.protocolChannel.FailureEvent += ProtocolChannelFailureEvent;
            this.converter = converterFactory.Create(deviceInfo);
        }

        public void Dispose()
        {
            // The flag makes Dispose idempotent: a second call does nothing, and tree reads return
            // null once it is set.
            if (!disposed)
            {
                disposed = true;
                if (timeLeaseCache != null)
                {
                    // The lease cache is disposed before the protocol channel it may still hold a
                    // channel reference for.
                    timeLeaseCache.Dispose();
                }
                protocolChannel.Dispose();
            }
        }

        public bool IsDisposed()
        {
            return disposed;
        }
        #endregion

        public Ranorex.Core.Remoting.IRemoteEndpointInformation DeviceInfo { get; private set; }

        public void Connect(TimeSpan timeout)
        {
            // PostConnectInit runs only after the protocol connection succeeded; if Connect
            // throws, the subclass hook is never reached.
            protocolChannel.Connect(timeout);

            PostConnectInit();

        }

        /// <summary>
        /// Called once per Connect, right after the protocol channel has connected, so
        /// implementations may already issue remote calls.
        /// </summary>
        protected abstract void PostConnectInit();


        public IList<MobileFlavorElement> GetChildren()
        {
            if (disposed) return null;

            // Served from the snapshot chosen by PrepareChannel, which may trigger a full
            // hierarchy fetch when no cached tree is available.
            return PrepareChannel(this, actionSpecificTree, this.elementEngineCache).GetChildren();
        }
        public IList<MobileFlavorElement> GetChildren(IElementWithId element)
        {
            if (disposed) return null;

            return PrepareChannel(this, actionSpecificTree, this.elementEngineCache).GetChildren(element);
        }
        /// <summary>
        ///     creates the data object responsible for generating the element xml data
        /// </summary>
        /// <exception cref="Exception"></exception>
        public MobileFlavorElement GetFullHierachy()
        {
            // Always goes to the device, bypassing every cache; PrepareChannel relies on this to
            // build fresh snapshots.
            if (disposed) return null;

            var methodCall = MethodCallFactory.CreateMethodCall("GetFullHierachy");
            // The first response parameter is expected to be an RpcArray; any other type makes the
            // cast throw InvalidCastException.
            var rpcArrayHelper = (RpcArray)protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout).Parameters[0].Value;
            var propertyElements = XmlRpcSerializer.GetPropertyElements(rpcArrayHelper, converter);

            // Checked only until the flag is true, so the scan of the array runs at most until the
            // first response that has the tag.
            if (!HasI8Tag)
                HasI8Tag = XmlRpcSerializer.HasI8Tag(rpcArrayHelper);

            // Builds the parent-child tree from the flat property elements, with this channel
            // given as the owner of the resulting elements.
            var elements = GenericUiElement.ConstructUITree(propertyElements, this, converter);

            return elements;
        }

        public Dictionary<string, object> GetPlatformInfos()
        {
            // Sent without the disposed check used by the tree reads, and its properties come
            // straight from the response.
            var methodCall = MethodCallFactory.CreateMethodCall("DiscoveryRequest");
            var methodResponse = protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout);
            return XmlRpcSerializer.ExtractProperties(methodResponse);
        }

        public Bitmap GetScreenshot(string type, int compression)
        {
            return GetScreenshot(Root, type, compression);
        }
        public Bitmap GetScreenshot(IElementWithId element, string type, int compression)
        {
            // Uses the element's id as the capture target instead of the Root id used by the
            // whole-screen overload.
            return GetScreenshot(element.Id, type, compression);
        }
        public void Highlight(IElementWithId element, int timeoutMs)
        {
            // The remote method name is spelled "Hilight" here while the child variant uses
            // "HighlightChild"; the names must match what the device side expects.
            MethodCallFactory.UpdateI8Tag(HasI8Tag);
            var methodCall = MethodCallFactory.CreateMethodCall("Hilight", element.Id, timeoutMs);
            var methodResponse = protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout);

            var ret = methodResponse.ResponseType;
            // A non-Normal response is only logged; the caller gets no error and the highlight is
            // treated as done.
            if (ret != MethodResponseType.Normal)
                logger.Warn("Highlight response type is not Normal");
        }
        public void HighlightChild(IElementWithId element, IChildElementWithId childElement, int msTimeout)
        {
            MethodCallFactory.UpdateI8Tag(HasI8Tag);
            var methodCall = MethodCallFactory.CreateMethodCall("HighlightChild", element.Id, childElement.Id, msTimeout);
            var methodResponse = protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout);
            var ret = methodResponse.ResponseType;
            if (ret != MethodResponseType.Normal)
                logger.Warn("HighlightChild response type is not Normal");
        }

        public bool EnsureVisible(IElementWithId elementId)
        {
            // Every failure, including transport errors, is turned into false after a warning, so
            // callers can't tell a refused request from a broken connection.
            try
            {
                MethodCallFactory.UpdateI8Tag(HasI8Tag);
                var mc = MethodCallFactory.CreateMethodCall("EnsureVisible", elementId.Id);
                var methodResponse = protocolChannel.Call(mc, XmlRpcProtocolChannel.DefaultTimeout);
                return XmlRpcSerializer.GetBoolParam(methodResponse);
            }
            catch (Exception e)
            {
                logger.Warn("Couldn't make element visible: " + e);
                return false;
            }
        }

        public bool EnsureVisibleChild(IElementWithId elementId, IChildElementWithId childId)
        {
            try
            {
                MethodCallFactory.UpdateI8Tag(HasI8Tag);
                var mc = MethodCallFactory.CreateMethodCall("EnsureVisibleChild", elementId.Id, childId.Id);
                var methodResponse = protocolChannel.Call(mc, XmlRpcProtocolChannel.DefaultTimeout);
                return XmlRpcSerializer.GetBoolParam(methodResponse);
            }
            catch (Exception e)
            {
                logger.Warn("Couldn't make child element visible: " + e);
                return false;
            }
        }
        public void UtilCommand(string command, string param)
        {

            // A null param is sent as an empty string so the call always carries four values.
            param = param ?? string.Empty;

            // Util commands go through the generic ReplayAction with element id 0 and
            // UtilDeviceAppAction.ParamName as the action name, followed by the command and its
            // parameter.
            var methodCall = MethodCallFactory.CreateMethodCall("ReplayAction", 0, UtilDeviceAppAction.ParamName, command, param);
            protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout);

        }

        /// <summary>
        /// The call carries the element id and action name first, then the arguments in order:
        /// InvokeAction on an element with Id 42, name "Scroll" and arguments 3 and true sends
        /// ReplayAction(42, "Scroll", 3, true).
        /// </summary>
        public object InvokeAction(IElementWithId element, string name, params object[] arguments)
        {
            // Replaying may change the app's UI, so the leased snapshot is dropped and the next
            // tree read fetches a new hierarchy.
            RevokeTimeCacheLease();

            var methodCallValues = new List<object>() { element.Id, name };
            methodCallValues.AddRange(arguments);

            MethodCallFactory.UpdateI8Tag(HasI8Tag);
            var methodCall = MethodCallFactory.CreateMethodCall("ReplayAction", methodCallValues.ToArray());

            return XmlRpcSerializer.ResponseToResult(protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout));
        }

        public object InvokeActionChild(IElementWithId element, IChildElementWithId childElement, string name, params object[] arguments)
        {
            RevokeTimeCacheLease();

            // Same layout as InvokeAction with the child id inserted after the element id:
            // (element id, child id, name, arguments...).
            var methodCallValues = new List<object>() { element.Id, childElement.Id, name };
            methodCallValues.AddRange(arguments);

            MethodCallFactory.UpdateI8Tag(HasI8Tag);
            var methodCall = MethodCallFactory.CreateMethodCall("ReplayInvokeActionChild", methodCallValues.ToArray());

            return XmlRpcSerializer.ResponseToResult(protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout));
        }

        /// <summary>
        /// Each touch type goes to its own private helper, and every helper revokes the lease
        /// itself, so no revocation is needed here.
        /// </summary>
        public void Touch(IElementWithId element, TouchEvent evt)
        {
            switch (evt.TouchType)
            {
                case TouchEvent.TouchTypes.Touch:
                    Touch(evt.ElementLocation.ToString(), element.Id, false, evt.TouchDuration.Milliseconds);
                    break;
                case TouchEvent.TouchTypes.LongTouch:
                    Touch(evt.ElementLocation.ToString(), element.Id, true, evt.LongTouchDuration.Milliseconds);
                    break;
                case TouchEvent.TouchTypes.TouchStart:
                    TouchStart(evt.ElementLocation.ToString(), element.Id);
                    break;
                case TouchEvent.TouchTypes.TouchMove:
                    TouchMove(evt.ElementLocation.ToString(), element.Id, evt.MoveDuration.Milliseconds);
                    break;
                case TouchEvent.TouchTypes.TouchEnd:
                    TouchEnd(evt.ElementLocation.ToString(), element.Id);
                    break;
                case TouchEvent.TouchTypes.DoubleTouch:
                    DoubleTouch(evt.ElementLocation.ToString(), element.Id, evt.TouchDuration.Milliseconds);
                    break;
                // Any touch type not listed above throws NotSupportedException before anything is
                // sent.
                default:
                    throw new NotSupportedException();
            }
        }

        public void Swipe(IElementWithId element, SwipeEvent evt)
        {
            RevokeTimeCacheLease();

            MethodCallFactory.UpdateI8Tag(HasI8Tag);
            // Location and distance are sent as their string forms, while the angle, duration in
            // milliseconds and step count are sent as values.
            var methodCall = MethodCallFactory.CreateMethodCall("ReplaySwipe", element.Id, evt.ElementLocation.ToString(), evt.GestureDirection.Angle, evt.Distance.ToString(), evt.SwipeDuration.Milliseconds, evt.Steps);
            protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout);
        }

        public void ReplayKeySequence(IElementWithId element, string sequence)
        {
            RevokeTimeCacheLease();

            MethodCallFactory.UpdateI8Tag(HasI8Tag);
            // The key sequence is sent with id 0L, the same value as Root, and the element's id is
            // not part of the call.
            var methodCall = MethodCallFactory.CreateMethodCall("ReplayKeySequence", 0L, sequence);
            protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout);
        }

        public void TouchChild(IElementWithId element, IChildElementWithId childElement, bool isLongTouch, TouchEvent evt)
        {
            RevokeTimeCacheLease();

            // The duration to check follows the touch kind: LongTouchDuration for long touches,
            // TouchDuration otherwise.
            var touchDuration = isLongTouch ? evt.LongTouchDuration : evt.TouchDuration;
            // True only when the chosen duration differs from that kind's default; a long touch
            // with exactly DefaultLongTouchDuration counts as default.
            var touchNotDefaultDuration = (isLongTouch && touchDuration != TouchEvent.DefaultLongTouchDuration) || (!isLongTouch && touchDuration != TouchEvent.DefaultTouchDuration);

            MethodCallFactory.UpdateI8Tag(HasI8Tag);
            MethodCall methodCall;

            // The duration argument is sent only for non-default durations, so the default case
            // uses the four-value call and the device applies its own default.
            if (touchNotDefaultDuration)
                methodCall = MethodCallFactory.CreateMethodCall("ReplayClickChild", element.Id, childElement.Id, evt.ElementLocation.ToString(), isLongTouch, touchDuration.Milliseconds);
            else
                methodCall = MethodCallFactory.CreateMethodCall("ReplayClickChild", element.Id, childElement.Id, evt.ElementLocation.ToString(), isLongTouch);

            protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout);
        }

        public void SetValue(IElementWithId element, object value, string name)
        {
            RevokeTimeCacheLease();
            MethodCallFactory.UpdateI8Tag(HasI8Tag);
            // This remote method name is lower case, unlike the "ReplaySetValueChild" used by the
            // child variant.
            var method = MethodCallFactory.CreateMethodCall("replaysetvalue", element.Id, value, name);
            protocolChannel.Call(method, XmlRpcProtocolChannel.DefaultTimeout);
        }

        public void SetValueChild(IElementWithId element, IChildElementWithId childElement, object value, string name)
        {
            RevokeTimeCacheLease();
            MethodCallFactory.UpdateI8Tag(HasI8Tag);
            var method = MethodCallFactory.CreateMethodCall("ReplaySetValueChild", element.Id, childElement.Id, value, name);
            protocolChannel.Call(method, XmlRpcProtocolChannel.DefaultTimeout);
        }

        /// <summary>
        /// Sends the flag as SetRawRecording and does not revoke the time lease, since nothing is
        /// replayed on the device.
        /// </summary>
        public void EnableMovementCapture(bool enable)
        {
            MethodCallFactory.UpdateI8Tag(HasI8Tag);
            var method = MethodCallFactory.CreateMethodCall("SetRawRecording", enable);
            protocolChannel.Call(method, XmlRpcProtocolChannel.DefaultTimeout);
        }

        public Dictionary<string, object> GetProperties(IElementWithId elementId)
        {
            MethodCallFactory.UpdateI8Tag(HasI8Tag);
            var mc = MethodCallFactory.CreateMethodCall("GetProperties", elementId.Id, false);
            var methodResponse = protocolChannel.Call(mc, XmlRpcProtocolChannel.DefaultTimeout);
            Dictionary<string, object> ret = null;
            // A fault response yields null rather than an exception, so callers must handle null
            // as the failure case.
            if (methodResponse.Fault != null)
                return ret;
            ret = XmlRpcSerializer.ExtractProperties(methodResponse);
            return ret;
        }
        public void SetDeviceOrientation(Ranorex.Core.Remoting.DeviceOrientation orientation)
        {
            // Changing orientation changes the layout, so the cached snapshot is dropped like for
            // any replay action.
            RevokeTimeCacheLease();

            var methodCall = MethodCallFactory.CreateMethodCall(SetOrientationAction.ActionName, orientation);
            // The converted result is discarded; this call is kept only because the conversion can
            // surface a failure in the response.
            XmlRpcSerializer.ResponseToResult(protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout));
        }

        #region private methods

        /// <summary>
        /// Each call replaces the time lease cache with a new one around the given snapshot, and
        /// also stores the snapshot in the element engine cache when one was supplied.
        /// </summary>
        protected virtual void HandleCacheCreation(IAppLogicChannel channel)
        {
            timeLeaseCache = new TimeLeaseCache(channel, this, DefaultLeaseTimeMs);

            if (elementEngineCache != null)
            {
                elementEngineCache.Store(channel);
            }
        }

        /// <summary>
        /// Returns null both when the response has no binary data and when anything throws;
        /// failures are only logged at Info level.
        /// </summary>
        private Bitmap GetScreenshot(long id, string type, int compression)
        {
            try
            {
                MethodCallFactory.UpdateI8Tag(HasI8Tag);
                var methodCall = MethodCallFactory.CreateMethodCall("GetScreenshot", id, type, compression);
                var binScreenshot = XmlRpcSerializer.GetBinParam(protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout));
                if (binScreenshot != null)
                {
                    var img = new Bitmap(new System.IO.MemoryStream(binScreenshot));
                    // The bitmap is passed through BitmapMemoryPressure.Add and whatever that
                    // returns is handed to the caller.
                    return Imaging.BitmapMemoryPressure.Add(img);
                }
                return null;
            }
            catch (Exception e)
            {
                logger.Info("Failed to retrieve mobile screenshot: " + e);
                return null;
            }
        }


        /// <exception cref="Exception"></exception>
        private void TouchStart(string loc, long elementIdentifier)
        {
            RevokeTimeCacheLease();

            MethodCallFactory.UpdateI8Tag(HasI8Tag);
            var methodCall = MethodCallFactory.CreateMethodCall("ReplayTouch", elementIdentifier, loc, ValueConverter.ToFriendlyString(TouchEvent.TouchTypes.TouchStart));
            protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout);
        }

        /// <exception cref="Exception"></exception>
        private void DoubleTouch(string loc, long elementIdentifier, int duration)
        {
            // Only iOS takes the two-touch path; every other platform gets one ReplayClick with a
            // count of 2.
            if (DeviceInfo.Platform.MobilePlatform == Ranorex.Core.Remoting.RemotePlatform.Ios)
            {
                // A double click on iOS just emits two double clicks with no interval in between (based on touchCount=1 and tapCount=1). 
                // Since the server can't deal with two clicks at such a small interval, sending two doubleclicks would actually immediately toggle off the double click effect of the first.
                // So this pretends a couple of touches.
                Touch(loc, elementIdentifier, false, duration);
                Touch(loc, elementIdentifier, false, duration);
                return;
            }

            // Not reached on iOS, where each of the two Touch calls revokes the lease itself.
            RevokeTimeCacheLease();

            MethodCallFactory.UpdateI8Tag(HasI8Tag);
            var methodCall = MethodCallFactory.CreateMethodCall("ReplayClick", elementIdentifier, loc, false, 2);
            protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout);
        }

        /// <exception cref="Exception"></exception>
        private void Touch(string loc, long elementIdentifier, bool isLongClick, int duration)
        {
            RevokeTimeCacheLease();
            MethodCallFactory.UpdateI8Tag(HasI8Tag);
            MethodCall methodCall;
            // Like TouchChild, the duration is sent only when it differs from the default for the
            // chosen kind of touch; a short touch with DefaultTouchDuration gets the four-value
            // call.
            if ((isLongClick && Duration.FromMilliseconds(duration) != TouchEvent.DefaultLongTouchDuration) ||
                (!isLongClick && Duration.FromMilliseconds(duration) != TouchEvent.DefaultTouchDuration))
            {
                methodCall = MethodCallFactory.CreateMethodCall("ReplayClick", elementIdentifier, loc, isLongClick, duration);
            }
            else
            {
                methodCall = MethodCallFactory.CreateMethodCall("ReplayClick", elementIdentifier, loc, isLongClick);
            }
            protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout);
        }

        /// <exception cref="Exception"></exception>
        private void TouchEnd(string loc, long elementIdentifier)
        {
            // Same order as the other replay helpers: revoke the lease, then update the tag flag
            // before building the call.
            RevokeTimeCacheLease(); MethodCallFactory.UpdateI8Tag(HasI8Tag);
            var methodCall = MethodCallFactory.CreateMethodCall("ReplayTouch", elementIdentifier, loc, ValueConverter.ToFriendlyString(TouchEvent.TouchTypes.TouchEnd));
            protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout);
        }

        /// <exception cref="Exception"></exception>
        private void TouchMove(string loc, long elementIdentifier, int duration)
        {
            RevokeTimeCacheLease();
            MethodCallFactory.UpdateI8Tag(HasI8Tag);
            MethodCall methodCall;
            // The reverse of the Touch check: the four-value call is used when the duration equals
            // DefaultMoveDuration, and only other durations are sent.
            if (Duration.FromMilliseconds(duration) == TouchEvent.DefaultMoveDuration)
            {
                methodCall = MethodCallFactory.CreateMethodCall("ReplayTouch", elementIdentifier, loc, ValueConverter.ToFriendlyString(TouchEvent.TouchTypes.TouchMove));
            }
            else
            {
                methodCall = MethodCallFactory.CreateMethodCall("ReplayTouch", elementIdentifier, loc, ValueConverter.ToFriendlyString(TouchEvent.TouchTypes.TouchMove), duration);
            }
            protocolChannel.Call(methodCall, XmlRpcProtocolChannel.DefaultTimeout);
        }

        // channel events
        private void HandleProtocolChannelRemoteCallEvent(object sender, RemoteCallEventArgs e)
        {
            // Only the MethodCall is carried over; RaiseRemoteCallEvent wraps it in new event args
            // with this channel as sender.
            RaiseRemoteCallEvent(e.Call);
        }

        /// <summary>
        /// Cascading events up
        /// </summary>
        private void ProtocolChannelFailureEvent(object sender, FailureEventArgs e)
        {
            // cascading event
            FailureEvent(this, e);
        }

        /// <summary>
        /// Picks a cached tree in a fixed order of priority and returns null when none can be used,
        /// which tells PrepareChannel to fetch a new hierarchy.
        /// </summary>
        IAppLogicChannel GetBestChannel(IAppLogicChannel temporaryChannel, IChannelCache elementEngineCache)
        {
            // A temporary action tree beats every cache, so reads during such an action see
            // exactly the tree that was supplied.
            if (temporaryChannel != null)
            {
                return temporaryChannel;
            }

            // The element engine cache is used only when it reports IsPresent; a supplied but
            // empty cache falls through to the time lease.
            if (elementEngineCache != null && elementEngineCache.IsPresent)
            {
                return elementEngineCache.CacheChannel;
            }

            // The time lease is only consulted while it is valid: within its lease time and not
            // revoked by a replay call.
            if (timeLeaseCache!=null && timeLeaseCache.IsValid())
            {
                return timeLeaseCache.GetChannel();
            }

            return null;
        }

        /// <summary>
        /// Returns null when disposed. Otherwise it returns the best cached channel, or builds a
        /// new snapshot from the full hierarchy of currentAppLogicChannel and stores it in the
        /// caches.
        /// </summary>
        IAppLogicChannel PrepareChannel(IAppLogicChannel currentAppLogicChannel, IAppLogicChannel temporaryChannel, IChannelCache elementEngineCache)
        {
            if (disposed)
                return null;

            var bestChannel = GetBestChannel(temporaryChannel, elementEngineCache);

            if(bestChannel != null)
            {
                return bestChannel;
            }

            // Fetching the full hierarchy is the expensive remote call the caches exist to avoid;
            // the new snapshot is then stored by HandleCacheCreation.
            bestChannel = new SnapshotAppChannel(currentAppLogicChannel.GetFullHierachy());
            HandleCacheCreation(bestChannel);

            return bestChannel;
        }

        /// <summary>
        /// Called at the start of every replay operation; it does nothing until a lease cache has
        /// been created.
        /// </summary>
        void RevokeTimeCacheLease()
        {
            if (timeLeaseCache != null)
            {
                timeLeaseCache.RevokeLease();
            }
        }

        #endregion

        private void RaiseRemoteCallEvent(MethodCall mc)
        {
            // Raised with this channel as sender so subscribers see the application-level channel,
            // not the protocol channel.
            RemoteCallEvent(this, new RemoteCallEventArgs(mc));
        }

        /// <summary>
        /// Make pairing up of children and parents 
        /// </summary>
        private void BuildupTree(ref MobileFlavorElement ele, List<MobileFlavorElement> allElements)
        {
            List<MobileFlavorElement> listChildren = new List<MobileFlavorElement>();
            foreach (var item in allElements)
            {
                if (item.ParentId == ele.Id && item.Id != ele.Id)
                { 
                    listChildren.Add(item);
                }
            }
            ele.Children = listChildren;
            for (int i = 0; i < ele.Children.Count; i++)
            {
                MobileFlavorElement child = ele.Children[i];
                BuildupTree(ref child, allElements);
            }
        }

        #region ITemporaryActionChannelUser implementation
        /// <summary>
        /// Disposing the returned handle sets the tree back to null, so nested calls do not restore
        /// an earlier tree.
        /// </summary>
        public IDisposable SetTemporaryCachedTree(MobileFlavorElement treeRoot)
        {
            actionSpecificTree = new SnapshotAppChannel(treeRoot); 
            // Until that handle is disposed, GetChildren on this channel is served from the
            // supplied tree instead of any cache.
            return new DisposableCallback(delegate
            {
                actionSpecificTree = null;
            });
        }
        #endregion

    }
}
