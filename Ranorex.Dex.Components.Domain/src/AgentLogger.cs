/*
 * Decorates an IAgent so that each property read, callback assignment and command runs inside a
 * scope opened by NewCtx from LoggerBase, then forwards to Inner unchanged. Each scope gets the
 * member name, either passed explicitly through Getter or Setter or left to the default, plus an
 * optional details string built from the arguments or result. Callbacks assigned through the
 * setters are passed through Wrap under their member name, and that result is stored on Inner.
 * Each scope is disposed as soon as Inner returns, so a caller's later enumeration of a returned
 * sequence happens outside it.
 */
using Ranorex.Dex.Common.Dto;
using Ranorex.Common.Time;
using Ranorex.Common.Types;
using Ranorex.Dex.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Dex.Components.Domain {
    internal class AgentLogger : Components.Domain.Common.LoggerBase<IAgent>, IAgent, IAgentControllerApi {
        public AgentLogger(IAgent inner) : base(inner) { }

        public Action<JobData> JobChanged {
            set {
                const string name = nameof(JobChanged);
                // The three callback setters share one pattern: the scope covers only the
                // assignment, and Inner receives Wrap's result rather than the caller's delegate.
                using (NewCtx(Setter(name)))
                    Inner.JobChanged = Wrap<JobData>(name, value);
            }
        }

        public Action<AgentData> AgentChanged {
            set {
                const string name = nameof(AgentChanged);
                using (NewCtx(Setter(name)))
                    Inner.AgentChanged = Wrap<AgentData>(name, value);
            }
        }

        public Action<Dex.Common.Types.Percentage, string> ExecutionProgressChanged {
            set {
                const string name = nameof(ExecutionProgressChanged);
                using (NewCtx(Setter(name)))
                    Inner.ExecutionProgressChanged = Wrap<Dex.Common.Types.Percentage, string>(name, value);
            }
        }

        public Opt<JobData> CurrentJob {
            get {
                // Inner.CurrentJob is read once to build the details text, giving "No Job" when
                // empty, and read again for the return value.
                var jobDetails = Inner.CurrentJob.Map(v => v.ToString()).UnwrapOr("No Job");
                using (NewCtx(Getter(nameof(CurrentJob)), jobDetails)) {
                    return Inner.CurrentJob;
                }
            }
        }
        public AgentData Info {
            get {
                using (NewCtx(Getter(nameof(Info)), $"{Inner.Info}"))
                    return Inner.Info;
            }
        }

        public IEnumerable<JobData> QueuedJobs {
            get {
                // Count() enumerates Inner.QueuedJobs once just for the details text; the same
                // sequence is then returned to the caller.
                using (NewCtx(Getter(nameof(QueuedJobs)), $"{Inner.QueuedJobs.Count()}")) {
                    return Inner.QueuedJobs;
                }
            }
        }
        public IEnumerable<IRemoteLogEntry> ActivityLog {
            get {
                using (NewCtx(Getter(nameof(ActivityLog)))) {
                    // No details are passed, so the scope carries only the getter name.
                    return Inner.ActivityLog;
                }
            }
        }
        public IFileStorage Files {
            get {
                using (NewCtx(Getter(nameof(Files)), "Request file access")) {
                    return Inner.Files;
                }
            }
        }

        public void AssignNewJob(JobData job) {
            // Only details are given, the job's ToString text, so the scope name comes from the
            // base class default. The other single-job commands follow the same shape.
            using (NewCtx(details: $"{job}")) {
                Inner.AssignNewJob(job);
            }
        }
        public void CancelJob(JobData job) {
            using (NewCtx(details: $"{job}")) {
                Inner.CancelJob(job);
            }
        }
        public void DeleteJob(JobData job) {
            using (NewCtx(details: $"{job}")) {
                Inner.DeleteJob(job);
            }
        }
        public void DeleteJobs(int[] ids) {
            // The ids are joined with commas for the details, so [3, 7] becomes "3,7".
            using (NewCtx(nameof(DeleteJob), $"{string.Join(",", ids)}")) {
                Inner.DeleteJobs(ids);
            }
        }
        public Opt<Dex.Common.Types.Progress.TestExeState> GetExeState(JobData job) {
            using (NewCtx(details: $"{job}")) {
                // The Opt result is returned as Inner produced it, empty or not.
                return Inner.GetExeState(job);
            }
        }
        public Opt<Dex.Common.Types.Progress.TestExeState> PauseJob(JobData job) {
            using (NewCtx(details: $"{job}")) {
                return Inner.PauseJob(job);
            }
        }
        public Opt<Dex.Common.Types.Progress.TestExeState> ResumeJob(JobData job) {
            using (NewCtx(details: $"{job}")) {
                return Inner.ResumeJob(job);
            }
        }
        public Opt<JobData> GetJobFromId(int id) {
            using (NewCtx(details: $"{id}")) {
                return Inner.GetJobFromId(id);
            }
        }
        public void ChangeDisplayName(string newName) {
            using (NewCtx(details: $"{newName}")) {
                Inner.ChangeDisplayName(newName);
            }
        }


        public IEnumerable<JobData> GetJobs(TimeSpan maxAge) {
            using (NewCtx(details: $"{maxAge}")) {
                return Inner.GetJobs(maxAge);
            }
        }
    }
}
