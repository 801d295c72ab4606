/*
 * Maps ColorProductAvailability to a table keyed on the color and product pair. Both key values
 * come from the application.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ColorProductAvailabilityConfiguration : EntityTypeConfiguration<ColorProductAvailability>
    {
        public ColorProductAvailabilityConfiguration()
        {
            // The composite key allows at most one row per color and product pair, so inserting
            // the same pair twice fails.
            this.HasKey(cpa => new { cpa.ColorId, cpa.ProductId });
            // HasColumnOrder places ColorId first and ProductId second.
            this.Property(cpa => cpa.ColorId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(0);
            this.Property(cpa => cpa.ProductId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(1);
        }
    }
}
