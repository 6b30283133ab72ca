/*
 * Keeps the locally stored agent record and its jobs in step with an execution agent that actually
 * runs the jobs. Every store access opens its own short-lived context through StoreOperation. Job
 * and agent changes raised by the execution agent are persisted first, then passed to the
 * JobChanged and AgentChanged callbacks and noted in the activity log. During construction,
 * leftover executing or queued jobs are canceled and the agent is reset to Idle before the
 * execution agent is created.
 */
using Ranorex.Common.Network;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Time;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.TestExecution;
using Ranorex.Dex.LocalStorage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Dex.Components.Domain {

    using static GenericValidationExtensions;
    using static BaseServices;

    internal sealed class Agent : IAgent, IAgentControllerApi {
        private readonly ILocalStorageContextFactory store;
        private readonly IExecutionAgent executionAgent;
        private readonly IAgentMetadata metadata;
        private readonly IAgentActivityLog activityLog;

        public IEnumerable<IRemoteLogEntry> ActivityLog => activityLog.Entries;

        /// <summary>
        /// Returns a list copy, so callers can enumerate without touching the execution agent's
        /// queue. The null check matters because the constructor reads Info, which reads this
        /// property, before executionAgent is assigned.
        /// </summary>
        public IEnumerable<JobData> QueuedJobs =>
            executionAgent != null ? executionAgent.QueuedJobs.ToList() : new List<JobData>();

        public Opt<JobData> CurrentJob =>
            executionAgent != null ? executionAgent.CurrentJob : Opt<JobData>.None;

        public IFileStorage Files { get; }

        /// <summary>
        /// The callbacks start as empty delegates, so they can be invoked without null checks when
        /// no listener has been set.
        /// </summary>
        public Action<JobData> JobChanged { private get; set; } =
            delegate { };

        public Action<AgentData> AgentChanged { private get; set; } =
            delegate { };

        public Action<Percentage, string> ExecutionProgressChanged { private get; set; } =
            delegate { };

        private readonly INetworkService network = Network;

        public Agent(IExecutionAgentFactory fac, ILocalStorageContextFactory store, IFileStorage files,
            IAgentMetadata metadata) {
            activityLog = new AgentActivityLog(500);
            this.store = store.CheckNotNull(nameof(store));
            Files = files.CheckNotNull(nameof(files));
            // This runs before the execution agent exists, so jobs left as Executing or Queued are
            // canceled before any new execution can start.
            RepairInvalidAgentState();
            // metadata must be assigned before the Create call below, because Create receives Info
            // and Info calls metadata.Fetch.
            this.metadata = metadata.CheckNotNull(nameof(metadata));
            executionAgent = fac.CheckNotNull(nameof(fac))
                .Create(Info, files);
            // The execution agent reports through these handlers, which store each change before
            // notifying this class's own listeners.
            executionAgent.JobChanged = j => JobChangedInternal(j);
            executionAgent.AgentChanged = a => AgentChangedInternal(a);
            executionAgent.ExecutionProgressChanged = OnExecutionProgress;
        }

        /// <summary>
        /// Forces the stored state to Idle and sets Name to the current host name, writing the
        /// agent only when one of these differed. Each job still Executing or Queued is saved as
        /// Canceled with the shutdown cancel result.
        /// </summary>
        private void RepairInvalidAgentState() {
            StoreOperation(ctx => {
                PlainAgentData data = ctx.Agent;
                var changed_repaired = false;
                if (data.State != AgentState.Idle) {
                    data.State = AgentState.Idle;
                    changed_repaired = true;
                }
                if (data.Name != network.HostName.Value) {
                    data.Name = network.HostName.Value;
                    changed_repaired = true;
                }
                // ToList materializes each query first, so the updates do not run while the query
                // result is still being enumerated.
                ctx.GetJobsByState(JobState.Executing).ToList().ForEach(j => SetJobToCanceled(ctx, j));
                ctx.GetJobsByState(JobState.Queued).ToList().ForEach(j => SetJobToCanceled(ctx, j));
                if (changed_repaired) {
                    ctx.UpdateAgent(data);
                }
            });
        }

        private static void SetJobToCanceled(ILocalStorageContext ctx, JobData j) {
            j.State = JobState.Canceled;
            j.Result = Result.ShutdownCancelResult().ToDatatransferObject();
            ctx.UpdateJob(j);
        }

        /// <summary>
        /// Builds a snapshot from the stored agent plus freshly fetched metadata. ActiveJobs counts
        /// the queued jobs plus the running one: two queued and one running gives "3". With no
        /// current job, the current-job keys are removed so stale values do not linger.
        /// </summary>
        public AgentData Info =>
            StoreOperation(ctx => {
                PlainAgentData data = ctx.Agent;
                data.Metadata = metadata.Fetch();
                var al_count = QueuedJobs.Count();
                if (CurrentJob.HasValue) {
                    data.Metadata[MetadataKeys.CurrentJobKey] = CurrentJob.Value.DisplayName;
                    data.Metadata[MetadataKeys.CurrentJobIssuerKey] = CurrentJob.Value.Issuer;
                    al_count += 1;
                } else {
                    RemoveKey(data, MetadataKeys.CurrentJobKey);
                    RemoveKey(data, MetadataKeys.CurrentJobIssuerKey);
                }
                data.Metadata[MetadataKeys.ActiveJobsKey] = al_count.ToString();
                return data.ToData();
            });

        /// <summary>
        /// The job is stored first, and the copy returned by CreateJob is the one signaled and
        /// queued. Listeners therefore see it before the execution agent can start it.
        /// </summary>
        public void AssignNewJob(JobData job) {
            JobData abstractedJob = StoreOperation(ctx => ctx.CreateJob(job));
            SignalJobChanged(abstractedJob);
            executionAgent.AddJob(abstractedJob);
        }

        /// <summary>
        /// The comparison relies on the JobState order: any state after Executing counts as
        /// finished and is rejected.
        /// </summary>
        public void CancelJob(JobData j) {
            if (j.State > JobState.Executing) {
                throw new InvalidOperationException($"Failed to cancel job {j.ToString()}. Job already executed or canceled.");
            }
            executionAgent.CancelJob(j);
        }

        public void DeleteJob(JobData j) {
            if (j.State == JobState.Executing) {
                throw new InvalidOperationException($"Failed to delete job {j.ToString()}. Job is already executing. Please cancel execution first.");
            }
            StoreOperation(ctx => {
                DeleteJobOperation(j, ctx);
            });

            Send(Message.JobsChanged);
        }

        /// <summary>
        /// Ids without a stored job, and jobs currently Executing, are skipped without an error.
        /// All deletions share one store context, and a single JobsChanged entry is written at the
        /// end.
        /// </summary>
        public void DeleteJobs(int[] ids) {
            var jobs = ids.Select(id => GetJobFromId(id)).Where(job => job.HasValue).Select(job => job.Value)
                .Where(job => !(job.State == JobState.Executing)).ToList();
            StoreOperation(ctx => {
                jobs.ForEach(j => DeleteJobOperation(j, ctx));
            });
            Send(Message.JobsChanged);
        }

        public Opt<TestExeState> GetExeState(JobData job) =>
            executionAgent.GetStateFromJob(job);

        public Opt<TestExeState> PauseJob(JobData job) {
            if (job.State > JobState.Executing) {
                throw new InvalidOperationException($"Failed to pause the job '{job}'. It has been already executed or canceled.");
            }
            return executionAgent.PauseJob(job);
        }
        public Opt<TestExeState> ResumeJob(JobData job) {
            if (job.State > JobState.Executing) {
                throw new InvalidOperationException($"Failed to resume the job '{job}'. It has been already executed or canceled.");
            }
            return executionAgent.ResumeJob(job);
        }

        public IEnumerable<JobData> GetJobs(TimeSpan maxAge) =>
            StoreOperation(ctx => ctx.GetJobsByAge(maxAge));

        public Opt<JobData> GetJobFromId(int id) =>
                StoreOperation(ctx => ctx.GetJobFromId(id));

        /// <summary>
        /// The trimmed name goes onto a mutable copy of Info, which is handed to the execution
        /// agent so its later AgentChanged reports carry the new name. The copy is then persisted
        /// and announced through AgentChangedInternal.
        /// </summary>
        public void ChangeDisplayName(string newName) {
            if (string.IsNullOrWhiteSpace(newName)) {
                throw new ArgumentException("Invalid agent name.");
            }
            var trimmed = new Name(newName.Trim());
            var agentData = ((IDto<AgentData, PlainAgentData, MutableAgentData>)Info).ToMutable();
            agentData.DisplayName = trimmed;

            executionAgent.Data = agentData;
            AgentChangedInternal(agentData);
        }

        private static void RemoveKey(PlainAgentData a, string k) {
            if (a.Metadata.ContainsKey(k)) {
                a.Metadata.Remove(k);
            }
        }
        private void OnExecutionProgress(Percentage p, string v) {
            activityLog.Add(ActivityCategory.Execution, v);
            ExecutionProgressChanged.Invoke(p, v);
        }
        private void AgentChangedInternal(AgentData a) {
            StoreOperation(ctx => {
                ctx.UpdateAgent(((IDto<AgentData, PlainAgentData, MutableAgentData>)a).ToPlain());
            });
            AgentChanged.Invoke(a);
            Send(Message.AgentChanged);
        }
        private void JobChangedInternal(JobData j) {
            StoreOperation(ctx => ctx.UpdateJob(j));
            SignalJobChanged(j);
        }
        private void SignalJobChanged(JobData j) {
            JobChanged.Invoke(j);
            Send(Message.JobsChanged);
        }

        /// <summary>
        /// Only records the message name in the activity log, under EntityChanged.
        /// </summary>
        private void Send(Message msg) =>
            activityLog.Add(ActivityCategory.EntityChanged, msg.ToString());

        /// <summary>
        /// Fallback agent record passed to the store factory. Its display name is the host name
        /// plus " Agent", so host BUILD01 gives "BUILD01 Agent".
        /// </summary>
        private PlainAgentData Default() =>
            new PlainAgentData {
                Name = network.HostName.Value,
                DisplayName = $"{network.HostName.Value} Agent",
                State = AgentState.Idle,
                StateDetail = string.Empty,
            };

        /// <summary>
        /// Each call opens a new store context and disposes it when the delegate returns, so no
        /// context is kept between operations.
        /// </summary>
        private T StoreOperation<T>(Func<ILocalStorageContext, T> action) {
            using var ctx = store.Create(Default);
            return action.Invoke(ctx);
        }

        private void StoreOperation(Action<ILocalStorageContext> action) {
            using var ctx = store.Create(Default);
            action.Invoke(ctx);
        }

        /// <summary>
        /// Removes the job's files before its stored record, then notifies JobChanged with the
        /// deleted job.
        /// </summary>
        private void DeleteJobOperation(JobData j, ILocalStorageContext ctx) {
            DeleteJobResources(j);
            ctx.DeleteJob(j);
            JobChanged.Invoke(j);
        }

        private void DeleteJobResources(JobData j) {
            Files.TryDeleteFile(j.TestArtifactLocation);
            foreach(var path in ResultData.GetAllResults(j.Result)) {
                Files.TryDeleteFile(path);
            }
        }
    }
}
