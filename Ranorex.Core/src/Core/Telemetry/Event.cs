/*
 * Immutable telemetry event holding a name plus optional string properties and numeric metrics;
 * the dictionaries are stored as passed and stay null when omitted.
 */
using System.Collections.Generic;

using Ranorex.Contracts.Core.Telemetry;

namespace Ranorex.Core.Telemetry
{
    internal sealed class Event : IEvent
    {
        public Event(string name, Dictionary<string, string> properties = null, Dictionary<string, double> metrics = null)
        {
            Name = name;
            Properties = properties;
            Metrics = metrics;
        }

        public Dictionary<string, double> Metrics { get; }
        public string Name { get; }
        public Dictionary<string, string> Properties { get; }
    }
}
