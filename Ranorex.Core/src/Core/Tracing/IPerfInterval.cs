using Ranorex.Core.Reporting;
using System;

namespace Ranorex.Core.Tracing
{
  /// <summary>
  /// represents an event that lasted a certain period of time
  /// </summary>
  public interface IPerfInterval
  {
    /// <summary>
    /// Gets the elapsed ms.
    /// </summary>
    int ElapsedMs { get; }

    /// <summary>
    /// Gets the event start.
    /// </summary>
    DateTimeOffset EventStart { get; }

    /// <summary>
    /// Gets the related activity.
    /// </summary>
    Activity RelatedActivity { get; }
  }
  
}
