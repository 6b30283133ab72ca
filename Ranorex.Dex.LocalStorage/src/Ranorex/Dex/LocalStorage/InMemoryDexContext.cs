using Effort;
using System.Data.Entity;
using ConnectionString = System.String;

namespace Ranorex.Dex.LocalStorage
{
	/// <summary>
	/// DbContext using an in memory database
	/// </summary>
	internal sealed class InMemoryDexContext : DexContext
	{
		/// <summary>
		/// Every instance opens the same named persistent in-memory database, so contexts share
		/// data within the process.
		/// </summary>
		public InMemoryDexContext() : base(DbConnectionFactory.CreatePersistent(InMemoryDatabaseConnection))
		{
			// Empty since DbContext will create database.
		}

		private const ConnectionString InMemoryDatabaseConnection = "InMemoryDatabaseConnection";
	}
}
