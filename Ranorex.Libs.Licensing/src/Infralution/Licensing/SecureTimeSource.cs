/*
 * Guards the local UTC clock against drifting away from the license server's time. The constructor
 * hooks a timer and starts one synchronization on a background task. Each synchronization records
 * the last server time, the absolute gap in hours to the local clock, and a count of consecutive
 * failures. UtcNow checks those three values through Valid and hands out the local time only while
 * they pass, returning DateTime.MaxValue otherwise.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Ranorex.Common;
using Ranorex.Common.Time;

namespace Infralution.Licensing
{
    /// <summary>
    /// Clock that returns the local time only while it agrees with the time reported by the license server.
    /// </summary>
    internal sealed class SecureTimeSource : IClock
    {
        #region Constants and Fields

        /// <summary>
        /// Ten consecutive failed synchronizations make the clock invalid; any successful
        /// synchronization resets the count to zero.
        /// </summary>
        private const int MaxServerTimeRetries = 10;
        /// <summary>
        /// Measured in hours, since it is compared with the TotalHours of the server-to-local gap.
        /// </summary>
        private const double MaxTimeDeviation = 24;
        private static readonly TimeSpan SynchronizationIntervall = TimeSpan.FromHours(1);

        private readonly ITimer timer;
        private readonly IClock serverTimeSource;
        private readonly IClock localTimeSource;

        private int serverTimeRetries;
        private double timeDeviation;
        private DateTime? lastServerUtc;

        #endregion

        #region Construction

        public SecureTimeSource()
            : this(new SystemTimer(SynchronizationIntervall), ServerTimeSource.Instance, Clock.Instance)
        {
        }

        internal SecureTimeSource(ITimer timer, IClock serverTimeSource, IClock localTimeSource)
        {
            this.timer = timer;
            this.serverTimeSource = serverTimeSource;
            this.localTimeSource = localTimeSource;
            this.timer.Elapsed += Timer_Elapsed;
            this.timer.Start();
            // The first check runs at once on a thread pool task instead of waiting for the first
            // timer tick, so the constructor does not wait for the server call.
            Task.Run(() => SynchronizeTime());
        }

        #endregion

        #region Properties

        public DateTime UtcNow
        {
            get
            {
                // An invalid clock reports DateTime.MaxValue instead of throwing.
                if (!Valid)
                    return DateTime.MaxValue;
                
                return localTimeSource.UtcNow;
            }
        }

        public DateTime LocalNow
        {
            get { throw new NotSupportedException("Local time is not provided by this clock."); }
        }

        private bool Valid
        {
            get
            {
                // Ten or more failed synchronizations fail
                if (serverTimeRetries >= MaxServerTimeRetries)
                    return false;

                // More than 24 hours deviation fails
                if (timeDeviation > MaxTimeDeviation)
                    return false;

                // Current time might be ok, but earlier than one that was believed to be valid because
                // we got it from the server.
                if (lastServerUtc.HasValue)
                    if (lastServerUtc.Value.Date > localTimeSource.UtcNow.Date)
                        return false;

                return true;
            }
        }

        #endregion

        #region Implementation

        private void Timer_Elapsed(object sender, EventArgs e)
        {
            SynchronizeTime();
        }

        private void SynchronizeTime()
        {
            try
            {
                var localUtcBefore = localTimeSource.UtcNow;
                lastServerUtc = serverTimeSource.UtcNow;

                // Example: a local time of 10:00 and a server time of 12:30 give 2.5 hours, which
                // passes; a server two full days ahead gives 48, which fails Valid.
                timeDeviation = Math.Abs(lastServerUtc.Value.Subtract(localUtcBefore).TotalHours);
                serverTimeRetries = 0;
            }
            catch (Exception)
            {
                // A failure clears the last server time and the deviation, so the clock stays
                // valid on local time alone until ten failures occur in a row.
                lastServerUtc = null;
                timeDeviation = 0;
                serverTimeRetries++;
            }
        }

        #endregion
    }
}
