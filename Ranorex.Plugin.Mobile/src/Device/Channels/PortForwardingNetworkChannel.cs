/*
 * Sends and receives data through an inner network channel that reaches a device over a USB port
 * forward set up by a tool runner. Connect needs the device on USB, starts the forwarding process,
 * hands it to the cleanup manager and connects the inner channel. It then relays the inner
 * channel's data and failure events with this channel as sender. Send reconnects a dropped inner
 * channel using the last Connect timeout, and Dispose removes the forward, disposes the inner
 * channel and detaches the relays.
 */
using System;
using NLog;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.Util;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.PlatformComponents.Tools;
using Ranorex.Plugin.Mobile.Utils;

namespace Ranorex.Plugin.Mobile.Device.Channels
{
    class PortForwardingNetworkChannel : INetworkChannel
    {
        private readonly Logger logger = LogManager.GetCurrentClassLogger();

        public PortForwardingNetworkChannel(INetworkChannel transportChannel, IToolRunner toolRunner, ICleanupManager cleanupManager, EndpointInformation info, int forwardPort, int targetPort)
        {
            // Transport, tool runner, endpoint info and cleanup manager are required. The two
            // ports are stored as given; the log message below names forwardPort the local port
            // and targetPort the device port.
            TransportChannel = transportChannel ?? throw new ArgumentNullException("transportChannel");
            ToolRunner = toolRunner ?? throw new ArgumentNullException("toolRunner");
            EndpointInfo = info ?? throw new ArgumentNullException("info");
            ForwardPort = forwardPort;
            TargetPort = targetPort;
            CleanupManager = cleanupManager ?? throw new ArgumentNullException("cleanupManager");
        }

        /// <summary>
        /// These events have no default handler, so they are raised with a null-conditional call.
        /// </summary>
        public event EventHandler<NetworkChannelDataReceivedEventArgs> DataReceivedEvent;
        public event EventHandler<FailureEventArgs> FailureEvent;

        public bool IsDisposed { get; private set; }

        public bool IsConnected { get; private set; }

        private INetworkChannel TransportChannel { get; set; }
        private int ForwardPort { get; set; }
        private int TargetPort { get; set; }
        private INotifyDisposable ForwardingProcess { get; set; }
        private IToolRunner ToolRunner { get; set; }
        private EndpointInformation EndpointInfo { get; set; }
        /// <summary>
        /// Remembered from Connect for the reconnect in Send; it is zero until Connect has
        /// succeeded.
        /// </summary>
        private TimeSpan ConnectTimeout { get; set; }
        private ICleanupManager CleanupManager { get; set; }

        public void Connect(TimeSpan connectTimeout)
        {
            // Checked first, so no forwarding process is started for a device that is not
            // attached.
            if (!ToolRunner.IsDeviceConnectedViaUsb(EndpointInfo))
                throw new Exception("Device is not connected to this PC via USB.");

            SetupPortForwarding();
            TransportChannel.Connect(connectTimeout);
            // Removing the handlers before adding them keeps a repeated Connect from subscribing
            // twice and relaying each event twice.
            UnregisterTransportChannelEvents();
            RegisterTransportChannelEvents();

            // Set only after forwarding and transport connect both succeed, so a first Connect
            // that fails leaves IsConnected false.
            ConnectTimeout = connectTimeout;
            IsConnected = true;
        }

        public void Dispose()
        {
            try
            {
                // The forward is removed first. Its own errors are caught inside, so the inner
                // channel is still disposed.
                TryCleanupPortForwarding();
                TransportChannel.Dispose();
            }
            catch (Exception ex)
            {
                logger.Warn("Failed to clean up port forwarding channel: " + ex);
            }
            finally
            {
                // Runs even when cleanup failed, so no more events are relayed from the inner
                // channel.
                UnregisterTransportChannelEvents();
                IsDisposed = true;
                IsConnected = false;
                TransportChannel = null;
            }
        }

        public void Send(string data)
        {
            // A dropped transport is reconnected with the last Connect timeout before sending; the
            // port forward itself is not set up again here.
            if (!TransportChannel.IsConnected) TransportChannel.Connect(ConnectTimeout);
            TransportChannel.Send(data);
        }

        private void UnregisterTransportChannelEvents()
        {
            TransportChannel.DataReceivedEvent -= HandleTransportChannelDataReceivedEvent;
            TransportChannel.FailureEvent -= HandleTransportChannelFailureEvent;
        }

        private void RegisterTransportChannelEvents()
        {
            TransportChannel.DataReceivedEvent += HandleTransportChannelDataReceivedEvent;
            TransportChannel.FailureEvent += HandleTransportChannelFailureEvent;
        }

        private void SetupPortForwarding()
        {
            logger.Info(string.Format("Setting up port forwarding with local port '{0}' device port '{1}' for device '{2}", ForwardPort, TargetPort, EndpointInfo.Metadata));
            ForwardingProcess = ToolRunner.SetupPortForwarding(EndpointInfo.Metadata, ForwardPort, TargetPort);
            // The process handle is also handed to the cleanup manager.
            CleanupManager.RegisterForCleanup(ForwardingProcess);
        }

        private void TryCleanupPortForwarding()
        {
            try
            {
                if (ForwardingProcess != null)
                {
                    // The forward is removed through the tool runner before the process handle is
                    // disposed. The handle is then cleared, so a second call does nothing.
                    ToolRunner.RemovePortForwarding(EndpointInfo.Metadata, ForwardPort, TargetPort);
                    ((IDisposable)ForwardingProcess).Dispose();
                    ForwardingProcess = null;
                }
            }
            catch (Exception ex)
            {
                logger.Warn("Failed to cleanup iOS iProxy instance: " + ex);
            }
        }

        private void HandleTransportChannelDataReceivedEvent(object sender, NetworkChannelDataReceivedEventArgs e)
        {
            // The relay keeps this channel as sender, so subscribers never see the inner
            // transport.
            DataReceivedEvent?.Invoke(this, e);
        }

        private void HandleTransportChannelFailureEvent(object sender, FailureEventArgs e)
        {
            FailureEvent?.Invoke(this, e);
        }
    }
}
