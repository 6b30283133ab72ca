/*
 * Polls a remote agent once per second for new activity log entries and for the pause status of
 * the first Executing job in the given collection. New entries are forwarded in timestamp order
 * through OnNewEntries. OnNewStatus fires only when the pause status differs from the last one
 * seen, which starts as NotPaused. Start and Stop switch polling on and off, and Dispose ends it.
 */
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Time;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using static Ranorex.Dex.Infrastructure.RanorexLog;

namespace Ranorex.Dex.Components.Domain {

    internal sealed class RemoteActivityLog : IDisposable {
        private readonly IRemoteAgentApi api;
        private readonly ITimeProvider time = BaseServices.TimeProvider;
        private readonly Timer t;
        private DateTimeOffset lastEventTime;
        private IEnumerable<JobData> jobs;
        private PauseStatus lastStatus;
        /// <summary>
        /// Marked volatile because the timer handler reads it on a thread-pool thread while Start,
        /// Stop or Dispose set it.
        /// </summary>
        private volatile bool running;
        public Action<IList<IRemoteLogEntry>> OnNewEntries = delegate { };
        public Action<PauseStatus> OnNewStatus = delegate { };
        public RemoteActivityLog(IRemoteAgentApi api, IEnumerable<JobData> jobs) {
            this.api = api;
            this.jobs = jobs;
            // The first request asks only for entries after the construction time.
            this.lastEventTime = time.UtcNow;
            lastStatus = PauseStatus.NotPaused;
            // AutoReset is off and the handler restarts the timer in finally unless Stop or Dispose
            // came meanwhile, so polls never overlap even when a request is slow.
            t = new Timer(1000) {
                AutoReset = false,
            };
            t.Elapsed += T_Elapsed;
        }

        public void Start() { running = true; t.Start(); }
        public void Stop() { running = false; t.Stop(); }

        private async void T_Elapsed(object sender, ElapsedEventArgs e) {
            try {
                var activity = await api.GetNewLogEntriesAsync(lastEventTime);
                if (activity.Count > 0) {
                    // The timestamp of the last returned entry becomes the lower bound of the next
                    // request.
                    lastEventTime = activity.Last().Timestamp;
                    var nextActivity = activity.Cast<IRemoteLogEntry>();
                    OnNewEntries.Invoke(nextActivity.OrderBy(r => r.Timestamp).ToList());
                }
                JobData target;
                // This lock only serializes with other code that locks the same collection
                // instance.
                lock (jobs) {
                    target = jobs.FirstOrDefault(j => j.State == JobState.Executing);
                }
                if (target != null) {
                    var response = await api.GetStatusAsync(target);
                    if (response == null) {
                        // Returning here still passes through finally, so polling continues.
                        return;
                    }

                    if(lastStatus != response.PauseStatus) {
                        lastStatus = response.PauseStatus;
                        OnNewStatus.Invoke(lastStatus);
                    }
                    
                }
            } catch (Exception e_) {
                // The error is reported and the next poll is still scheduled.
                BackgroundTasks.Failed(e_, "RemoteActivityLog could not fetch entires.");
            } finally {
                if (running) {
                    t.Start();
                }
            }
        }

        public void Dispose() {
            running = false;
            t.Stop();
            t.Close();
        }
    }
}
