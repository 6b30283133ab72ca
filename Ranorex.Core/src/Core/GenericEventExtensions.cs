/*
 * Converts a generic telemetry event into an Event of kind "GENERIC". ToEvent builds a dictionary
 * of custom dimensions holding the event name plus each optional field that has a value. Two
 * AddIfNotNull overloads do the filtering: nullable ints are written as invariant-culture text,
 * and strings are skipped when null or empty.
 */
using System.Collections.Generic;
using System.Globalization;
using Ranorex.Core.Telemetry;

namespace Ranorex.Core
{
  internal static class GenericEventExtensions
  {
    public static IEvent ToEvent(this Contracts.Core.Telemetry.GenericEvent genericEvent)
    {
      // EventName is added unconditionally, even when null or empty, unlike every other field.
      var customDim = new Dictionary<string, string> { { "EventName", genericEvent.EventName } };
      AddIfNotNull(customDim, "Trigger", genericEvent.Trigger);
      AddIfNotNull(customDim, "Value", genericEvent.Value);
      AddIfNotNull(customDim, "Parameter1", genericEvent.Param1);
      AddIfNotNull(customDim, "Parameter2", genericEvent.Param2);
      AddIfNotNull(customDim, "Parameter3", genericEvent.Param3);
      AddIfNotNull(customDim, "Parameter4", genericEvent.Param4);
      AddIfNotNull(customDim, "Parameter5", genericEvent.Param5);
      AddIfNotNull(customDim, "Parameter6", genericEvent.Param6);
      AddIfNotNull(customDim, "Parameter7", genericEvent.Param7);
      AddIfNotNull(customDim, "Parameter8", genericEvent.Param8);
      AddIfNotNull(customDim, "Parameter9", genericEvent.Param9);
      AddIfNotNull(customDim, "Parameter10", genericEvent.Param10);
      AddIfNotNull(customDim, "Metadata", genericEvent.Metadata);
      return new Event("GENERIC", customDim);
    }

    private static void AddIfNotNull(IDictionary<string, string> d, string v, int? param)
    {
      if (param != null)
      {
        // The invariant culture keeps a value such as 1234 as "1234" whatever the machine's
        // locale, so grouping separators cannot appear.
        d.Add(v, param.Value.ToString(CultureInfo.InvariantCulture));
      }
    }

    private static void AddIfNotNull(IDictionary<string, string> d, string v, string param)
    {
      if (!string.IsNullOrEmpty(param))
      {
        d.Add(v, param);
      }
    }
  }
}
