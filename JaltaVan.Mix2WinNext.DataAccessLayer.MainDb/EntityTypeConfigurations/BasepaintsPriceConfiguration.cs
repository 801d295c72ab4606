/*
 * Maps the BasepaintsPrice entity onto the BasePaints_Price table for Entity Framework, so that a
 * price row is identified by brand, product, base paint and can size together.
 */
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class BasepaintsPriceConfiguration : EntityTypeConfiguration<BasepaintsPrice>
    {
        public BasepaintsPriceConfiguration()
        {
            ToTable("BasePaints_Price");

            // This composite key allows one row for each combination of the four IDs, so a second
            // row with the same four values is rejected.
            HasKey(bpp => new
            {
                bpp.BrandId,
                bpp.ProductId,
                bpp.BasepaintId,
                bpp.CansizeId
            });
            // HasColumnOrder puts the four key columns at positions 0 to 3.
            // DatabaseGeneratedOption.None means the caller must set every ID before saving.
            Property(bpp => bpp.BrandId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).HasColumnOrder(0);
            Property(bpp => bpp.ProductId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).HasColumnOrder(1);
            Property(bpp => bpp.BasepaintId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).HasColumnOrder(2);
            Property(bpp => bpp.CansizeId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).HasColumnOrder(3);
        }
    }
}
