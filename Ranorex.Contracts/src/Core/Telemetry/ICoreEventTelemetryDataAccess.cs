/*
 * Exposes string-keyed telemetry counts plus a write-only change callback.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Contracts.Core.Telemetry
{
    internal interface ICoreEventTelemetryDataAccess
    {
        IDictionary<string, int> Data { get; }
        Action OnDataChanged { set; }
    }
}
