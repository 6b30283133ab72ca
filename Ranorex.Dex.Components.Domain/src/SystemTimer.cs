/*
 * Adapts System.Timers.Timer to ITimer: the TimeSpan interval becomes milliseconds, AutoReset and
 * Enabled pass straight through, and Dispose disposes the inner timer.
 */
using Ranorex.Common.Time;
using System;
using System.Timers;

namespace Ranorex.Dex.Components.Domain {

    internal class SystemTimer : ITimer, IDisposable {
        readonly Timer t;
        public SystemTimer(TimeSpan ts) : this(new Timer(ts.TotalMilliseconds)) { }
        SystemTimer(Timer t) {
            this.t = t;
            // Re-raises each tick with this wrapper as sender and empty args; the null check
            // ignores ticks that arrive while no handler is subscribed.
            this.t.Elapsed += (s, e) => this.Elapsed?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Elapsed;

        public bool AutoReset {
            get => t.AutoReset;
            set => t.AutoReset = value;
        }

        public bool Enabled {
            get => t.Enabled;
            set => t.Enabled = value;
        }

        public void Dispose() => t.Dispose();
    }
}
