/*
 * Maps the link between a brand and a colorant for Entity Framework: a key of both ids set by the
 * application, a required name, and optional short name, barcode and classification text.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    /// <summary>
    /// <see cref="BrandColorantConfiguration" />
    /// </summary>
    /// <seealso cref="T:System.Data.Entity.ModelConfiguration.EntityTypeConfiguration{BrandColorant}" />
    public class BrandColorantConfiguration : EntityTypeConfiguration<BrandColorant>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BrandColorantConfiguration" /> class.
        /// </summary>
        public BrandColorantConfiguration()
        {
            // A brand can list each colorant only once, since the pair forms the key.
            HasKey(bc => new { bc.BrandId, bc.ColorantId });

            Property(bc => bc.BrandId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(0);

            Property(bc => bc.ColorantId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(1);

            Property(bc => bc.Name)
                .IsRequired()
                .HasMaxLength(255);

            Property(bc => bc.ShortName)
                .HasMaxLength(50);

            // Barcode and classification are optional and capped at 50 characters; longer values
            // fail validation when saving.
            Property(bc => bc.Barcode)
                .HasMaxLength(50);

            Property(bc => bc.Classification)
                .HasMaxLength(50);
        }
    }
}
