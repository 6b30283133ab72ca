/*
 * Tracks exceptions directly and metrics or events through factory delegates, and exposes core
 * event telemetry.
 */
using System;
using Ranorex.Contracts.Core.Telemetry;

namespace Ranorex.Core.Telemetry
{
  internal interface ITelemetryClient
  {
    void Track( Func<IMetric> metricCreator );
    void Track( Func<IEvent> eventCreator );
    void Track( Exception exc );
    ICoreEventTelemetry CoreEvents { get; }
  }
}
