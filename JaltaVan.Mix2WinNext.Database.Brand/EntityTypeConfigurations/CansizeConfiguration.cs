/*
 * Maps Cansize for Entity Framework, with keys assigned by the application and three required
 * child collections, none of which cascade on delete.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;

    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    public class CansizeConfiguration : EntityTypeConfiguration<Cansize>
    {
        public CansizeConfiguration()
        {
            Property(c => c.CansizeId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // Because this link does not cascade, the foreign key refuses to delete a Cansize that
            // brand, base-paint or tinting-system rows still reference, rather than removing those
            // rows.
            HasMany(c => c.BrandCansizes)
                .WithRequired(c => c.Cansize)
                .WillCascadeOnDelete(false);

            HasMany(c => c.ProductBasepaintCansizes)
                .WithRequired(c => c.Cansize)
                .WillCascadeOnDelete(false);

            HasMany(c => c.TintingSystemCansizes)
                .WithRequired(c => c.Cansize)
                .WillCascadeOnDelete(false);
        }
    }
}
