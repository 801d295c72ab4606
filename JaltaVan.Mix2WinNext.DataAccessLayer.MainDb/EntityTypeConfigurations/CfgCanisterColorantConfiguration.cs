/*
 * Maps CfgCanisterColorant to its table with a three-part key of canister, dispenser and colorant
 * IDs, all of them supplied by the application.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class CfgCanisterColorantConfiguration : EntityTypeConfiguration<CfgCanisterColorant>
    {
        public CfgCanisterColorantConfiguration()
        {
            ToTable("CfgCanisterColorant");
            // A given canister, dispenser and colorant combination can appear only once.
            HasKey(cc => new {
                cc.CanisterId,
                cc.DispenserId,
                cc.ColorantId
            });
            // Column orders 0 to 2 follow the same sequence as the key parts above.
            Property(cc => cc.CanisterId).HasColumnOrder(0).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(cc => cc.DispenserId).HasColumnOrder(1).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(cc => cc.ColorantId).HasColumnOrder(2).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
