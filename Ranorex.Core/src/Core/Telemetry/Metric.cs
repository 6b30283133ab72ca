/*
 * Immutable named numeric measurement with optional string properties; the properties dictionary
 * is stored as passed and stays null when omitted.
 */
using System.Collections.Generic;

using Ranorex.Contracts.Core.Telemetry;

namespace Ranorex.Core.Telemetry
{
    internal class Metric : IMetric
    {
        public Metric(string name, double value, Dictionary<string, string> properties = null)
        {
            Name = name;
            Value = value;
            Properties = properties;
        }

        public string Name { get; }
        public double Value { get; }
        public Dictionary<string, string> Properties { get; }
    }
}
