using JetBrains.Annotations;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Time
{
    /// <summary>
    /// Provides extension methods for <see cref="ITimer"/>.
    /// </summary>
    [PublicAPI]
    public static class ITimerExtensions
    {
        /// <summary>
        /// Begins counting down the time..
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Thrown if the timer has been
        /// disposed before.</exception>
        /// <exception cref="System.ArgumentNullException">If the timer is <c>null</c>.</exception>
        public static void Start(this ITimer timer)
        {
            // Start and Stop only set Enabled; checking the timer for null first gives
            // ArgumentNullException instead of NullReferenceException.
            timer.CheckNotNull(nameof(timer)).Enabled = true;
        }

        /// <summary>
        /// Stops the timer.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">If the timer is <c>null</c>.</exception>
        public static void Stop(this ITimer timer)
        {
            timer.CheckNotNull(nameof(timer)).Enabled = false;
        }
    }
}
