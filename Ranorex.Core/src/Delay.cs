using System;
using System.Collections.Generic;
using Ranorex.Core.Recorder;
using Ranorex.Core.Reporting;
using Ranorex.Core.Tracing;
using Ranorex.Libs.Threading;

namespace Ranorex {
    /// <summary>
    /// Provides methods for different wait strategies (similar to Thread.Sleep).
    /// </summary>
    public static class Delay {
        
        private static double speedFactor = 1;
        
        /// <summary>
        /// Gets or sets a factor that all subsequently used delays should be multiplied with.
        /// Speeds-up the playback (factor &lt; 1) or slows it down.
        /// </summary>
        public static double SpeedFactor {
            get {
                return speedFactor;
            }
            set {
                if (value < 0.0) {
                    throw new ArgumentOutOfRangeException("value", "must not be negative.");
                } else if (Double.IsNaN(value) || Double.IsNegativeInfinity(value)) {
                    throw new ArgumentOutOfRangeException("value", "must not be NaN or negative infinity.");
                }
                speedFactor = value;
            }
        }

        /// <summary>
        /// Pauses the current thread for the amount of specified milliseconds.
        /// </summary>
        public static void Ms(int milliseconds) {
            Milliseconds(milliseconds);
        }

        /// <summary>
        /// Pauses the current thread for the amount of specified milliseconds.
        /// </summary>
        /// <param name="milliseconds">The amount of milliseconds for waiting.</param>
        /// <param name="scaleBySpeedFactor">true, to take global playback <see cref="Delay.SpeedFactor"/> into account.</param>
        public static void Ms(int milliseconds, bool scaleBySpeedFactor) {
            Milliseconds(milliseconds, scaleBySpeedFactor);
        }

        /// <summary>
        /// Pauses the current thread for the amount of specified milliseconds.
        /// </summary>
        public static void Milliseconds(int milliseconds) {
            Milliseconds(milliseconds, true);
        }

        /// <summary>
        /// Pauses the current thread for the amount of specified milliseconds.
        /// </summary>
        /// <param name="milliseconds">The amount of milliseconds for waiting.</param>
        /// <param name="scaleBySpeedFactor">true, to take global playback <see cref="Delay.SpeedFactor"/> into account.</param>
        public static void Milliseconds(int milliseconds, bool scaleBySpeedFactor) {
            if(scaleBySpeedFactor) {
                if(speedFactor <= 0.0 || Double.IsPositiveInfinity(speedFactor)) {
                    return;
                } else {
                    milliseconds = (int)(milliseconds / speedFactor);
                }
            }

            var attrs = new Dictionary<string, string>() { { "timeout", milliseconds.ToString() } };
            Core.Reporting.TestReport.AppendReportItem(ReportLevel.Info, "Delay", "Waiting for " + milliseconds + "ms.", true, attrs, true);

            using(new PerfTimerContext()) {
                
                if(milliseconds < 100) {
                    ThreadOps.TracedSleep(milliseconds);
                }
                else {
                    // we are not leaving this function to early with SkipRequested because the caller is inside a WaitUntil()
                    // and will throw an SkipException on his own or whoever is running it will catch the skip. Sleep regardless.
                    using(var skip = Core.SkipScope.Create()) {
                        IPauseResumeService pauseService = PauseResumeServiceFactory.GetPauseResumeService();
                        var timer = Core.SafeWatch.StartNew();
                        while(!skip.SkipRequested && timer.ElapsedMilliseconds < milliseconds) {
                            var timeSpent = pauseService.EnterPauseSection();
                            milliseconds += (int)Math.Ceiling(timeSpent.TotalMilliseconds);
                            ThreadOps.TracedSleep(10);
                        }
                    }
                }
            }

            if(PerfTimerContext.LatestInterval.ElapsedMs > 0)
                PerfTracing.TraceMisc(PerfTimerContext.LatestInterval, "fixed-delay", string.Empty);
        }

        /// <summary>
        /// Pauses the current thread for the amount of specified seconds.
        /// </summary>
        public static void Seconds(double seconds) {
            Seconds(seconds, true);
        }

        /// <summary>
        /// Pauses the current thread for the amount of specified seconds.
        /// </summary>
        /// <param name="seconds">The amount of seconds for waiting.</param>
        /// <param name="scaleBySpeedFactor">true, to take global playback <see cref="Delay.SpeedFactor"/> into account.</param>
        public static void Seconds(double seconds, bool scaleBySpeedFactor) {
            Milliseconds((int)(seconds * 1000), scaleBySpeedFactor);
        }

        /// <summary>
        /// Pauses the current thread for the amount of specified duration.
        /// </summary>
        /// <param name="duration">The amount of time for waiting.</param>
        public static void Duration(Duration duration) {
            Duration(duration, true);
        }

        /// <summary>
        /// Pauses the current thread for the amount of specified duration.
        /// </summary>
        /// <param name="duration">The amount of time for waiting.</param>
        /// <param name="scaleBySpeedFactor">true, to take global playback <see cref="Delay.SpeedFactor"/> into account.</param>
        public static void Duration(Duration duration, bool scaleBySpeedFactor) {
            Milliseconds(duration.Milliseconds, scaleBySpeedFactor);
        }
    }
}
