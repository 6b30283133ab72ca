/*
 * Entity Framework context backed by a SQLite file that creates its own schema. When the file is
 * absent, the initializer builds the model and issues CREATE TABLE and CREATE INDEX statements
 * inside one transaction; when the file exists, nothing is created. SQLiteDbConfiguration
 * registers the SQLite provider and connection factory with Entity Framework.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace Ranorex.Dex.LocalStorage
{
	internal sealed class SQLiteDexContext : DexContext
	{
		private string file;

		public SQLiteDexContext(string file) : base(new SQLiteConnection("Data Source=" + file))
		{
			this.file = file;
		}

		protected override void OnModelCreating(DbModelBuilder modelBuilder)
		{
			// Table names then match entity type names exactly. The initializer keeps this same
			// builder, so the configurations added by the base call below are in the model it
			// builds.
			modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
			Database.SetInitializer(new SqliteContextInitializer<SQLiteDexContext>(file, modelBuilder));
			base.OnModelCreating(modelBuilder);
		}

		private class SqliteContextInitializer<T> : IDatabaseInitializer<T> where T : DbContext
		{
			public SqliteContextInitializer(string dbPath, DbModelBuilder modelBuilder)
			{
				// Checked once, when the initializer is built during model creation.
				dbExists = File.Exists(dbPath);
				this.modelBuilder = modelBuilder;
			}

			public void InitializeDatabase(T context)
			{
				if (dbExists) return;
				// Building against the live connection yields the store model whose tables and
				// columns are turned into SQL.
				var model = modelBuilder.Build(context.Database.Connection);
				using (var transaction = context.Database.BeginTransaction())
				{
					try
					{
						CreateDatabase(context.Database, model);
						transaction.Commit();
					}
					catch (Exception)
					{
						// A failure undoes every statement issued so far before the exception
						// propagates.
						transaction.Rollback();
						throw;
					}
				}
			}

			private void CreateDatabase(Database db, DbModel model)
			{
				// Named indexes are collected across all tables and created only after every table
				// exists.
				var indexInfos = new Dictionary<string, Index>();
				foreach (var et in model.StoreModel.EntityTypes)
				{
					var cols = new List<string>();
					foreach (EdmProperty p in et.Properties)
					{
						var cons = new HashSet<string>();
						if (et.KeyProperties.Contains(p))
						{
							// SQLite allows AUTOINCREMENT only on an INTEGER PRIMARY KEY, which
							// ChangeToSQLiteType gives int keys.
							cons.Add("PRIMARY KEY AUTOINCREMENT");
						}
						if (!p.Nullable)
						{
							cons.Add("NOT NULL");
						}
						foreach (var a in p.MetadataProperties.Select(x => x.Value).OfType<IndexAnnotation>())
						{
							foreach (var i in a.Indexes)
							{
								// An unnamed unique index becomes an inline UNIQUE constraint.
								// Named ones merge by name: two properties both annotated with
								// index IX_A yield one index on both columns, in property order.
								if (i.IsUnique && string.IsNullOrEmpty(i.Name))
								{
									cons.Add("UNIQUE");
								}
								if (!string.IsNullOrEmpty(i.Name))
								{
									Index indexInfo;
									if (!indexInfos.TryGetValue(i.Name, out indexInfo))
									{
										indexInfo = new Index { Name = i.Name, Table = et.Name, Columns = new List<string>(), IsUnique = i.IsUnique };
										indexInfos.Add(indexInfo.Name, indexInfo);
									}
									indexInfo.Columns.Add(p.Name);
								}
							}
						}
						cols.Add(string.Format("    [{0}] {1} {2}", p.Name, ChangeToSQLiteType(p.TypeName), string.Join(" ", cons)));
					}
					foreach (var c in model.StoreModel.AssociationTypes)
					{
						// Only associations where this table is the dependent end add a FOREIGN
						// KEY, pointing at the principal table's columns.
						if (c.Constraint.ToRole.Name == et.Name)
						{
							var fromProps = c.Constraint.ToProperties.Select(x => x.Name);
							var toProps = c.Constraint.FromProperties.Select(x => x.Name);
							cols.Add($"    FOREIGN KEY ({string.Join(", ", fromProps)}) REFERENCES {c.Constraint.FromRole.Name} ({string.Join(", ", toProps)})");
						}
					}
					var sql = string.Format("CREATE TABLE [{0}] (\n{1}\n);", et.Name, string.Join(",\n", cols));
					db.ExecuteSqlCommand(sql);
				}
				foreach (var index in indexInfos.Values)
				{
					var columns = string.Join(", ", index.Columns);
					var sql = string.Format("CREATE {3}INDEX {0} ON {1} ({2});", index.Name, index.Table, columns, index.IsUnique ? "UNIQUE " : "");
					db.ExecuteSqlCommand(sql);
				}
			}

			private static string ChangeToSQLiteType(string t)
			{
				// Only "int" is renamed; other store type names pass through unchanged.
				return t == "int" ? "INTEGER" : t;
			}

			private class Index
			{
				public string Name { get; set; }

				public string Table { get; set; }

				public List<string> Columns { get; set; }

				public bool IsUnique { get; set; }
			}

			private bool dbExists;

			private readonly DbModelBuilder modelBuilder;
		}

		public class SQLiteDbConfiguration : DbConfiguration
		{
			public SQLiteDbConfiguration()
			{
				SetDefaultConnectionFactory(new SQLiteConnectionFactory());
				SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
				SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);

				// Provider services come from the non-public static Instance field, read by
				// reflection.
				var type = Type.GetType("System.Data.SQLite.EF6.SQLiteProviderServices, System.Data.SQLite.EF6");
				FieldInfo instance = type.GetField("Instance", BindingFlags.NonPublic | BindingFlags.Static);
				SetProviderServices("System.Data.SQLite", (DbProviderServices)instance.GetValue(null));
			}
		}

		private sealed class SQLiteConnectionFactory : IDbConnectionFactory
		{
			public DbConnection CreateConnection(string nameOrConnectionString) => new SQLiteConnection(nameOrConnectionString);
		}
	}
}
