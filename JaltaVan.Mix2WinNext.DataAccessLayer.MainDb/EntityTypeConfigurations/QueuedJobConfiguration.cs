/*
 * Maps QueuedJob for Entity Framework, declaring Identifier as its single-column primary key
 * instead of one found by naming convention.
 */
namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    using System.Data.Entity.ModelConfiguration;
    using Entities.Main;

    public class QueuedJobConfiguration : EntityTypeConfiguration<QueuedJob>
    {
        public QueuedJobConfiguration()
        {
            this.HasKey(wdj => new { wdj.Identifier });
        }
    }
}
