/*
 * Exposes a sequence of string entries and maps each log line to a returned string.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Core.Remoting.RecordItems
{
  internal interface ICustomDeviceSelectionEntry
  {
    IEnumerable<String> DynamicEntries { get; }
    String PostProcessLog(String logLine);
  }
}
