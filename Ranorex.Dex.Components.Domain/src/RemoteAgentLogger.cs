/*
 * Wraps an IRemoteAgent and forwards every member to Inner inside a NewCtx scope from LoggerBase.
 * Each scope gets the member name, or Getter() and Setter() for properties, plus a detail text.
 * The detail text is computed before the scope opens. Task-returning methods hand back Inner's
 * task unawaited, so each scope ends when the call returns its task, not when the operation
 * completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Time;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.Domain.Common;

namespace Ranorex.Dex.Components.Domain
{
    internal class RemoteAgentLogger : LoggerBase<IRemoteAgent>, IRemoteAgent, IDisposable
    {
        public RemoteAgentLogger(IRemoteAgent inner)
            : base(inner)
        {
        }

        public AgentData Data
        {
            get
            {
                // Reads Inner.Data twice, once for the detail text and once for the result.
                // ToStringOrNullText covers the null that exists before the first update.
                using (NewCtx(Getter(), ToStringOrNullText(Inner.Data)))
                {
                    return Inner.Data;
                }
            }
        }

        public EventHandler<EventArgs> DataChanged
        {
            get
            {
                // Event handler accessors pass an empty detail text.
                using (NewCtx(Getter(), string.Empty))
                {
                    return Inner.DataChanged;
                }
            }

            set
            {
                using (NewCtx(Setter(), string.Empty))
                {
                    Inner.DataChanged = value;
                }
            }
        }

        public EventHandler<ActivityLogEventArgs> NewLogEntries
        {
            get
            {
                using (NewCtx(Getter(), string.Empty))
                {
                    return Inner.NewLogEntries;
                }
            }

            set
            {
                using (NewCtx(Setter(), string.Empty))
                {
                    Inner.NewLogEntries = value;
                }
            }
        }

        public EventHandler<StatusEventArgs> NewStatus
        {
            get
            {
                using (NewCtx(Getter(), string.Empty))
                {
                    return Inner.NewStatus;
                }
            }

            set
            {
                using (NewCtx(Setter(), string.Empty))
                {
                    Inner.NewStatus = value;
                }
            }
        }
        
        public IRemoteAgentApiErrorState ErrorState
        {
            get
            {
                using (NewCtx(Getter(), string.Empty))
                {
                    return Inner.ErrorState;
                }
            }
        }

        public Uri Uri
        {
            get
            {
                // The detail text is the agent Uri as a string.
                using (NewCtx(Getter(), Inner.Uri.ToString()))
                {
                    return Inner.Uri;
                }
            }
        }

        public List<JobData> Jobs
        {
            get
            {
                // The detail text is the job count, and the live list from Inner is returned, not
                // a copy.
                using (StopwatchContext ctx = NewCtx(Getter(), Inner.Jobs.Count().ToString()))
                {
                    return Inner.Jobs;
                }
            }
        }

        public TimeSpan MaxJobAge
        {
            get
            {
                // The detail text is the current age window as TimeSpan text.
                using (StopwatchContext ctx = NewCtx(Getter(), Inner.MaxJobAge.ToString()))
                {
                    return Inner.MaxJobAge;
                }
            }
        }

        public IRemoteFileStorage Files
        {
            get
            {
                // Uses a fixed detail text instead of describing the storage.
                using (NewCtx(Getter(), "Request file access"))
                {
                    return Inner.Files;
                }
            }
        }

        public Task CancelJobAsync(JobData job)
        {
            // The job's ToString() becomes the detail text, and the same applies to the other
            // single-job methods below.
            using (NewCtx("CancelJobAsync", job.ToString()))
            {
                return Inner.CancelJobAsync(job);
            }
        }

        public Task ChangeMaxJobAge(TimeSpan age)
        {
            // The requested age is logged whether or not Inner actually widens its window.
            using (NewCtx("ChangeMaxJobAge", age.ToString()))
            {
                return Inner.ChangeMaxJobAge(age);
            }
        }

        public void Dispose()
        {
            using (NewCtx("Dispose", string.Empty))
            {
                // The scope wraps Inner's synchronous Dispose, so it covers the whole teardown.
                Inner.Dispose();
            }
        }

        public Task<JobData> IssueJobAsync(JobData job)
        {
            using (NewCtx("IssueJobAsync", job.ToString()))
            {
                return Inner.IssueJobAsync(job);
            }
        }

        public Task DeleteJobAsync(JobData job)
        {
            using (NewCtx("DeleteJobAsync", job.ToString()))
            {
                return Inner.DeleteJobAsync(job);
            }
        }

        public Task DeleteJobsAsync(IEnumerable<JobData> jobs)
        {
            // The jobs are copied into an array once, and Inner receives that array. The detail
            // text joins the job Ids with commas, so Ids 3 and 7 give "3,7".
            var arr = jobs.ToArray();
            using (NewCtx("DeleteJobsAsync", string.Join(",", jobs.Select(x => x.Id)))) {
                return Inner.DeleteJobsAsync(arr);
            }
        }
        
        public Task UpdateAsync()
        {
            using (NewCtx("UpdateAsync", string.Empty)) {
                // The scope ends when Inner returns its task, before the refresh finishes.
                return Inner.UpdateAsync();
            }
        }

        public Task PauseJobAsync(JobData job)
        {
            using (NewCtx("PauseJobAsync", job.ToString())) {
                return Inner.PauseJobAsync(job);
            }
        }

        public Task ResumeJobAsync(JobData job)
        {
            using (NewCtx("ResumeJobAsync", job.ToString())) {
                return Inner.ResumeJobAsync(job);
            }
        }

        /// <summary>
        /// Turns a missing snapshot into the text "(null)".
        /// </summary>
        static string ToStringOrNullText(AgentData data) => data == null ? "(null)" : data.ToString();
    }
}
