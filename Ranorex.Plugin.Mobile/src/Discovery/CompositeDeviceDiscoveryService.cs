/*
 * Fans each discovery call out to a fixed set of sub-services and presents them as one service.
 * DeviceDiscovered events from sub-services are forwarded straight through. Their DiscoverFinished
 * events are held back until no sub-service is still discovering and every one has been marked as
 * started, so listeners get one finished notification per run. Both outgoing events are marshalled
 * synchronously onto the SynchronizationContext that was current at construction, if there was
 * one.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Discovery
{
    /// <summary>
    /// Composite pattern
    /// </summary>
    class CompositeDeviceDiscoveryService : IDeviceDiscoveryService
    {
        private readonly List<IDeviceDiscoveryService> discoveryServices;
        private readonly SynchronizationContext syncContext;

        /// <summary>
        /// Per-sub-service flag, set when a run is started on that service and cleared by
        /// ResetDiscoverStarted. The finished gate needs every flag to be true, so a finished event
        /// from a service that was not (re)started cannot end the run.
        /// </summary>
        private readonly Dictionary<IDeviceDiscoveryService, bool> discoveryStarted =
            new Dictionary<IDeviceDiscoveryService, bool>();

        /// <summary>
        /// Both events start with an empty handler, so raising them never needs a null check.
        /// </summary>
        public event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscoveredEvent =
            (a, b) => { };

        public event EventHandler DiscoverFinished = (a, b) => { };

        public CompositeDeviceDiscoveryService(IList<IDeviceDiscoveryService> discoveryServices)
        {
            if (discoveryServices == null) throw new ArgumentNullException("discoveryServices");
            // Captured once here and used by both raise paths, so subscribers run on the
            // constructing thread's context rather than on the sub-services' callback threads.
            this.syncContext = SynchronizationContext.Current;
            // The list is copied, so later changes to the caller's list do not change which
            // services are driven or gated.
            this.discoveryServices = new List<IDeviceDiscoveryService>(discoveryServices);
            // Handlers are attached once and never detached, so each sub-service reports to this
            // instance for its whole lifetime.
            this.SetupEventHandlers(this.discoveryServices);
            this.ResetDiscoverStarted();
        }

        public bool IsDiscovering { get { return AnySubServiceStillDiscovering(); } }

        public void BeginDiscover(TimeSpan timeout)
        {
            if (IsDiscovering) throw new InvalidOperationException("Cannot start discovery because discovery is already running.");

            foreach(var service in discoveryServices)
            {
                service.BeginDiscover(timeout);
                discoveryStarted[service] = true;
            }

            // With no sub-services no finished event could ever arrive, so it is raised here
            // directly.
            if (discoveryServices.Count <= 0)
            {
                FireDeviceDiscoveryFinished();
            }
        }

        public IList<IRemoteEndpointInformation> Discover(TimeSpan timeout)
        {
            List<IRemoteEndpointInformation> infos = new List<IRemoteEndpointInformation>();
            foreach(var service in discoveryServices)
            {
                // The flag is set before each blocking call. Results are concatenated in
                // sub-service order, and duplicates across services are not removed.
                discoveryStarted[service] = true;
                IList<IRemoteEndpointInformation> serviceInfos = service.Discover(timeout);
                infos.AddRange(serviceInfos);
            }

            if(discoveryServices.Count <= 0)
            {
                FireDeviceDiscoveryFinished();
            }
            
            return infos;
        }

        public void Abort()
        {
            foreach(var service in discoveryServices)
            {
                service.Abort();
            }
            // Clearing the flags makes HandleDiscoverFinished ignore finished events from the
            // aborted run until every sub-service is started again.
            ResetDiscoverStarted();
        }

        private void HandleDeviceDiscoveredEvent(object sender, Core.Remoting.DeviceDiscoveredEventArgs e)
        {
            if (syncContext != null)
            {
                // Send blocks the sub-service's thread until the subscribers have run on the
                // captured context.
                syncContext.Send(o => DeviceDiscoveredEvent(this, o as DeviceDiscoveredEventArgs), e);
            }
            else
            {
                DeviceDiscoveredEvent(this, e);
            }
        }

        private void HandleDiscoverFinished(object sender, EventArgs e)
        {
            // Example: with services A and B running, A finishing leaves B discovering, so nothing
            // happens. When B finishes, both are idle and flagged, so the flags are reset and
            // DiscoverFinished fires once.
            if (!AnySubServiceStillDiscovering() && DiscoverStartedForAllSubServices())
            {
                // Resetting before firing means a further finished event for the same run fails
                // the all-started check and is not forwarded again.
                ResetDiscoverStarted();
                FireDeviceDiscoveryFinished();
            }
        }

        private void ResetDiscoverStarted()
        {
            discoveryStarted.Clear();
            foreach(var service in discoveryServices)
            {
                discoveryStarted[service] = false;
            }
        }

        private bool DiscoverStartedForAllSubServices()
        {
            // An empty dictionary yields true.
            foreach (var service in discoveryStarted.Keys)
            {
                if (!discoveryStarted[service]) return false;
            }

            return true;
        }

        private void SetupEventHandlers(IEnumerable<IDeviceDiscoveryService> discoveryServices)
        {
            foreach (var service in discoveryServices)
            {
                service.DeviceDiscoveredEvent += HandleDeviceDiscoveredEvent;
                service.DiscoverFinished += HandleDiscoverFinished;
            }
        }

        private bool AnySubServiceStillDiscovering()
        {
            foreach(var service in discoveryServices)
            {
                if (service.IsDiscovering) return true;
            }
            return false;
        }

        private void FireDeviceDiscoveryFinished()
        {
            if (syncContext != null)
            {
                syncContext.Send(o => DiscoverFinished(this, EventArgs.Empty), null);
            }
            else
            {
                DiscoverFinished(this, EventArgs.Empty);
            }
        }
    }
}
