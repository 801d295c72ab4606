/*
 * Maps margins to the BasePaints_Margin table, keyed by brand, product, base paint and can size
 * together, so a margin exists at most once per combination.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class BasepaintsMarginConfiguration : EntityTypeConfiguration<BasepaintsMargin>
    {
        public BasepaintsMarginConfiguration()
        {
            ToTable("BasePaints_Margin");
            HasKey(bpm => new { bpm.BrandId, bpm.ProductId, bpm.BasepaintId, bpm.CansizeId });
            // The application supplies each key part and the database never generates it; the
            // column order sets the part's position in the table.
            Property(bpm => bpm.BrandId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(0);
            Property(bpm => bpm.ProductId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(1);
            Property(bpm => bpm.BasepaintId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(2);
            Property(bpm => bpm.CansizeId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(3);
        }
    }
}
