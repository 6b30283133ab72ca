/*
 * Wraps the UTC clock and timer creation. ITimeSource creates ITimer instances, including a
 * non-reentrant kind, and callback-based IThreadingTimer instances. Their due time and period,
 * given in milliseconds or as a TimeSpan, can be changed later with Change.
 */
namespace Ranorex.Libs
{
    using System;
    using System.Threading;
    using System.Timers;

    internal interface IThreadingTimer : IDisposable
    {
        bool Change(
            int dueTime,
            int period);

        bool Change(
            TimeSpan dueTime,
            TimeSpan period);
    }

    internal interface ITimeSource
    {
        DateTime UtcNow { get; }

        ITimer CreateTimer(
            TimeSpan interval);

        ITimer CreateNonReentrantTimer(
            TimeSpan interval);

        IThreadingTimer CreateThreadingTimer(
            TimerCallback timerExpired,
            object state,
            int dueTime,
            int period);

        IThreadingTimer CreateThreadingTimer(
            TimerCallback timerExpired,
            object state,
            TimeSpan dueTime,
            TimeSpan period);
    }
}
