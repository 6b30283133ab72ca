/*
 * A named telemetry event with string properties and numeric metrics, both of which may be null.
 */
using System.Collections.Generic;

namespace Ranorex.Core.Telemetry
{
  internal interface IEvent
  {
    string Name { get; }
    Dictionary<string,string>? Properties { get; }
    Dictionary<string,double>? Metrics { get; }
  }
}
