/*
 * Controller-side contracts for talking to remote agents. IRemoteAgentApi is the per-request
 * network interface, and IRemoteAgentApiErrorState is its error-tracking part. IRemoteAgent is a
 * stateful view of one agent, with its data, job list, maximum job age and events.
 * IRemoteAgentFactory builds the API from a network API first and then builds the agent from that
 * API.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ranorex.Common;
using Ranorex.Common.Time;
using Ranorex.Common.Types;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;

namespace Ranorex.Dex.Components.Domain
{
	public interface IRemoteAgentApiErrorState
	{
		/// <summary>
		/// OnErrorReset can be read and replaced, while OnError is set-only.
		/// </summary>
		EventHandler<EventArgs> OnErrorReset { get; set; }
		void ClearErrorState();
		bool InErrorState { get; }

		Opt<string> LastError { get; }

		Action<Exception> OnError { set; }

		List<Exception> Errors { get; }
	}

	public interface IRemoteAgentApi : IRemoteAgentApiErrorState
	{
		Uri Uri { get; }

		IRemoteFileStorage Files { get; }

		Task<AgentData> GetInfoAsync();

		/// <summary>
		/// The age limit is passed on each call, whereas IRemoteAgent keeps its own MaxJobAge.
		/// </summary>
		Task<IEnumerable<JobData>> GetJobsAsync(TimeSpan maxAge);

		Task<JobData> AssignNewJobAsync(JobData job);

		Task CancelJobAsync(JobData job);

		Task DeleteJobAsync(JobData job);
		Task DeleteJobsAsync(IEnumerable<JobData> jobs);
		Task PauseJobAsync(JobData job);
		Task ResumeJobAsync(JobData job);
		Task<TestExeState> GetStatusAsync(JobData job);
		/// <summary>
		/// Returns only entries newer than the given timestamp.
		/// </summary>
		Task<IList<RemoteLogEntry>> GetNewLogEntriesAsync(DateTimeOffset newerThan);
	}

	public interface IRemoteAgent : IDisposable
	{
		AgentData Data { get; }

		List<JobData> Jobs { get; }

		TimeSpan MaxJobAge { get; }

		/// <summary>
		/// Returns a Task, so changing the age can involve asynchronous work, unlike a plain
		/// setter.
		/// </summary>
		Task ChangeMaxJobAge(TimeSpan age);

		Task CancelJobAsync(JobData job);

		Task DeleteJobAsync(JobData job);
		Task DeleteJobsAsync(IEnumerable<JobData> jobs);

		Task<JobData> IssueJobAsync(JobData j);

		Task UpdateAsync();
		Task PauseJobAsync(JobData job);
		Task ResumeJobAsync(JobData job);
		/// <summary>
		/// Exposes only the error-state part of the API, not its request methods.
		/// </summary>
		IRemoteAgentApiErrorState ErrorState { get; }

		Uri Uri { get; }

		EventHandler<EventArgs> DataChanged { get; set; }

		EventHandler<ActivityLogEventArgs> NewLogEntries { get; set; }
		EventHandler<StatusEventArgs> NewStatus { get; set; }

		IRemoteFileStorage Files { get; }
	}

	public interface IRemoteAgentFactory
	{
		/// <summary>
		/// Creating the API is synchronous; creating the agent is asynchronous.
		/// </summary>
		IRemoteAgentApi CreateAgentApi(IAgentNetworkApi networkApi);

		Task<IRemoteAgent> CreateAgentAsync(IRemoteAgentApi agentApi);
	}
}
