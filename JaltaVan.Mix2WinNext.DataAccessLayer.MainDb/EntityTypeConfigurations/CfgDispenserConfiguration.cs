/*
 * Maps CfgDispenser to the CfgDispenser table with a required name of at most 50 characters, and
 * sets up its links to canister colorants, dispenser options and tinting systems.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class CfgDispenserConfiguration : EntityTypeConfiguration<CfgDispenser>
    {
        public CfgDispenserConfiguration()
        {
            ToTable("CfgDispenser");
            HasKey(d => d.DispenserId);
            Property(d => d.DispenserName).IsRequired().HasMaxLength(50);
            // Both one-to-many links require a dispenser and have cascade delete off, so the child
            // rows must be removed before their dispenser can be deleted.
            HasMany(e => e.CfgCanisterColorants).WithRequired(e => e.CfgDispenser).WillCascadeOnDelete(false);
            HasMany(e => e.CfgDispenserOptions).WithRequired(e => e.CfgDispenser).WillCascadeOnDelete(false);
            // Dispensers and tinting systems are linked many-to-many through the
            // CfgDispenser_TintingSystems join table, which has DispenserID and TintingSystemID
            // columns.
            HasMany(e => e.CfgTintingSystems).WithMany(e => e.CfgDispensers).Map(m =>
            {
                m.ToTable("CfgDispenser_TintingSystems").MapLeftKey("DispenserID").MapRightKey("TintingSystemID");
            });
        }
    }
}
