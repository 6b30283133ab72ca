/*
 * Contract for the local store of one agent record and its jobs: queries by age, id and state,
 * plus create, update and delete, with disposal releasing the context underneath.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Dto;

// ReSharper disable once CheckNamespace
namespace Ranorex.Dex.LocalStorage
{
	public interface ILocalStorageContext : IDisposable
	{
		IDbSet<JobData> Jobs { get; }

		PlainAgentData Agent { get; }

		IEnumerable<JobData> GetJobsByAge(TimeSpan age);

		Opt<JobData> GetJobFromId(int id);

		IEnumerable<JobData> GetJobsByState(JobState state);

		void UpdateAgent(PlainAgentData agent);

		JobData UpdateJob(JobData job);

		JobData CreateJob(JobData job);

		void DeleteJob(JobData job);
	}
}
