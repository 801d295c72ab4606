/*
 * Maps the link between a brand and a cansize for Entity Framework: a key built from both ids,
 * which the application supplies, and limits on the name columns.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    /// <summary>
    /// <see cref="BrandCansizeConfiguration" />
    /// </summary>
    /// <seealso cref="T:System.Data.Entity.ModelConfiguration.EntityTypeConfiguration{BrandCansize}" />
    public class BrandCansizeConfiguration : EntityTypeConfiguration<BrandCansize>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BrandCansizeConfiguration" /> class.
        /// </summary>
        public BrandCansizeConfiguration()
        {
            // A brand can hold each cansize only once, since the pair forms the key.
            HasKey(bc => new { bc.BrandId, bc.CansizeId });

            // No database generation, so callers set both ids; order 0 makes BrandId the key's
            // first part.
            Property(bc => bc.BrandId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(0);

            Property(bc => bc.CansizeId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(1);

            Property(bc => bc.Name)
                .IsRequired()
                .HasMaxLength(255);

            Property(bc => bc.ShortName)
                .HasMaxLength(50);
        }
    }
}
