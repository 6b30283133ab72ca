/*
 * Runs queued jobs one at a time on a background task and reports each job and agent state change
 * through callbacks set by its owner. The queue is guarded by queueLock, and the isExecuting
 * switch lets only one job run at a time. When a job finishes, its finally block clears the
 * current job, releases the switch and starts the next queued job. Pause, resume, state queries
 * and cancellation of a running job reach the current runnable only when the given job's Id
 * matches the current job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using Ranorex.Common.Types;
using Ranorex.Common.Util;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.TestExecution;

namespace Ranorex.Dex.Components.Domain
{
	internal sealed class ExecutionAgent : IExecutionAgent
	{
		readonly IRunnableFactory runnableFactory;
		readonly ThreadSafeSwitch isExecuting = new ThreadSafeSwitch();
		readonly ISystemIO systemIO = BaseServices.SystemIO;
		readonly object queueLock = new object();
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		Opt<IRunnable> currentRunnable = Opt<IRunnable>.None;
		MutableAgentData data;

		internal ExecutionAgent(AgentData data, IRunnableFactory runnableFactory)
		{
			this.data = data.ToMutable();
			this.runnableFactory = runnableFactory.CheckNotNull(nameof(runnableFactory));
			CurrentJob = Opt<JobData>.None;
		}

		/// <summary>
		/// The setter stores a mutable copy, and later agent state changes are made on that copy
		/// and sent with AgentChanged.
		/// </summary>
		public AgentData Data {
			get {
				return data;
			}
			set {
				data = value.ToMutable();
			}
		}

		public Opt<JobData> CurrentJob { get; private set; }

		public void AddJob(JobData job)
		{
			AddJobInternal(job.CheckNotNull(nameof(job)));
		}

		public void CancelJob(JobData job)
		{
			CancelJobInternal(job.CheckNotNull(nameof(job)));
		}

		public Opt<TestExeState> GetStateFromJob(JobData job)
		{
			return GetStateFromJobInternal(job.CheckNotNull(nameof(job)));
		}

		public Opt<TestExeState> PauseJob(JobData job)
		{
			return PauseJobInternal(job.CheckNotNull(nameof(job)));
		}

		public Opt<TestExeState> ResumeJob(JobData job)
		{
			return ResumeJobInternal(job.CheckNotNull(nameof(job)));
		}

		public Action<Percentage, string> ExecutionProgressChanged { private get; set; } = (p, pp) => { };
		public Action<JobData> JobChanged { private get; set; } = _ => { };
		public Action<AgentData> AgentChanged { private get; set; } = _ => { };
		public Queue<JobData> QueuedJobs { get; private set; } = new Queue<JobData>();

		void AddJobInternal(JobData job)
		{
			lock (queueLock) {
				QueuedJobs.Enqueue(job);
			}
			ExecuteNextJobAsync();
		}

		void CancelJobInternal(JobData job)
		{
			// A running job is canceled through its runnable, and ExecuteJob then records its
			// result. A job that is not running is marked Canceled with the never-started result
			// and taken out of the queue.
			if (CurrentJob.Map(v => v.Id == job.Id).UnwrapOr(false)) {
				currentRunnable.Map(r => r.Cancel());
				return; //state is saved by the agent within execute
			}

			SetJobResultToCanceled(job);

			RemoveJobFromQueue(job);
		}

		Opt<TestExeState> GetStateFromJobInternal(JobData job)
		{
			if(!CurrentJob.Map(v => v.Id == job.Id).UnwrapOr(false)) {
				return Opt<TestExeState>.None;
			}

			return currentRunnable.Map(r => r.GetState()).Unwrap();
		}

		Opt<TestExeState> PauseJobInternal(JobData job)
		{
			if(!CurrentJob.Map(v => v.Id == job.Id).UnwrapOr(false)) {
				return Opt<TestExeState>.None;
			}

			return currentRunnable.Map(r => r.Pause()).Unwrap();
		}

		Opt<TestExeState> ResumeJobInternal(JobData job)
		{
			if(!CurrentJob.Map(v => v.Id == job.Id).UnwrapOr(false)) {
				return Opt<TestExeState>.None;
			}

			return currentRunnable.Map(r => r.Resume()).Unwrap();
		}

		void RemoveJobFromQueue(JobData job)
		{
			lock (queueLock) {
				// Rebuilds the queue without any entry of matching Id, keeping the rest in order.
				// The queue is replaced only when something was removed.
				var x = new List<JobData>(QueuedJobs.ToList());

				if (x.RemoveAll(a => a.Id == job.Id) > 0) {
					QueuedJobs = new Queue<JobData>(x);
				}
			}
		}

		void SetJobResultToCanceled(JobData job)
		{
			var r = Result.CancelResultWhenJobWasNeverStarted();
			job.Result = r.ToDatatransferObject();
			ChangeJobState(job, JobState.Canceled);
		}

		void ExecuteNextJobAsync()
		{
			JobData job;
			lock (queueLock) {
				// keeps method async returing, but creating only 1 new task at a time per agent
				if (QueuedJobs.Count == 0) {
					return;
				}

				// This is checked after the empty test, so the switch is taken only when there is
				// a job to run. While a job is running, the queue is left untouched.
				if (isExecuting.TestAndSet()) {
					return;
				}

				job = QueuedJobs.Dequeue();
			}

			// A dequeued job that is no longer Queued, such as one canceled in the meantime, is
			// dropped and the switch is released.
			if (job.State != JobState.Queued) {
				isExecuting.Reset();
				return;
			}

			Task.Run(() => ExecuteJob(job));
		}

		void ExecuteJob(JobData job)
		{
			try {
				Result jobResult;
				try {
					ChangeJobState(job, JobState.Executing);
					CurrentJob = Opt.From(job);

					logger.Info("Received new job with id '{0}' issued from '{1}'", job.Id, job.Issuer);

					ChangeAgentState(AgentState.ExecutingTestSuite);

					currentRunnable = Opt.From(runnableFactory.CreateRunnerFor(job));

					// Each progress report becomes the agent's state detail without raising
					// AgentChanged, and is forwarded to ExecutionProgressChanged. Reported errors
					// are ignored.
					var tp = new Ranorex.Dex.Common.Types.Progress<JobProgress>(rp => {
						ChangeStateDetail(rp.MsgProgress.Message);
						ExecutionProgressChanged(rp.MsgProgress.Progress, rp.MsgProgress.Message);
					}, (msg, e) => { });

					jobResult = currentRunnable.Value.Execute(tp);

					logger.Info("Job finished");

					logger.Info("Saving job results ...");

					ChangeJob(job, jobResult, JobState.Executed);

					logger.Info("...Test results saved");
				} catch (Exception e) {
					logger.Error(e, "Failed to process job");
					jobResult = Result.Fatal(e);
					ChangeJob(job, jobResult, JobState.Executed);
				}
			} finally {
				// The switch must be reset before ExecuteNextJobAsync runs, or the next queued job
				// would be refused.
				currentRunnable = Opt<IRunnable>.None;
				CurrentJob = Opt<JobData>.None;
				isExecuting.Reset();
				ChangeAgentState(AgentState.Idle);

				ExecuteNextJobAsync();
			}
		}

		void ChangeAgentState(AgentState state)
		{
			data.State = state;
			RaiseAgentChanged();
		}

		void ChangeStateDetail(string detail)
		{
			data.StateDetail = detail;
		}

		void ChangeJob(JobData job, Result result, JobState state)
		{
			job.Result = result.ToDatatransferObject();
			ChangeJobState(job, state);
		}

		void ChangeJobState(JobData job, JobState state)
		{
			job.State = state;
			RaiseJobChanged(job);
		}

		void RaiseAgentChanged()
		{
			AgentChanged(Data);
		}

		void RaiseJobChanged(JobData job)
		{
			JobChanged(job);
		}
	}
}
