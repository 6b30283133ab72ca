using System;

namespace Ranorex.Dex.Common.Time;

/// <summary>
/// Abstract interface for a ticking event source.
/// </summary>
public interface ITicker {

    /// <summary>
    /// Start ticking (if it isn't already). All subscribers can
    /// expect to receive ticks at the specified fixed rate.
    /// </summary>
    void Start ();

    /// <summary>
    /// Stops ticking, nobody will receive ticks anymore.
    /// </summary>
    void Stop ();

    /// <summary>
    /// Tick event for subscribers.
    /// </summary>
    event EventHandler Tick;
}
