/*
 * Maps the names of collection colors, keyed on the name id together with an origin id, both
 * supplied by the application.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;

    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    public class ColorCollectionColorNameConfiguration : EntityTypeConfiguration<ColorCollectionColorName>
    {
        public ColorCollectionColorNameConfiguration()
        {
            // A given ColorNameId may appear once for each OriginId, and a repeated pair is
            // rejected as a duplicate key.
            HasKey(cccn => new { cccn.ColorNameId, cccn.OriginId });
            Property(cccn => cccn.ColorNameId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(0);
            Property(cccn => cccn.OriginId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(1);
            Property(cccn => cccn.Name).IsRequired().HasMaxLength(255);
            Property(cccn => cccn.SearchName).HasMaxLength(255);
        }
    }
}
