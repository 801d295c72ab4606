/*
 * Maps CfgDispenserMC to the CfgDispenserMC table, keyed by a DispenserId that the application
 * supplies rather than the database.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class CfgDispenserMCConfiguration : EntityTypeConfiguration<CfgDispenserMC>
    {
        public CfgDispenserMCConfiguration()
        {
            ToTable("CfgDispenserMC");
            HasKey(dmc => dmc.DispenserId);
            Property(dmc => dmc.DispenserId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
