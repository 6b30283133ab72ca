/*
 * Disposable timer interface that raises System.Timers Elapsed events, can be started and stopped,
 * and can repeat.
 */
namespace Ranorex.Libs
{
    using System;
    using System.Timers;

    internal interface ITimer : IDisposable
    {
        bool AutoReset { get; set; }

        bool Enabled { get; set; }

        event ElapsedEventHandler Elapsed;

        void Start();

        void Stop();
    }
}
