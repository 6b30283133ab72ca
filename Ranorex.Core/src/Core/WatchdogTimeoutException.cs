using System;

namespace Ranorex.Core;

/// <summary>
/// Exception indicating a timeout in the watchdog. Will add 'state' property for retrieving
/// the state set using StartWatching(object state) to the timed out StopWatch.
/// </summary>
/// <seealso cref="System.Exception" />
class WatchdogTimeoutException : Exception
{
    /// <summary>
    /// Gets the state object provided in StartWatching(object state).
    /// Can be null and is of type object. This property represents a strong reference.
    /// </summary>
    public object? State { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="WatchdogTimeoutException"/> class.
    /// </summary>
    /// <param name="state">The state provided as argument to StartWatching(object state)
    /// in the timed out StopWatch. Can be null and is of type object.
    /// This parameter represents a strong reference.</param>
    public WatchdogTimeoutException(object? state) : base("Watchdog timeout reached.")
    {
        State = state;
    }
}
