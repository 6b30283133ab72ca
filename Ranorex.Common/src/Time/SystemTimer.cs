using System;
using JetBrains.Annotations;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Time
{
    /// <summary>
    /// A timer that raises an event at user defined time intervals. This timer is intended to be used in threads.
    /// </summary>
    /// <seealso cref="System.Timers.Timer"/>
    [PublicAPI]
    public class SystemTimer : ITimer, IDisposable
    {
        /// <summary>
        /// The wrapped timer is owned by this instance and released by Dispose.
        /// </summary>
        private readonly System.Timers.Timer t;

        /// <summary>
        /// Creates an instance of System timer and take timer interval as parameter.
        /// </summary>
        /// <param name="ts">Time span between timer intervals (event handler executions).</param>
        public SystemTimer(TimeSpan ts) : this(new System.Timers.Timer(ts.TotalMilliseconds))
        {
        }

        private SystemTimer(System.Timers.Timer t)
        {
            this.t = t;
            // Re-raises the inner event with this wrapper as sender and empty args. Handlers run
            // on the inner timer's threads.
            this.t.Elapsed += (s, e) => Elapsed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs, when the System timer elapses.
        /// </summary>
        public event EventHandler Elapsed;

        /// <summary>
        /// Controls whether the ITimer should raise the Tick event once, or repeatedly.
        /// </summary>
        public bool AutoReset
        {
            get { return t.AutoReset; }
            set { t.AutoReset = value; }
        }

        /// <summary>
        /// Gets or sets value indicating whether the ITimer is enabled.
        /// </summary>
        public bool Enabled
        {
            get { return t.Enabled; }
            set { t.Enabled = value; }
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            t.Dispose();
        }
    }
}
