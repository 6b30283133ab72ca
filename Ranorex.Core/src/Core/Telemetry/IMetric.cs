/*
 * A single named numeric telemetry value with string properties that may be null.
 */
using System.Collections.Generic;

namespace Ranorex.Core.Telemetry
{
  internal interface IMetric
  {
    string Name { get; }
    double Value { get; }
    Dictionary<string,string>? Properties { get; }
  }
}
