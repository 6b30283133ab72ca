using System;
using System.Threading;
using Ranorex.Common.Math;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Threading
{
    /// <summary>
    /// Provides information about an interval progress update.
    /// </summary>
    /// <typeparam name="T">Custom user info type.</typeparam>
    public sealed class IntervalProgressChangedEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public IntervalProgressChangedEventArgs(double value, T info, Name taskName)
        {
            Value = value;
            Info = info;
            TaskName = taskName;
        }

        /// <summary>
        /// The interval progress changed value.
        /// </summary>
        public double Value { get; }

        /// <summary>
        /// The interval progress user info. Use to report custom info if needed.
        /// </summary>
        public T Info { get; }

        /// <summary>
        /// The name of the task this event is reporting on.
        /// </summary>
        public Name TaskName { get; }
    }

    /// <summary>
    /// Provides a mechanism for interval progress updates.
    /// min and max always refers to the root interval. It can be treated
    /// just like a very long list of sub intervals.
    /// </summary>
    public class IntervalProgress<T> : System.Progress<IntervalProgressChangedEventArgs<T>>
    {
        /// <summary>
        /// The minimum progress value, that is 0 percent completed.
        /// </summary>
        public const double IntervalMin = 0.0;

        /// <summary>
        /// 100 percent completed.
        /// </summary>
        public const double IntervalMax = 1.0;

        /// <summary>
        /// Creates a interval progress instance at the root.
        /// </summary>
        public static IntervalProgress<T> CreateRootTask(Name taskName)
        {
            // The root covers 0 to 1 and has no parent, so its reports are not mapped any further.
            return new IntervalProgress<T>(taskName, CancellationToken.None, IntervalMin, IntervalMax, null);
        }

        /// <summary>
        /// Creates a interval progress instance at the root.
        /// </summary>
        public static IntervalProgress<T> CreateRootTask(Name taskName, CancellationToken cancellation)
        {
            return new IntervalProgress<T>(taskName, cancellation, IntervalMin, IntervalMax, null);
        }

        /// <summary>
        /// Creates an instance with the specified minimum and maximum values.
        /// </summary>
        /// <param name="taskName">he task name.</param>
        /// <param name="cancellationToken">The optional cancellation token.</param>
        /// <param name="min">Minimum interval.</param>
        /// <param name="max">Maximum interval.</param>
        /// <param name="parent">Parent interval progress instance.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="taskName"/> is <c>null</c>.</exception>
        private IntervalProgress(
            Name taskName,
            CancellationToken cancellationToken,
            double min,
            double max,
            IntervalProgress<T> parent
        )
        {
            TaskName = taskName.CheckNotNull(nameof(taskName));

            this.parent = parent;
            CancellationToken = cancellationToken;
            this.min = min;
            this.max = max;
        }

        private readonly IntervalProgress<T> parent;

        /// <summary>
        /// Get the <see cref="System.Threading.CancellationToken"/> which transports the cancellation request.
        /// </summary>
        public CancellationToken CancellationToken { get; }

        /// <summary>
        /// The last reported progress value.
        /// </summary>
        public double Value { get; private set; }

        /// <summary>
        /// The task name.
        /// </summary>
        public Name TaskName { get; }

        /// <summary>
        /// Generates a new sub interval based on the current user specified range.
        /// </summary>
        /// <remarks>
        /// Sub tasks must not overlap in capacity, sub task creation order must be the update order - otherwise
        /// an <see cref="ArgumentOutOfRangeException"/> is thrown. Repeated creation of sub tasks is
        /// allowed, each task needs a unique name.
        /// </remarks>
        /// <param name="taskName">The sub task name.</param>
        /// <param name="intervalMax">The sub interval maximum.</param>
        /// <returns>Sub interval progress instance.</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="taskName"/> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        ///  If <paramref name="intervalMax"/> is lower than last captured or larger than maximum interval.
        /// </exception>
        public IntervalProgress<T> CreateSubTask(Name taskName, double intervalMax)
        {
            // Sub-tasks take consecutive slices of this task's 0 to 1 range. Each new maximum must
            // be at least the previous one and at most 1, so they cannot overlap.
            if (intervalMax < previousSubIntervalMax || intervalMax > IntervalMax)
            {
                throw new ArgumentOutOfRangeException(nameof(intervalMax), string.Format(
                    "Interval max value '{0}' is invalid. It has to be greater than previous sub interval's value of '{1}' and '1.0'.",
                    intervalMax, previousSubIntervalMax));
            }

            // The new sub-task spans from the previous maximum to intervalMax and shares this
            // task's cancellation token.
            var task = new IntervalProgress<T>(taskName, CancellationToken, previousSubIntervalMax,
                intervalMax, this);
            // Moves the cursor forward, so the next sub-task begins where this one ends.
            previousSubIntervalMax = intervalMax;
            return task;
        }

        /// <summary>
        /// Reports a new value to the progress handler.
        /// </summary>
        /// <param name="value">The progress value. Must be 0 &lt;= value &lt;= 1.</param>
        /// <param name="info">The custom progress info.</param>
        public void Report(double value, T info)
        {
            Report(value, info, TaskName);
        }

        /// <summary>
        /// Reports a new value without custom progress info.
        /// </summary>
        /// <param name="value">The progress value. Must be 0 &lt;= value &lt;= 1.</param>
        public void Report(double value)
        {
            Report(value, default(T));
        }

        private readonly double max;
        private readonly double min;
        //restricts us to create all sub tasks sequentially in the correct order
        private double previousSubIntervalMax;

        private void Report(double value, T info, Name activeTaskName)
        {
            // Out-of-range values throw before any state changes or any parent is notified.
            value.CheckInRange(IntervalMin, IntervalMax, nameof(value));
            if (parent == null)
            {
                Value = value;
            }
            else
            {
                Value = value;
                // Maps the local value into this task's slice of the parent. For a slice from 0.2
                // to 0.6, a local value of 0.5 reports 0.4 to the parent, and this repeats up to
                // the root.
                parent.Report(MathEx.Interpolate(value, IntervalMin, IntervalMax, min, max), info, activeTaskName);
            }

            // Every level raises its own event with its own local value but the name of the task
            // that reported.
            OnReport(new IntervalProgressChangedEventArgs<T>(Value, info, activeTaskName));
        }
    }
}
