using System.Runtime.CompilerServices;
using System.Timers;

namespace Ranorex.Common.Extensions {
    /// <summary>
    /// Extensions for <see cref="Timer"/> class.
    /// </summary>
    public static class TimerExtensions {
        /// <summary>
        /// Restarts the timer by disabling and enabling it again.
        /// </summary>
        /// <param name="timer">The timer.</param>
        public static void Reset(this Timer timer) {
            // Switching Enabled off and then on restarts the interval from now. On a stopped
            // timer, this also starts it.
            timer.Enabled = false;
            timer.Enabled = true;
        }
    }
}
