/*
 * Maps the TSCombiCanisterColorant entity to the TSCombi_Canister_Colorant table with a three-part
 * primary key whose values are all supplied by the application.
 */
namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;
    using Entities.Main;

    public class TsCombiCanisterColorantConfiguration : EntityTypeConfiguration<TSCombiCanisterColorant>
    {
        public TsCombiCanisterColorantConfiguration()
        {
            this.ToTable("TSCombi_Canister_Colorant");

            // One row per TSCombi, canister and colorant combination; a duplicate triple violates
            // the key.
            this.HasKey(tsccc => new { tsccc.TSCombiId, tsccc.CanisterId, tsccc.ColorantId });

            // Column orders 0, 1 and 2 follow the key's order, and None stops identity generation.
            this.Property(tsccc => tsccc.TSCombiId)
                .HasColumnOrder(0)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(tsccc => tsccc.CanisterId)
                .HasColumnOrder(1)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(tsccc => tsccc.ColorantId)
                .HasColumnOrder(2)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
