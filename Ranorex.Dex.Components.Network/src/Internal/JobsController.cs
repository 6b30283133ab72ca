/*
 * Exposes an HTTP API over an agent's job store: listing jobs by age, fetching one by id,
 * assigning new jobs, cancelling, deleting, pausing and resuming them, and rendering a small HTML
 * job list. Every action resolves the agent through the injected factory at call time rather than
 * holding one instance. Id-based actions first look the job up with GetJobFromId and throw if it
 * is absent, then pass the found JobData to the agent. Work runs inside a disposable NewCtx scope
 * named after the operation. Most public actions are wrapped in LogException.
 */
using Ranorex.Dex.Common.Dto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Http;
using Ranorex.Common.Types;
using  Ranorex.Dex.Common.Types.Progress;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Extensions;


namespace Ranorex.Dex.Components.Network.Internal
{
    public sealed class JobsController : DexApiController
    {

        /// <summary>
        /// Commands are lower-cased before matching, so these constants must stay lowercase; for
        /// example "Cancel" and "CANCEL" both match JobCommandCancel.
        /// </summary>
        private const string JobCommandCancel = "cancel";
        private const string JobCommandDelete = "delete";
        private const string JobCommandDebugList = "debuglist";
        private const string CommandOk = "OK";



        /// <summary>
        /// A null factory is rejected here, so later calls to getAgent() can assume the delegate
        /// exists.
        /// </summary>
        public JobsController(Func<IAgentControllerApi> getAgent)
        {
            this.getAgent = getAgent.CheckNotNull("getAgent");
        }

        private readonly Func<IAgentControllerApi> getAgent;
        /// <summary>
        /// 3650 days is the window used when a list request gives no maxAge.
        /// </summary>
        private readonly TimeSpan DefaultLookbackTime = TimeSpan.FromDays(3650);

        [HttpGet]
        public IList<JobData> Get()
        {
            return LogException(() =>
                {
                    return FetchJobList(DefaultLookbackTime);
                });
        }

        [HttpGet]
        public IList<JobData> Get(TimeSpan maxAge)
        {
            return LogException(() =>
                {
                    return FetchJobList(maxAge);
                });
        }

        [HttpGet]
        public JobData Get(int id)
        {
            return LogException(() =>
                {
                    return FetchJobById(id);
                });
        }

        /// <summary>
        /// ActionName keeps this two-argument overload distinct from Get(int id) in routing.
        /// </summary>
        [HttpGet]
        [ActionName("JobCommand")]
        public string Get(int id, string command)
        {
            return LogException(() =>
                {
                    return HandleJobCommand(id, command);
                });
        }

        [HttpGet]
        [ActionName("GlobalCommand")]
        public string Get(string command)
        {
            return LogException(() =>
                {
                    // Id 0 is passed because global commands carry no id; debuglist ignores it,
                    // while cancel or delete would look up a job with id 0.
                    return HandleJobCommand(0, command);
                });
        }

        [HttpGet]
        [Route("api/jobs/{id}/status")]
        public TestExeState GetExeState(int id)
        {
            // Unlike most actions here, this and PostExeState are not wrapped in LogException.
            return GetExeStateFromJob(id).UnwrapOrDefault();
        }

        [HttpPost]
        [Route("api/jobs/{id}/status")]
        public TestExeState PostExeState(int id, PauseStatus pauseStatus)
        {
            // NotPaused resumes the job and Pausing pauses it; any other PauseStatus value throws.
            switch (pauseStatus)
            {
                case PauseStatus.NotPaused:
                    return ResumeJob(id).UnwrapOrDefault();
                case PauseStatus.Pausing:
                    return PauseJob(id).UnwrapOrDefault();
                default:
                    throw new ArgumentOutOfRangeException("pauseStatus", pauseStatus, null);
            }
        }

        [HttpPost]
        public JobData Post(JobData job)
        {
            return LogException(() =>
                {
                    return AssignJob(job);
                });
        }

        [HttpPost]
        [ActionName("NonIdempotentMultiCommand")]
        public void PostAll(string command, [FromBody] JobList jobs)
        {
            LogException(() =>
            {
                // A missing request body fails the null check before any command is matched.
                return HandleJobListCommand(jobs.CheckNotNull("jobs").Ids, command);
            });
        }

        [HttpDelete]
        public void Delete(int id)
        {
            LogException(() =>
            {
                // The message is formatted with the id when the job cannot be found.
                JobAction((a, j) => a.DeleteJob(j), id, "Delete",
                    "Failed to delete job with id {0}.");
            });
        }

        private IList<JobData> FetchJobList(TimeSpan maxAge)
        {
            using (NewCtx("Get", "Age={0}".FormatWith(maxAge)))
            {
                return getAgent().GetJobs(maxAge).ToList();
            }
        }

        private void CancelJob(int id)
        {
            JobAction((a, j) => a.CancelJob(j), id, "CancelJob",
                "Job with id {0} does not exist.");
        }

        private Opt<TestExeState> GetExeStateFromJob(int id)
        {
            return JobActionWithResponse((a, j) => a.GetExeState(j), id, "GetExeStateFromJob",
                "Job with id {0} does not exist.");
        }

        private Opt<TestExeState> PauseJob(int id)
        {
            return JobActionWithResponse((a, j) => a.PauseJob(j), id, "PauseJob",
                "Job with id {0} does not exist.");
        }
        private Opt<TestExeState> ResumeJob(int id)
        {
            return JobActionWithResponse((a, j) => a.ResumeJob(j), id, "ResumeJob",
                "Job with id {0} does not exist.");
        }

