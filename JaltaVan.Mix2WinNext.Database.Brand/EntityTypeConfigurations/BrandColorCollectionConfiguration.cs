/*
 * Maps the link between a brand and a color collection for Entity Framework, keyed on both ids,
 * with required and optional name columns and one property left out of the table.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    /// <summary>
    /// <see cref="BrandColorCollectionConfiguration" />
    /// </summary>
    /// <seealso cref="T:System.Data.Entity.ModelConfiguration.EntityTypeConfiguration{BrandColorCollection}" />
    public class BrandColorCollectionConfiguration : EntityTypeConfiguration<BrandColorCollection>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BrandColorCollectionConfiguration" /> class.
        /// </summary>
        public BrandColorCollectionConfiguration()
        {
            // Each collection appears at most once per brand, since the pair forms the key.
            HasKey(bcc => new { bcc.BrandId, bcc.ColorCollectionId });

            // IsPreferred maps to no column, so its value is neither stored nor loaded; it lives
            // only in memory.
            Ignore(bcc => bcc.IsPreferred);

            Property(bcc => bcc.BrandId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(0);

            Property(bcc => bcc.ColorCollectionId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(1);

            Property(bcc => bcc.Name)
                .IsRequired()
                .HasMaxLength(255);

            Property(bcc => bcc.ShortName)
                .HasMaxLength(50);
        }
    }
}
