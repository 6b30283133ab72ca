/*
 * Runs two discovery services side by side and presents them as one. The blocking Discover runs
 * both in parallel and returns the union of their results. The asynchronous path subscribes to
 * both services' events only for the length of a run started by BeginDiscover. It forwards each
 * device once by recording reported devices in a shared set, and raises a single DiscoverFinished
 * once neither service is still discovering. The shared set is reached from the services' event
 * threads, so every access to it is locked.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Utils;
using Ranorex.Plugins.Mobile.Utils.Workflow;

namespace Ranorex.Plugin.Mobile.Discovery
{
    internal sealed class DualPortDeviceDiscoveryClient : IDeviceDiscoveryService
    {
        private readonly IDeviceDiscoveryService port1Client;
        private readonly IDeviceDiscoveryService port2Client;
        /// <summary>
        /// Holds the devices already forwarded in the current asynchronous run; equality comes from
        /// the endpoint objects, so for EndpointInformation two reports with the same DisplayName
        /// and ConnectionType count as one.
        /// </summary>
        private readonly HashSet<IRemoteEndpointInformation> discoveredAsync = new HashSet<IRemoteEndpointInformation>();
        /// <summary>
        /// Holds the subscribe and unsubscribe actions for both services' events, so handlers are
        /// attached when a run starts and detached when it ends rather than for the object's
        /// lifetime.
        /// </summary>
        private readonly EventSet subChannelEventHandlers;

        /// <summary>
        /// Starting with empty handlers means raising the event never needs a null check.
        /// </summary>
        public event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscoveredEvent = (a, b) => { };
        public event EventHandler DiscoverFinished = (a, b) => { };

        public DualPortDeviceDiscoveryClient(IDeviceDiscoveryService p1Client, IDeviceDiscoveryService p2Client)
        {
            if (p1Client == null)
                throw new ArgumentNullException("p1Client");
            if (p2Client == null)
                throw new ArgumentNullException("p2Client");
            // The two roles must be distinct instances, since each is started, aborted and
            // subscribed separately.
            if (p1Client == p2Client)
                throw new ArgumentException("Cannot add same client for P1 and P2.");

            this.port1Client = p1Client;
            this.port2Client = p2Client;

            this.subChannelEventHandlers = new EventSet(() =>
            {
                port1Client.DiscoverFinished += HandlePortClientFinishedEvent;
                port2Client.DiscoverFinished += HandlePortClientFinishedEvent;

                port1Client.DeviceDiscoveredEvent += HandlePortClientDiscoveredEvent;
                port2Client.DeviceDiscoveredEvent += HandlePortClientDiscoveredEvent;
            },
            () =>
            {
                port1Client.DiscoverFinished -= HandlePortClientFinishedEvent;
                port2Client.DiscoverFinished -= HandlePortClientFinishedEvent;

                port1Client.DeviceDiscoveredEvent -= HandlePortClientDiscoveredEvent;
                port2Client.DeviceDiscoveredEvent -= HandlePortClientDiscoveredEvent;
            });
        }


        #region Interface IDeviceDiscoveryService

        public bool IsDiscovering
        {
            get { return port1Client.IsDiscovering || port2Client.IsDiscovering; }
        }

        /// <summary>
        /// Refuses to start while either service is busy; the set is cleared before subscribing, so
        /// a device seen in a previous run is reported again.
        /// </summary>
        public void BeginDiscover(TimeSpan timeout)
        {
            if (port1Client.IsDiscovering || port2Client.IsDiscovering)
                throw new InvalidOperationException("Cannot start discovery while last request is still running.");

            lock (this.discoveredAsync)
            {
                this.discoveredAsync.Clear();
            }

            // Subscribing before either service starts keeps early discoveries or a fast finish
            // from being missed.
            subChannelEventHandlers.Add(true);
            port1Client.BeginDiscover(timeout);
            port2Client.BeginDiscover(timeout);
        }

        public IList<IRemoteEndpointInformation> Discover(TimeSpan timeout)
        {
            List<IRemoteEndpointInformation> discovered = new List<IRemoteEndpointInformation>();
            // Both tasks receive the same empty list as their second argument; each task's own
            // result is read afterwards from result.Task1 and result.Task2.
            var task1 = new TaskSpec<IList<IRemoteEndpointInformation>>(() => port1Client.Discover(timeout), discovered);
            var task2 = new TaskSpec<IList<IRemoteEndpointInformation>>(() => port2Client.Discover(timeout), discovered);
            var result = Workflow.RunParallel(task1, task2, Core.BaseServices.Time, timeout, false);

            // Merging through a HashSet drops a device reported by both services, so one endpoint
            // heard on both ports appears once.
            var connectedDevices = new HashSet<IRemoteEndpointInformation>(result.Task1.Result);
            connectedDevices.UnionWith(result.Task2.Result);

            return new List<IRemoteEndpointInformation>(connectedDevices);
        }

        public void Abort()
        {
            this.port1Client.Abort();
            this.port2Client.Abort();
        }

        #endregion

        /// <summary>
        /// Runs for each service's finish; only the call that finds both idle detaches the handlers
        /// and raises DiscoverFinished, giving subscribers one finish per run.
        /// </summary>
        private void HandlePortClientFinishedEvent(object sender, EventArgs e)
        {
            if (!port1Client.IsDiscovering && !port2Client.IsDiscovering)
            {
                subChannelEventHandlers.Remove();
                RaiseFinishedEvent();
            }
        }

        private void HandlePortClientDiscoveredEvent(object sender, DeviceDiscoveredEventArgs e)
        {
            var add = false;

            lock (this.discoveredAsync)
            {
                // HashSet.Add returns false for an endpoint already in the set, so a duplicate is
                // not forwarded.
                add = this.discoveredAsync.Add(e.DeviceInfo);
            }

            if (add)
                RaiseDiscoveredEvent(e);
        }

        void RaiseFinishedEvent()
        {
            DiscoverFinished(this, EventArgs.Empty);
        }

        void RaiseDiscoveredEvent(DeviceDiscoveredEventArgs e)
        {
            DeviceDiscoveredEvent(this, e);
        }
    }
}
