using Microsoft.EntityFrameworkCore;
using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.LocalStorage.EfCore
{
    /// <summary>
    /// EF Core-based DbContext for Dex local storage.
    /// </summary>
    internal sealed class DexDbContext : DbContext
    {
        private readonly string dbPath;

        /// <summary>
        /// Agents table — typically one row.
        /// </summary>
        public DbSet<PlainAgentData> Agents { get; set; } = null!;

        /// <summary>
        /// Jobs table.
        /// </summary>
        public DbSet<JobData> Jobs { get; set; } = null!;

        /// <summary>
        /// Initializes a new instance for the given database file path.
        /// </summary>
        public DexDbContext(string dbPath) : base()
        {
            this.dbPath = dbPath;
        }

        /// <inheritdoc />
        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            // Cache=Shared lets connections in the same process share one SQLite cache for this
            // file.
            var connectionString = $"Data Source={dbPath};Cache=Shared";
            options.UseSqlite(connectionString, sqliteOptions =>
            {
                // Commands that run longer than 30 seconds fail instead of blocking the caller.
                sqliteOptions.CommandTimeout(30);
            });
        }

        /// <summary>
        /// Enables WAL (Write-Ahead Logging) journal mode on the SQLite connection.
        /// Must be called once after <see cref="Microsoft.EntityFrameworkCore.Infrastructure.DatabaseFacade.EnsureCreated"/> has created the database.
        /// </summary>
        internal void EnableWalMode()
        {
            // WAL mode is stored in the database file, so it only needs setting once; the busy
            // timeout applies per connection.
            Database.ExecuteSqlRaw("PRAGMA journal_mode=WAL;");
            // Waits up to 5000 ms for a lock held by another connection before reporting the
            // database as busy.
            Database.ExecuteSqlRaw("PRAGMA busy_timeout=5000;");
        }

        /// <inheritdoc />
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<PlainAgentData>(entity =>
            {
                entity.ToTable("PlainAgentData");
                entity.HasKey(a => a.Id);

                // Ignored properties get no column, so their values are lost on save and come back
                // as defaults on load.
                entity.Ignore(a => a.Metadata);
                entity.Ignore(a => a.LastUpdated);
                entity.Ignore(a => a.Tags);
            });

            modelBuilder.Entity<JobData>(entity =>
            {
                entity.ToTable("JobData");
                entity.HasKey(j => j.Id);
                // Id is assigned by the database on insert, so a new job should be added with its
                // default Id.
                entity.Property(j => j.Id).ValueGeneratedOnAdd();

                entity.Ignore(j => j.Result);
                // CreationDate is not stored; age queries go through CreationDateUtcTicks instead.
                entity.Ignore(j => j.CreationDate);
            });
        }
    }
}