        /// <summary>
        /// Shared lookup-then-act path: the agent is fetched once, so the lookup and the action run
        /// against the same instance, and the action never receives a missing job.
        /// </summary>
        private void JobAction(Action<IAgentControllerApi, JobData> action,
                    int id, string name, string errorMsgOnNetExists)
        {
            using (NewCtx(name, "JobId={0}".FormatWith(id)))
            {
                var agent = getAgent();
                var netOpt = agent.GetJobFromId(id);
                if (!netOpt.HasValue)
                {
                    throw new InvalidOperationException(errorMsgOnNetExists.FormatWith(id));
                }
                action(agent, netOpt.Value);
            }
        }

        /// <summary>
        /// Same as JobAction but returns the callback's result; T is inferred from the callback,
        /// which is Opt&lt;TestExeState&gt; for the exe-state helpers.
        /// </summary>
        private T JobActionWithResponse<T>(Func<IAgentControllerApi, JobData, T> func,
                    int id, string name, string errorMsgOnNetExists)
        {
            using (NewCtx(name, "JobId={0}".FormatWith(id)))
            {
                var agent = getAgent();
                var netOpt = agent.GetJobFromId(id);
                if (!netOpt.HasValue)
                {
                    throw new InvalidOperationException(errorMsgOnNetExists.FormatWith(id));
                }
                return func(agent, netOpt.Value);
            }
        }

        private TestExeState HandlePauseCommand(int id)
        {
            Opt<TestExeState> pauseJob = PauseJob(id);
            if (!pauseJob.HasValue)
                return new TestExeState();
            return pauseJob.Value;
        }

        private TestExeState HandleResumeCommand(int id)
        {
            Opt<TestExeState> resumeJob = ResumeJob(id);
            if (!resumeJob.HasValue)
                return new TestExeState();
            return resumeJob.Value;
        }

        private string HandleJobCommand(int id, string command)
        {
            // A null command throws NullReferenceException here; unknown commands throw
            // InvalidOperationException carrying the command text.
            switch (command.ToLowerInvariant())
            {

                case JobCommandCancel:
                    CancelJob(id);
                    return CommandOk;

                case JobCommandDelete:
                    // Calls the public Delete action, so the job lookup, context scope and
                    // LogException wrapping all apply.
                    Delete(id);
                    return CommandOk;

                case JobCommandDebugList:
                    return DebugList();

                default:
                    throw new InvalidOperationException(command);
            }
        }

        private string DebugList()
        {
            // The debug list uses a fixed 30-day window instead of DefaultLookbackTime.
            var list = getAgent().GetJobs(TimeSpan.FromDays(30)).ToList();
            var sb = new StringBuilder();
            list.ForEach(j =>
            {
                // Creation date, state and issuer are HTML-encoded before insertion; the id is an
                // int and is inserted directly.
                sb.Append("<p>[{0}] {1} {2} {3} ".FormatWith(j.Id,
                    WebUtility.HtmlEncode(Convert.ToString(j.CreationDate)),
                    WebUtility.HtmlEncode(j.State.ToString()),
                    WebUtility.HtmlEncode(Convert.ToString(j.Issuer))));
                // Each row links to the relative delete and cancel commands, so the page is meant
                // to be viewed from a location where jobs/{id}/... resolves to the JobCommand
                // route.
                sb.Append("<a href=jobs/{0}/delete>delete</a> ".FormatWith(j.Id));
                sb.Append("<a href=jobs/{0}/cancel>cancel</a></p>".FormatWith(j.Id));
            });
            return sb.ToString();
        }

        /// <summary>
        /// Only delete is accepted for id lists; any other command throws before touching the
        /// agent.
        /// </summary>
        private string HandleJobListCommand(int[] ids, string command)
        {
            switch (command.ToLowerInvariant())
            {
                case JobCommandDelete:
                    DeleteJobs(ids);
                    return CommandOk;

                default:
                    throw new InvalidOperationException(command);
            }
        }

        private JobData AssignJob(JobData job)
        {
            // The null check runs before the job is formatted into the context text.
            job.CheckNotNull("job");
            using (NewCtx("Post", "Job={0}".FormatWith(job)))
            {
                getAgent().AssignNewJob(job);
                // The same instance passed in is returned, so any changes AssignNewJob makes to it
                // are visible to the caller.
                return job;
            }
        }

        private JobData FetchJobById(int id)
        {
            using (NewCtx("Get", "Id={0}".FormatWith(id)))
            {
                var agent = getAgent();
                var jobOpt = agent.GetJobFromId(id);
                if (!jobOpt.HasValue)
                {
                    // A missing job raises ArgumentException here, whereas JobAction raises
                    // InvalidOperationException for the same case.
                    throw new ArgumentException("Job with id {0} not found.".FormatWith(id));
                }
                return jobOpt.Value;
            }
        }

        private void DeleteJobs(int[] ids)
        {
            ids.CheckNotNull("ids");
            // Ids are listed in the context text, for example ids {1, 2, 3} give "Jobs=[1,2,3]";
            // all are then passed to the agent in one call.
            using (NewCtx("DeleteJobs", "Jobs=[{0}]".FormatWith(string.Join(",", ids))))
            {
                var agent = getAgent();
                agent.DeleteJobs(ids);
            }
        }

    }
}
