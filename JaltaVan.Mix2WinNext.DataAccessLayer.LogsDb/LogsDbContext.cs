/*
 * Entity Framework context for the logs database, built from the configured connection string,
 * with its model assembled from the configuration classes in this assembly, such as
 * LogConfiguration.
 */
namespace JaltaVan.Mix2WinNext.DataAccessLayer.LogsDb
{
    using System.Data.Entity;
    using System.Data.Entity.SqlServer;

    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Entities.Logs;

    public class LogsDbContext : DbContext
    {
        static LogsDbContext()
        {
            // A null initializer keeps EF from creating or changing the database, so its schema
            // must already exist.
            Database.SetInitializer<LogsDbContext>(null);
            SqlProviderServices instance = SqlProviderServices.Instance;
        }

        public LogsDbContext()
            : base(ConnectionStrings.LogsDbConnectionString)
        {
            // Related entities load only when explicitly requested.
            this.Configuration.LazyLoadingEnabled = false;
            Database.SetInitializer<LogsDbContext>(null);
        }

        public virtual DbSet<Log> Logs { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.ThrowArgumentNullIfNull(nameof(modelBuilder));

            modelBuilder.Configurations.AddFromAssembly(System.Reflection.Assembly.GetExecutingAssembly());
        }
    }
}
