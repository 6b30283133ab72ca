/*
 * Keeps one timer per WebDriver endpoint, created by the injected factory with a 3-second
 * interval. Each tick calls the endpoint's TryUpdate inside a performance scope. Endpoints are
 * keyed by their Id, so two instances with the same Id count as one entry. Removing an endpoint
 * disposes its timer before the entry is deleted. The concurrent dictionary lets endpoints be
 * added and removed from different threads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Timers;

using Ranorex.Common;
using Ranorex.Common.Data;
using Ranorex.Common.Validation;
using Ranorex.Core.Remote;
using Ranorex.Libs;
using Ranorex.Libs.PerformanceLogger;

namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// An update scheduler that adds endpoints and runs an update
    /// task on a fixed interval.
    /// </summary>
    internal sealed class EndpointUpdateScheduler : IEndpointUpdateScheduler
    {
        public EndpointUpdateScheduler(Func<TimeSpan, ITimer> timerCreator)
        {
            this.timerCreator = timerCreator.CheckNotNull(nameof(timerCreator));
        }

        public void AddEndpoint(IWebDriverEndpoint endpoint)
        {
            endpoint.CheckNotNull(nameof(endpoint));

            var timer = timerCreator(EndpointUpdateInterval);

            timer.Elapsed += (s, e) => UpdateEndpoint(endpoint);
            // IDictionary.Add throws for an Id that is already present. That happens before Start,
            // so a duplicate never gets a second running timer.
            endpoints.Add(endpoint, timer);
            timer.Start();

            logger.Trace($"Added endpoint '{endpoint}' to update scheduler.");
        }

        public bool RemoveEndpoint(IWebDriverEndpoint endpoint)
        {
            endpoint.CheckNotNull(nameof(endpoint));

            if (endpoints.TryGetValue(endpoint, out var timer))
            {
                // Disposing first stops further ticks for this endpoint before the entry
                // disappears.
                timer.Dispose();
                logger.Trace($"Removed endpoint '{endpoint}' from update scheduler.");
                return endpoints.Remove(endpoint);
            }

            return false;
        }

        private readonly Func<TimeSpan, ITimer> timerCreator;
        /// <summary>
        /// Endpoints are compared by Id alone, so a different instance with the same Id can remove
        /// an entry.
        /// </summary>
        private readonly IDictionary<IWebDriverEndpoint, ITimer> endpoints = new ConcurrentDictionary<IWebDriverEndpoint, ITimer>(
            new KeyEqualityComparer<IWebDriverEndpoint, Guid>(e => e.Id));
        private static readonly TimeSpan EndpointUpdateInterval = TimeSpan.FromSeconds(3);
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Runs on the timer's thread, once per elapsed interval.
        /// </summary>
        private void UpdateEndpoint(IWebDriverEndpoint endpoint)
        {
            using (Performance.ThreadScope(60, "Update WebDriver endpoint",
                _ => this.GetType().Name))
            {
                endpoint.TryUpdate();
            }
        }
    }
}
