/*
 * Telemetry client that accepts every call and discards it. Flush and all three Track overloads do
 * nothing, and the creator delegates are never invoked.
 */
namespace Ranorex.Core
{
    using System;
    using Ranorex.Contracts.Core.Telemetry;
    using Ranorex.Core.Telemetry;

    internal class NoTelemetry : ITelemetryClient
    {
        public void Flush()
        {
        }

        /// <summary>
        /// Each client creates one NoCoreEventTelemetry instance at construction.
        /// </summary>
        public ICoreEventTelemetry CoreEvents { get; } = new NoCoreEventTelemetry();

        public void Track(Exception exc)
        {
        }

        public void Track(Func<IEvent> eventCreator)
        {
        }

        public void Track(Func<IMetric> metricCreator)
        {
        }
    }
}
