/*
 * Picks one app channel for an Android device and forwards every app-level call to it. Connect
 * chooses the channel: normally a standard channel to the app in the foreground, falling back to a
 * monkey channel, or always the monkey channel when the forced setting is on. Connect must run
 * first, because activeChannel is null until then. The tree and screenshot reads return null once
 * the switch is disposed, while the other calls forward without that check. Remote call events
 * from a standard channel are relayed to this object's subscribers; a monkey channel is never
 * subscribed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ranorex.Core.Instrumentation;
using Ranorex.Plugin.Mobile.PlatformComponents.RxEnvironment.Implementation;
using Ranorex.Common.IO;
using Ranorex.Common.Process;
using Ranorex.Core.Recorder.Touch;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.Device.Cache;
using Ranorex.Plugin.Mobile.JalvaLor;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;
using Ranorex.Plugin.Mobile.Tools.Android.Monkey;
using Ranorex.Plugin.Mobile.XmlRpc;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    internal sealed class AndroidAppChannelSwitch
        : IAppLogicChannel, IDisposable
    {
        /// <summary>
        /// This channel is asked for the foreground app and the installed apps when the standard
        /// channel is chosen.
        /// </summary>
        private readonly IDeviceLogicChannel deviceChannel;
        private readonly IChannelFactory channelFactory;
        /// <summary>
        /// Null before Connect and again after Dispose.
        /// </summary>
        private IAppLogicChannel activeChannel;

        /// <summary>
        /// Set by CreateMonkeyChannel. Decides whether RemoteCallEvent is wired in ConnectInternal
        /// and unwired in Dispose.
        /// </summary>
        private bool isMonkey;
        private bool disposed;

        /// <summary>
        /// Both settings are static and re-read from the plugin configuration on every access.
        /// </summary>
        private static bool UseMonkeyScreenshots => MobilePluginConfig.Android.FetchAndroidOSScreenshots;
        private static bool ForceMonkeyChannel => MobilePluginConfig.Android.ForceAndroidOS;
        private TimeSpan InternalConnectTimeout = Duration.ToTimeSpan(MobilePluginConfig.ConnectTimeout);

        /// <summary>
        /// Empty default handlers let RemoteCallEvent be raised without a null check.
        /// </summary>
        public event EventHandler<FailureEventArgs> FailureEvent = delegate { };
        public event EventHandler<RemoteCallEventArgs> RemoteCallEvent = delegate { };

        public AndroidAppChannelSwitch(IRemoteEndpointInformation deviceInfo,
                                       IDeviceLogicChannel deviceChannel,
                                       IChannelFactory channelFactory)
        {
            // All three arguments are required; a null one throws ArgumentNullException from the
            // constructor.
            this.deviceChannel = deviceChannel ?? throw new ArgumentNullException(nameof(deviceChannel));
            this.channelFactory = channelFactory ?? throw new ArgumentNullException(nameof(channelFactory));
            DeviceInfo = deviceInfo ?? throw new ArgumentNullException(nameof(deviceInfo));
        }

        public void Dispose()
        {
            // Only the first call does anything; later calls return at once.
            if (!disposed)
            {
                disposed = true;
                // Only a standard channel was subscribed in ConnectInternal, so only a standard
                // channel is unsubscribed here.
                if (!isMonkey && activeChannel != null)
                {
                    activeChannel.RemoteCallEvent -= HandleActiveChannelRemoteCallEvent;
                }
                activeChannel?.Dispose();
                activeChannel = null;
            }
        }

        public bool IsDisposed()
        {
            return disposed;
        }

        public IRemoteEndpointInformation DeviceInfo { get; }

        public void Connect(TimeSpan timeout)
        {
            InternalConnectTimeout = timeout;
            ConnectInternal(timeout);
        }

        public IList<MobileFlavorElement> GetChildren()
        {
            // After Dispose this read returns null instead of touching the released channel; the
            // other reads and the screenshot calls below follow the same rule.
            if (!disposed)
                return activeChannel.GetChildren();
            return null;
        }

        public IList<MobileFlavorElement> GetChildren(IElementWithId elementIdentifier)
        {
            if (!disposed)
                return activeChannel.GetChildren(elementIdentifier);
            return null;
        }

        public MobileFlavorElement GetFullHierachy()
        {
            if (!disposed)
                return activeChannel.GetFullHierachy();
            return null;
        }

        public Bitmap GetScreenshot(string type, int compression)
        {
            if (!disposed)
                return activeChannel.GetScreenshot(type, compression);
            return null;
        }

        public Bitmap GetScreenshot(IElementWithId element, string type, int compression)
        {
            if (!disposed)
                return activeChannel.GetScreenshot(element, type, compression);
            return null;
        }

        public void Highlight(IElementWithId element, int timeoutMs)
        {
            // This forwarder and the ones below have no disposed check, so they need Connect to
            // have set activeChannel.
            activeChannel.Highlight(element, timeoutMs);
        }

        public void HighlightChild(IElementWithId element, IChildElementWithId childElement, int msTimeout)
        {
            activeChannel.HighlightChild(element, childElement, msTimeout);
        }

        public object InvokeAction(IElementWithId element, string name, params object[] arguments)
        {
            return activeChannel.InvokeAction(element, name, arguments);
        }

        public object InvokeActionChild(IElementWithId element, IChildElementWithId childElement, string name, params object[] arguments)
        {
            return activeChannel.InvokeActionChild(element, childElement, name, arguments);
        }

        public void UtilCommand(string command, string param)
        {
            activeChannel.UtilCommand(command, param);
        }

        public void Touch(IElementWithId element, TouchEvent evt)
        {
            activeChannel.Touch(element, evt);
        }

        public void Swipe(IElementWithId element, SwipeEvent evt)
        {
            activeChannel.Swipe(element, evt);
        }

        public void ReplayKeySequence(IElementWithId element, string sequence)
        {
            activeChannel.ReplayKeySequence(element, sequence);
        }

        public void TouchChild(IElementWithId element, IChildElementWithId childElement, bool isLongTouch, TouchEvent evt)
        {
            activeChannel.TouchChild(element, childElement, isLongTouch, evt);
        }

        public void SetValue(IElementWithId element, object value, string name)
        {
            activeChannel.SetValue(element, value, name);
        }

        public void SetValueChild(IElementWithId element, IChildElementWithId childElement, object value, string name)
        {
            activeChannel.SetValueChild(element, childElement, value, name);
        }

        public void EnableMovementCapture(bool enable)
        {
            activeChannel.EnableMovementCapture(enable);
        }

        public Dictionary<string, object> GetProperties(IElementWithId element)
        {
            return activeChannel.GetProperties(element);
        }

        public IDisposable SetTemporaryCachedTree(MobileFlavorElement treeRoot)
        {
            return activeChannel.SetTemporaryCachedTree(treeRoot);
        }

        public void SetDeviceOrientation(DeviceOrientation orientation)
        {
            activeChannel.SetDeviceOrientation(orientation);
        }

        public bool EnsureVisible(IElementWithId element)
        {
            return activeChannel.EnsureVisible(element);
        }

        public bool EnsureVisibleChild(IElementWithId element, IChildElementWithId child)
        {
            return activeChannel.EnsureVisibleChild(element, child);
        }

        private void ConnectInternal(TimeSpan timeout)
        {
            // With the forced setting on, the standard channel is never tried.
            if (ForceMonkeyChannel)
            {
                activeChannel = CreateMonkeyChannel();
            }
            else
            {
                // This is null when no app or only the system app is in the foreground, and that
                // sends ConnectInternal to the monkey channel.
                activeChannel = CreateStandardChannel();

                if (activeChannel == null)
                {
                    activeChannel = CreateMonkeyChannel();
                }
            }

            // Connect runs on whichever channel was chosen. If it throws, activeChannel stays set
            // but is not subscribed.
            activeChannel.Connect(timeout);

            if (!isMonkey)
            {
                // The subscription is made only after Connect, so calls made while connecting are
                // not relayed.
                activeChannel.RemoteCallEvent += HandleActiveChannelRemoteCallEvent;
            }
        }

        private void HandleActiveChannelRemoteCallEvent(object sender, RemoteCallEventArgs e)
        {
            // Passes on the inner channel as sender, not this switch.
            RemoteCallEvent(sender, e);
        }

        private IAppLogicChannel CreateStandardChannel()
        {
            IAppLogicChannel ret = null;

            // For example, if the device reports a package id other than the system app's name,
            // that id is looked up in the installed apps list.
            var activeAppPackageId = deviceChannel.GetActiveApplication();

            if (activeAppPackageId != null && activeAppPackageId != MonkeyDeviceChannel.SystemApp.PlatformName)
            {
                // SingleOrDefault yields null when no installed app matches and throws when more
                // than one matches; a null appInfo is still passed to the factory.
                var appInfo = deviceChannel.GetInstalledAppsList().SingleOrDefault(ai => Equals(ai.PlatformName, activeAppPackageId));
                // The cast requires DeviceInfo to be an EndpointInformation at runtime; anything
                // else throws InvalidCastException.
                ret = channelFactory.CreateAndroidStandardChannel((EndpointInformation)DeviceInfo, appInfo);
            }

            return ret;
        }

        private IAppLogicChannel CreateMonkeyChannel()
        {
            // Each call builds a new monkey device with fresh path, file system and process
            // services, using the general tool timeout and the screenshot setting.
            var factory = new PathServiceFactory();
            IPathService pthService = factory.Create();
            var monkey = new MonkeyDevice(DeviceInfo.Metadata, pthService, new FileSystemService(), new ProcessService(), MobilePluginConfig.GeneralToolTimeout.TimeSpan, UseMonkeyScreenshots);
            // This is set before the channel is returned, so ConnectInternal skips event wiring
            // for it.
            isMonkey = true;
            return new MonkeyAppChannel(DeviceInfo, monkey, null);
        }
    }
}
