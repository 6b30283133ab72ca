/*
 * Declares the local agent's domain contracts. IAgent adds the job queue, the current job and
 * change callbacks to IAgentControllerApi, and IAgentFactory with its config creates it.
 * IExecutionAgentFactory builds an IExecutionAgent from agent data and file storage.
 * IAgentMetadata supplies metadata as string key-value pairs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ranorex.Common;
using Ranorex.Common.Types;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.Domain.Common;
using Ranorex.Dex.Components.TestExecution;
using Ranorex.Dex.Infrastructure;
using Ranorex.Dex.LocalStorage;

namespace Ranorex.Dex.Components.Domain
{
	/// <summary>
	/// Typed category for the activity log's second Add overload; the first overload takes any
	/// string category.
	/// </summary>
	public enum ActivityCategory
	{
		Execution, EntityChanged
	}

	internal interface IAgentActivityLog
	{
		IEnumerable<IRemoteLogEntry> Entries { get; }

		void Add(string category, string messsage);

		void Add(ActivityCategory category, string message);
	}

	public interface IAgent : IAgentControllerApi
	{
		IEnumerable<JobData> QueuedJobs { get; }

		Opt<JobData> CurrentJob { get; }

		void ChangeDisplayName(string newName);

		/// <summary>
		/// The callbacks are set-only, so a caller can assign a handler but cannot read or combine
		/// with the one already set.
		/// </summary>
		Action<JobData> JobChanged { set; }
		Action<AgentData> AgentChanged { set; }
		Action<Percentage, string> ExecutionProgressChanged { set; }
	}

	public interface IAgentFactory
	{
		Task<AgentLifetimeContainer> CreateAsync(AgentHostingInformation ports);
	}

	public interface IAgentFactoryConfig
	{
		TimeSpan SessionReconnectTimeout { get; set; }
		Opt<AbsoluteDirPath> CustomExecutionDir { get; set; }
		TimeSpan KeepTempFilesAndFolders { get; set; }
		TimeSpan KeepFiles { get; set; }
		TimeSpan KeepReportFiles { get; set; }
	}

	internal interface IExecutionAgentFactory
	{
		/// <summary>
		/// Each call receives the agent data and the file storage the new execution agent is built
		/// on.
		/// </summary>
		IExecutionAgent Create(AgentData data, IFileStorage storage);
	}

	internal interface IExecutionAgent
	{
		Action<Percentage, string> ExecutionProgressChanged { set; }
		Action<JobData> JobChanged { set; }
		Action<AgentData> AgentChanged { set; }
		AgentData Data { get; set; }
		Opt<JobData> CurrentJob { get; }
		/// <summary>
		/// Exposed as a Queue rather than the IEnumerable on IAgent, so holders of this interface
		/// can see queue order and change it directly.
		/// </summary>
		Queue<JobData> QueuedJobs { get; }
		void AddJob(JobData job);
		void CancelJob(JobData job);
		/// <summary>
		/// Query, pause and resume return Opt, so a caller must handle the case where no state
		/// comes back.
		/// </summary>
		Opt<TestExeState> GetStateFromJob(JobData job);
		Opt<TestExeState> PauseJob(JobData job);
		Opt<TestExeState> ResumeJob(JobData job);
	}

	public interface IAgentMetadata
	{
		Dictionary<string, string> Fetch();
	}
}
