using System;
using System.Threading.Tasks;

namespace Ranorex.Dex.Common.Time;

/// <summary>
/// Provides location independent time access.
/// All timezone settings are virtualized, i.e. regardless of where this code
/// is running, always the same time values are reported.
/// </summary>
public interface ITimeProvider
{
    /// <summary>
    /// Gets the current UTC time.
    /// </summary>
    DateTime UtcNow { get; }

    /// <summary>
    /// Gets the current local time.
    /// Uses a fixed timezone independent of location.
    /// </summary>
    DateTimeOffset Now { get; }

    /// <summary>
    /// Delays the execution of the calling task by <paramref name="dueTime"/>.
    /// </summary>
    Task Delay(TimeSpan dueTime, System.Threading.CancellationToken cancel);
}
