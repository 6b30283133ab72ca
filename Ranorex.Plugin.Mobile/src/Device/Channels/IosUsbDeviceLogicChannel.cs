/*
 * Wraps a network device channel for an iOS device attached by USB and watches the USB link on a
 * background thread. Connect first tries the network channel. If that fails but the device still
 * shows up on USB, the network channel is dropped and this object stays usable in a reduced form:
 * reads return defaults and commands throw InvalidOperationException. In either case a polling
 * thread checks the USB connection every five seconds and raises FailureEvent once the device is
 * gone or the check itself throws. Dispose ends that polling loop by setting IsDisposed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NLog;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Remoting;
using Ranorex.Libs.Threading;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.PlatformComponents.Tools;
using Ranorex.Plugin.Mobile.XmlRpc;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    class IosUsbDeviceLogicChannel : IDeviceLogicChannel
    {
        private readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// All four dependencies are required. The network channel's remote calls are re-raised
        /// from this object from construction on.
        /// </summary>
        public IosUsbDeviceLogicChannel(IDeviceLogicChannel networkChannel, IToolRunner toolRunner, EndpointInformation deviceInfo, IPathService pathService)
        {
            if (networkChannel == null) throw new ArgumentNullException("networkChannel");
            if (toolRunner == null) throw new ArgumentNullException("toolRunner");
            if (deviceInfo == null) throw new ArgumentNullException("deviceInfo");
            if (pathService == null) throw new ArgumentNullException("pathService");

            NetworkChannel = networkChannel;
            ToolRunner = toolRunner;
            DeviceInfo = deviceInfo;
            PathService = pathService;

            // Subscribing here rather than in Connect forwards calls even before a connection is
            // made; Dispose removes this handler again while the network channel is still set.
            NetworkChannel.RemoteCallEvent += HandleRemoteCallEvent;
        }

        /// <summary>
        /// Set only by Dispose and read by the polling thread as its loop condition.
        /// </summary>
        public bool IsDisposed
        {
            get;
            private set;
        }


        /// <summary>
        /// Both events start with an empty handler, so raising them needs no null check even with
        /// no subscribers.
        /// </summary>
        public event EventHandler<RemoteCallEventArgs> RemoteCallEvent = (a, b) => { };
        public event EventHandler<FailureEventArgs> FailureEvent = (a, b) => { };

        /// <summary>
        /// Becomes null after a failed Connect or after Dispose; the public methods either check
        /// for that or catch the resulting exception.
        /// </summary>
        private IDeviceLogicChannel NetworkChannel { get; set; }
        private IToolRunner ToolRunner { get; set; }
        private EndpointInformation DeviceInfo { get; set; }
        private IPathService PathService { get; set; }

        public void Connect(TimeSpan timeout)
        {
            try
            {
                // An exception from either call goes to the handler below.
                NetworkChannel.Connect(timeout);
                StartCheckForConnectionThread();
            }
            catch (Exception exc)
            {
                // The failed network channel is dropped, so later calls take the reduced paths: an
                // empty app list, a null active app, the default iOS platform, or
                // InvalidOperationException.
                NetworkChannel = null;
                logger.Warn(() => exc.ToString());

                // The failure is rethrown only when the device is also missing from USB; otherwise
                // Connect returns normally and only the USB watcher reports a later disconnect.
                if (!ToolRunner.IsDeviceConnectedViaUsb(DeviceInfo))
                    throw; // no transport channel. Connection attempt over USB was not successful! Nothing to wait for.

                // Each Connect that returns normally has started one watcher thread, whichever
                // branch it took.
                StartCheckForConnectionThread();
            }
        }

        public string GetActiveApplication()
        {
            try
            {
                // Any exception, including the null reference after a failed Connect, is logged
                // and reported as null rather than thrown.
                return NetworkChannel.GetActiveApplication();
            }
            catch (Exception exc)
            {
                logger.Warn(() => exc.ToString());
                return null;
            }
        }

        public List<AppInformation> GetInstalledAppsList()
        {
            if (NetworkChannel == null) return new List<AppInformation>();
            return NetworkChannel.GetInstalledAppsList();
        }

        public TimeSpan StartApplication(AppInformation app, bool resetInitialState, string url)
        {
            // Commands need the service on the device, so a missing network channel is an error
            // here, unlike the read methods that fall back to defaults.
            if (NetworkChannel == null) throw new InvalidOperationException(MobileResources.ExcIosServiceNotReachable);
            return NetworkChannel.StartApplication(app, resetInitialState, url);
        }

        public Platform RetrievePlatformInformation()
        {
            try
            {
                return NetworkChannel.RetrievePlatformInformation();
            }
            catch (Exception exc)
            {
                logger.Warn(() => exc.ToString());
                // Falls back to the default iOS platform description, so callers still get a value
                // when the device service is unreachable.
                return Platform.GetIOSDefault();
            }
        }

        public List<string> GetLogOutput()
        {
            if (NetworkChannel == null) throw new InvalidOperationException(MobileResources.ExcIosServiceNotReachable);
            return NetworkChannel.GetLogOutput();
        }

        public void CloseApplication(string platformAppName)
        {
            if (NetworkChannel == null) throw new InvalidOperationException(MobileResources.ExcIosServiceNotReachable);
            NetworkChannel.CloseApplication(platformAppName);
        }

        public T InvokeAction<T>(string name, params object[] arguments) where T : class
        {
            if (NetworkChannel == null) throw new InvalidOperationException(MobileResources.ExcIosServiceNotReachable);
            return NetworkChannel.InvokeAction<T>(name, arguments);
        }

        public void Dispose()
        {
            try
            {
                if (NetworkChannel != null)
                {
                    // Unhooking before disposal keeps events from the disposed inner channel from
                    // reaching this object's subscribers.
                    NetworkChannel.RemoteCallEvent -= HandleRemoteCallEvent;
                    NetworkChannel.Dispose();
                }
            }
            catch (Exception exc)
            {
                // Cleanup errors are only logged, so the finally block always marks the channel
                // disposed.
                logger.Warn("Failed to cleanup iOS usb device channel: " + exc);
            }
            finally
            {
                // Setting the flag in finally lets the polling loop stop at its next check even if
                // disposing the inner channel failed.
                IsDisposed = true;
                NetworkChannel = null;
            }
        }

        /// <summary>
        /// Raises the Failure event, if there are any handlers.
        /// This method delegates the failure event birth to the emiting object,
        /// and guarantee that all the handlers (if any) are notified.
        /// </summary>
        /// <param name="exc">Exception which represents the failure.</param>
        private void RaiseFailureEvent(Exception exc)
        {
            FailureEvent(this, new FailureEventArgs(exc.Message, exc));
        }

        private void RaiseRemoteCallEvent(MethodCall mc)
        {
            RemoteCallEvent(this, new RemoteCallEventArgs(mc));
        }

        private MethodCall CreateAppStartedEvent(string appName)
        {
            var mc = new MethodCall
            {
                MethodName = "ApplicationStatus",
                Parameters = new List<Parameter>
                    {
                        new Parameter { Value = Value.From(appName) },
                        new Parameter { Value = Value.From(31001) },
                        new Parameter { Value = Value.From("running") }
                    }
            };
            return mc;
        }

        private void HandleRemoteCallEvent(object sender, RemoteCallEventArgs args)
        {
            // Re-raised with this channel as sender, so subscribers do not see the inner network
            // channel.
            RaiseRemoteCallEvent(args.Call);
        }

        private void StartCheckForConnectionThread()
        {
            var thread = new Thread(CheckForConnection)
            {
                Name = "iOS Device bridge check connection Thread",
                IsBackground = true // thread will be closed with process
            };
            thread.Start();
        }

        private void CheckForConnection()
        {
            try
            {
                // Each pass sleeps 5000 ms before checking, so a disconnect is noticed up to five
                // seconds late. A disposal during the sleep still gets one more USB check.
                while (!IsDisposed)
                {
                    ThreadOps.TracedSleep(5000);

                    if(!ToolRunner.IsDeviceConnectedViaUsb(DeviceInfo))
                    {
                        // The failure is raised once and the loop ends, so a reconnected device is
                        // not watched again until Connect runs again.
                        RaiseFailureEvent(new Exception("Device not found via USB. Maybe it was disconnected."));
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                // An exception from the sleep or the USB check is logged and reported as a
                // failure, which also ends the watcher.
                logger.Warn(exc.ToString());
                RaiseFailureEvent(exc);
            }
        }
    }
}
