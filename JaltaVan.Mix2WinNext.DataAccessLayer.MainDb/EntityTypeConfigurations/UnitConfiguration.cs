using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary>
    /// UnitId must be set before insert; a duplicate id fails on insert.
    /// </summary>
    public class UnitConfiguration : EntityTypeConfiguration<Unit>
    {
        public UnitConfiguration()
        {
            // The ids come from the brand's profile (SyncUnits/SyncShotSizes), not from the database.
            Property(u => u.UnitId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
