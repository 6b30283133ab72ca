/*
 * Implements the local store over an IDexContext. The constructor seeds one agent row when the
 * table is empty, and every write method saves at once and then logs the change. Agent is always
 * the first stored row.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Ranorex.Common.Network;
using Ranorex.Common.Types;
using Ranorex.Common.Util;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Time;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Infrastructure;

namespace Ranorex.Dex.LocalStorage
{
	internal sealed class LocalStorageContext : ILocalStorageContext
	{
		private readonly IDexContext ctx;

		public PlainAgentData Agent => ctx.Agents.FirstOrDefault();

		public IDbSet<JobData> Jobs => ctx.Jobs;

		private readonly ITimeProvider time = BaseServices.TimeProvider;
		private readonly ISystemIO io = BaseServices.SystemIO;
		private readonly INetworkService network = BaseServices.Network;

		public LocalStorageContext(IDexContext ctx, Func<PlainAgentData> defaultAgentDataCreator)
		{
			this.ctx = ctx.CheckNotNull(nameof(ctx));
			// The callback runs only when no agent row exists, so an existing store keeps its
			// agent.
			if (Agent == null)
			{
				ctx.Agents.Add(defaultAgentDataCreator());
				ctx.SaveChanges();
			}
		}

		public IEnumerable<JobData> GetJobsByAge(TimeSpan age)
		{
			var now = time.Now;
			// CreationDate is not mapped, so the filter compares stored UTC ticks; e.g. now 10:00
			// and age 2h keep jobs created at 08:00 UTC or later.
			var cutOffDate = now.Subtract(age).UtcTicks;
			return Jobs.Where(j => j.CreationDateUtcTicks >= cutOffDate).ToList();
		}

		public Opt<JobData> GetJobFromId(int id)
		{
			return Opt.From(Jobs.Where(j => j.Id == id).FirstOrDefault());
		}

		public IEnumerable<JobData> GetJobsByState(JobState state)
		{
			return Jobs.Where(j => j.State == state);
		}

		public JobData CreateJob(JobData job)
		{
			// Host name, UTC creation time and the zero JobState replace whatever the caller set.
			job.Agent = network.HostName.ToString();
			job.CreationDate = time.UtcNow;
			job.State = default(JobState);
			var j = Jobs.Add(job);
			ctx.SaveChanges();
			RanorexLog.Domain.JobCreated(job);
			return j;
		}

		public void DeleteJob(JobData job)
		{
			// First throws when no job has that id; the tracked instance is removed, not the
			// argument.
			var jobFromDb = Jobs.Where(j => j.Id == job.Id).First();
			Jobs.Remove(jobFromDb);
			ctx.SaveChanges();
			RanorexLog.Domain.JobDeleted(job);
		}

		public JobData UpdateJob(JobData job)
		{
			var jobFromDb = ctx.Jobs.Where(j => j.Id == job.Id).First();
			// old is taken before SetValues overwrites the tracked entity, and is logged with the
			// incoming job.
			var old = jobFromDb.CloneJson();
			ctx.Entry(jobFromDb).CurrentValues.SetValues(job);
			ctx.SaveChanges();
			RanorexLog.Domain.JobChanged(old, job);
			return job;
		}

		public void UpdateAgent(PlainAgentData agent)
		{
			var agentFromDb = Agent;
			var old = agentFromDb.CloneJson();
			ctx.Entry(agentFromDb).CurrentValues.SetValues(agent);
			ctx.SaveChanges();
			RanorexLog.Domain.AgentChanged(old.ToData(), agent.ToData());
		}

		public void Dispose() => ctx.Dispose();
	}
}
