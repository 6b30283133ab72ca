/*
 * Connects two device channels in parallel, a service-app channel and an in-app fallback channel,
 * and keeps one that succeeded, checking the service channel's result first. After that, every
 * device operation is delegated to the chosen channel once CheckConnection confirms this object is
 * neither disposed nor unconnected. The chosen channel's failure and remote-call events are raised
 * again from this object with the sub-channel as sender. Ending on the fallback records a
 * technology limitation through the sink. Dispose releases both sub-channels, whichever one was
 * used.
 */
using System;
using System.Collections.Generic;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Core.Utils.Help;
using Ranorex.Libs;
using Ranorex.Plugin.Mobile.JalvaLor;
using Ranorex.Plugin.Mobile.Utils;
using Ranorex.Plugins.Mobile.Utils.Workflow;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    /// <summary>
    /// DeviceChannel to connect to a device with a fallback. Tries to connect to a service app first and, if that fails, to an in-app device service.
    /// </summary>
    internal sealed class InAppFallbackDeviceChannel : IDeviceLogicChannel
    {
        private const string DisposedMessage = "Cannot use disposed channel.";

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly IDeviceLogicChannel deviceServiceChannel;
        private readonly IDeviceLogicChannel inAppFallbackChannel;
        private readonly ITimeSource timeSource;
        private readonly EventSet subChannelEvents;
        private readonly ITechnologyLimitationSink limitationSink;
        private IDeviceLogicChannel usedChannel;

        public InAppFallbackDeviceChannel(
            IDeviceLogicChannel deviceServiceChannel,
            IDeviceLogicChannel inAppFallbackChannel,
            ITimeSource timeSource,
            ITechnologyLimitationSink limitationSink)
        {
            if (deviceServiceChannel == null) throw new ArgumentNullException(nameof(deviceServiceChannel));
            if (inAppFallbackChannel == null) throw new ArgumentNullException(nameof(inAppFallbackChannel));
            if (timeSource == null) throw new ArgumentNullException(nameof(timeSource));
            if (limitationSink == null) throw new ArgumentNullException(nameof(limitationSink));

            // The EventSet lambdas read usedChannel when they run, so Add must only be called
            // after usedChannel has been assigned, as Connect does.
            this.subChannelEvents = new EventSet(
                add: () =>
                {
                    this.usedChannel.FailureEvent += this.HandleChannelFailure;
                    this.usedChannel.RemoteCallEvent += this.HandleChannelRemoteCall;
                },
                remove: () =>
                {
                    this.usedChannel.FailureEvent -= this.HandleChannelFailure;
                    this.usedChannel.RemoteCallEvent -= this.HandleChannelRemoteCall;
                });

            this.deviceServiceChannel = deviceServiceChannel;
            this.inAppFallbackChannel = inAppFallbackChannel;
            this.timeSource = timeSource;
            this.limitationSink = limitationSink;
        }

        ~InAppFallbackDeviceChannel()
        {
            this.Dispose(false);
        }

        public bool IsDisposed { get; private set; }

        public event EventHandler<FailureEventArgs> FailureEvent;

        public event EventHandler<RemoteCallEventArgs> RemoteCallEvent;

        public void Connect(TimeSpan timeout)
        {
            if (this.IsDisposed)
            {
                throw new InvalidOperationException(DisposedMessage);
            }

            // Setup tasks.
            var task1 = new TaskSpec<IDeviceLogicChannel>(() =>
            {
                this.deviceServiceChannel.Connect(timeout);
                return this.deviceServiceChannel;
            });

            var task2 = new TaskSpec<IDeviceLogicChannel>(() =>
            {
                this.inAppFallbackChannel.Connect(timeout);
                return this.inAppFallbackChannel;
            });

            // Run them in parallel and wait till one task completed successfully or both tasks failed.
            var result = Plugins.Mobile.Utils.Workflow.Workflow.RunParallel(task1, task2, this.timeSource, timeout, failEarly: true);

            // If both failed throw an exceptions.
            if (result.Task1.Error != null)
            {
                // An exception is thrown only when both tasks report an error; if one failed and
                // the other did not, the code goes on to pick the one that worked.
                if (result.Task2.Error != null)
                {
                    throw new RxAggregateException(
                        MobileResources.ExcCouldNotConnectDeviceChannel,
                        new[]
                        {
                            result.Task1.Error,
                            result.Task2.Error,
                        });
                }
            }

            // The service channel is checked first, so if both connected the service channel is
            // used, and the fallback stays connected but idle until Dispose.
            if (result.Task1.Error == null)
            {
                logger.Info("DeviceChannel connected to service app. Full automation capabilities supported.");
                this.usedChannel = result.Task1.Result;
            }
            else if (result.Task2.Error == null)
            {
                logger.Info("DeviceChannel connected to in-app device service. Some automation capabilities won't be supported.");
                // The limitation is recorded only when Connect ends on the fallback channel.
                this.limitationSink.Add(TechnologyLimitation.Build("inAppFallbackDeviceChannelUsed", "iOS", CoreResourcesLimitationWarnings.MobileDeviceVersionLimitation).Help(HelpKeywords.MobileDevicePrep).Create());
                this.usedChannel = result.Task2.Result;
            }

            if (this.usedChannel != null)
            {
                this.subChannelEvents.Add();
            }
        }

        public string GetActiveApplication()
        {
            // Every delegating method checks first, so calling before a successful Connect throws
            // InvalidOperationException with the connect-first message.
            this.CheckConnection();
            return this.usedChannel.GetActiveApplication();
        }

        public List<AppInformation> GetInstalledAppsList()
        {
            this.CheckConnection();
            return this.usedChannel.GetInstalledAppsList();
        }

        public TimeSpan StartApplication(AppInformation app, bool resetInitialState, string url)
        {
            this.CheckConnection();
            return this.usedChannel.StartApplication(app, resetInitialState, url);
        }

        public Core.Remoting.Platform RetrievePlatformInformation()
        {
            this.CheckConnection();
            return this.usedChannel.RetrievePlatformInformation();
        }

        public List<string> GetLogOutput()
        {
            this.CheckConnection();
            return this.usedChannel.GetLogOutput();
        }

        public T InvokeAction<T>(string name, params object[] arguments)
            where T : class
        {
            this.CheckConnection();
            // The argument array is handed on as is, so the sub-channel sees the same array,
            // including null.
            return this.usedChannel.InvokeAction<T>(name, arguments);
        }

        public void CloseApplication(string platformAppName)
        {
            this.CheckConnection();
            this.usedChannel.CloseApplication(platformAppName);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The guard makes a second Dispose do nothing; from the finalizer nothing is released
            // and the object is only marked disposed.
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    // Both sub-channels are disposed, not only the one in use, since Connect may
                    // have connected both.
                    this.deviceServiceChannel.Dispose();
                    this.inAppFallbackChannel.Dispose();
                    this.usedChannel = null;
                }
            }

            this.IsDisposed = true;
        }

        private void HandleChannelFailure(object sender, FailureEventArgs e)
        {
            // The sub-channel's sender is passed through, so handlers see the inner channel, not
            // this wrapper, as the source.
            this.FailureEvent?.Invoke(sender, e);
        }

        private void HandleChannelRemoteCall(object sender, RemoteCallEventArgs e)
        {
            this.RemoteCallEvent?.Invoke(sender, e);
        }

        private void CheckConnection()
        {
            // Disposal is checked before connection, so a disposed channel reports the disposed
            // message even though usedChannel is also null by then.
            if (this.IsDisposed)
            {
                throw new InvalidOperationException(DisposedMessage);
            }

            if (this.usedChannel == null)
            {
                throw new InvalidOperationException(MobileResources.ExcConnectChannelFirst);
            }
        }
    }
}
