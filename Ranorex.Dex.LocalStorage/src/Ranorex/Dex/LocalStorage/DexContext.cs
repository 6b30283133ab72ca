/*
 * Abstract Entity Framework context that holds the agent and job sets and builds its model from
 * the agent and job mapping configurations. Subclasses supply the connection, and IDexContext
 * narrows the context to what LocalStorageContext uses.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration;
using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.LocalStorage
{
	/// <remarks>
	/// Custom DbContext supporting Ranorex Dex.
	/// </remarks>
	internal abstract class DexContext : DbContext, IDexContext
	{
		/// <summary>
		/// The context does not own the connection, so disposing it leaves the connection to its
		/// creator. Lazy loading is off, so related data loads only when queried.
		/// </summary>
		public DexContext(DbConnection connection) : base(connection, contextOwnsConnection: false)
		{
			Configuration.LazyLoadingEnabled = false;
		}

		public IDbSet<PlainAgentData> Agents { get; set; }

		public IDbSet<JobData> Jobs { get; set; }

		protected override void OnModelCreating(DbModelBuilder modelBuilder)
		{
			base.OnModelCreating(modelBuilder);
			modelBuilder.Configurations.Add(new JobDataConfiguration());
			modelBuilder.Configurations.Add(new AgentDataConfiguration());
		}

		DbEntityEntry<T> IDexContext.Entry<T>(T entity) => base.Entry(entity);
	}

	internal interface IDexContext : IDisposable
	{
		IDbSet<JobData> Jobs { get; set; }

		IDbSet<PlainAgentData> Agents { get; set; }

		int SaveChanges();

		DbEntityEntry<T> Entry<T>(T entity) where T : class;
	}
}
