/*
 * Maps the ColorCollection entity for Entity Framework. The key is assigned by the application,
 * Name is required and capped at 255 characters, and ShortName is optional and capped at 50. Each
 * relationship to a dependent table is required and does not cascade deletes, so a collection
 * can't be removed while rows still point at it.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ColorCollectionConfiguration : EntityTypeConfiguration<ColorCollection>
    {
        public ColorCollectionConfiguration()
        {
            // With no database-generated value, an insert stores whatever ColorCollectionId the
            // entity already holds, so the caller must set a unique id first.
            this.Property(cc => cc.ColorCollectionId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(cc => cc.Name).IsRequired().HasMaxLength(255);
            this.Property(cc => cc.ShortName).HasMaxLength(50);

            // With cascade delete off, the database refuses to delete a collection that brand,
            // product or color rows still reference, so those rows must be removed first.
            this.HasMany(e => e.BrandColorCollections).WithRequired(e => e.ColorCollection).WillCascadeOnDelete(false);
            this.HasMany(e => e.ProductColorCollections).WithRequired(e => e.ColorCollection).WillCascadeOnDelete(false);
            this.HasMany(e => e.ColorCollectionColors).WithRequired(e => e.ColorCollection).WillCascadeOnDelete(false);
            // CompositeColorCollection references ColorCollection twice, so each navigation pair
            // gets its own foreign key: ColorCollectionId here and ComponentId on the next line.
            this.HasMany(e => e.CompositeColorCollections).WithRequired(e => e.ColorCollection).HasForeignKey(e => e.ColorCollectionId).WillCascadeOnDelete(false);
            this.HasMany(e => e.CompositeColorCollections1).WithRequired(e => e.ColorCollection1).HasForeignKey(e => e.ComponentId).WillCascadeOnDelete(false);
        }
    }
}
