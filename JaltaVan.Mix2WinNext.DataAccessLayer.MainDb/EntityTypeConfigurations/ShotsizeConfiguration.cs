using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary>
    /// ShotsizeId must be set before insert; a duplicate id fails on insert.
    /// </summary>
    public class ShotsizeConfiguration : EntityTypeConfiguration<Shotsize>
    {
        public ShotsizeConfiguration()
        {
            // The ids come from the brand's profile (SyncUnits/SyncShotSizes), not from the database.
            Property(s => s.ShotsizeId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
