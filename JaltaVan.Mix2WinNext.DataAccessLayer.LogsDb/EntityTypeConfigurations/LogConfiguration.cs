/*
 * Maps Log entities onto the Log table; LogsDbContext registers this class by scanning its
 * assembly.
 */
namespace JaltaVan.Mix2WinNext.DataAccessLayer.LogsDb.EntityTypeConfigurations
{
    using System.Data.Entity.ModelConfiguration;

    using JaltaVan.Mix2WinNext.Entities.Logs;

    public class LogConfiguration : EntityTypeConfiguration<Log>
    {
        public LogConfiguration()
        {
            this.ToTable("Log");
            this.HasKey(l => l.LogId);
            // Saving a Log with a null or overlong value here fails EF validation.
            this.Property(l => l.Severity).IsRequired().HasMaxLength(50);
            this.Property(l => l.Category).IsRequired().HasMaxLength(255);
        }
    }
}
