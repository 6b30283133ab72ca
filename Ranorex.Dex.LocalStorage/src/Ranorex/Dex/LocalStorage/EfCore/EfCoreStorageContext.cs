/*
 * Implements local storage over a DexDbContext that it owns and disposes. The constructor creates
 * the database if needed, switches on WAL mode and seeds an agent row when none exists. Each job
 * or agent write saves at once and then logs a domain event.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Ranorex.Common.Network;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Time;
using Ranorex.Dex.Common.Util;
using Ranorex.Common.Validation;
using Ranorex.Dex.Infrastructure;

namespace Ranorex.Dex.LocalStorage.EfCore
{
    internal sealed class EfCoreStorageContext
      : ILocalStorageContext, IDisposable {
        private readonly DexDbContext ctx;

        public PlainAgentData Agent {
            // Runs a query on every access and returns the first row with no ordering, or null
            // when the table is empty.
            get => ctx.Agents.FirstOrDefault();
        }

        public IDbSet<JobData> Jobs {
            // Each access builds a new adapter over the same DbSet, so adds made through it are
            // stored only when a later SaveChanges runs.
            get => new EfCoreDbSetAdapter<JobData>(ctx.Jobs);
        }

        private readonly ITimeProvider time = BaseServices.TimeProvider;
        private readonly INetworkService network = BaseServices.Network;

        /// <summary>
        /// Initializes a new instance of the <see cref="EfCoreStorageContext"/> class.
        /// </summary>
        /// <param name="ctx">The context.</param>
        /// <param name="defaultAgentDataCreator">The default agent data creator.</param>
        public EfCoreStorageContext(DexDbContext ctx, Func<PlainAgentData> defaultAgentDataCreator) {
            this.ctx = ctx.CheckNotNull(nameof(ctx));
            this.ctx.Database.EnsureCreated();
            this.ctx.EnableWalMode();

            // The creator delegate is called only on an empty table, so an existing agent row is
            // never replaced.
            if(Agent is null) {
                ctx.Agents.Add(defaultAgentDataCreator());
                ctx.SaveChanges();
            }
        }

        public IEnumerable<JobData> GetJobsByAge(TimeSpan age) {
            // Cutoff in UTC ticks: with an age of two hours, only jobs created two hours ago or
            // later match.
            var t = (time.Now - age).UtcTicks;
            return ctx.Jobs
               .Where (j => j.CreationDateUtcTicks >= t)
               .ToList();
        }

        /// <summary>
        /// FirstOrDefault yields null when no job has this id.
        /// </summary>
        public Opt<JobData> GetJobFromId(int id) => Opt.From(ctx.Jobs.Where(j => j.Id == id)
                            .FirstOrDefault());

        public IEnumerable<JobData> GetJobsByState(JobState state) {
            return ctx.Jobs.Where(j => (int)j.State == (int)state)
                    .ToList();
        }

        public JobData CreateJob(JobData job) {
            // Overwrites the caller's Agent, CreationDate and State. The job then gets its
            // generated Id from SaveChanges.
            job.Agent = network.HostName.ToString();
            job.CreationDate = time.UtcNow;
            job.State = JobState.Open;
            ctx.Jobs.Add(job);
            ctx.SaveChanges();

            RanorexLog.Domain.JobCreated(job);
            return job;
        }

        public void DeleteJob(JobData job) {
            // First throws when no stored job has this id. The tracked entity is removed, not the
            // passed instance.
            var first = ctx.Jobs.Where(j => j.Id == job.Id).First();
            ctx.Jobs.Remove(first);
            ctx.SaveChanges();

            RanorexLog.Domain.JobDeleted(job);
        }

        public JobData UpdateJob(JobData job) {
            var originalJob = ctx.Jobs.Where(j => j.Id == job.Id).First();
            // The clone keeps the old values for the change log, because SetValues then changes
            // the tracked entity in place.
            var originalJobClone = originalJob.CloneJson();

            ctx.Entry(originalJob)
                .CurrentValues.SetValues(job);

            ctx.SaveChanges();

            RanorexLog.Domain.JobChanged(originalJobClone, job);
            return job;
        }

        public void UpdateAgent(PlainAgentData agent) {
            // Updates whichever row Agent returns, not a row matched by the argument's Id.
            var originalAgent = Agent;
            var originalAgentClone = originalAgent.CloneJson();

            ctx.Entry(originalAgent)
                .CurrentValues.SetValues(agent);

            ctx.SaveChanges();

            RanorexLog.Domain.AgentChanged(originalAgentClone.ToData(), agent.ToData());
        }

        public void Dispose() {
            ctx.Dispose();
        }
    }
}
