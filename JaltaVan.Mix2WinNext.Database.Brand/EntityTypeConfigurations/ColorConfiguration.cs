/*
 * Maps the Color entity with an id assigned by the application. Its links to collection
 * membership, product availability, reflectance, recipe and related-product rows are required, and
 * none of them cascade on delete. Remarks are linked many-to-many through a join table, and an
 * owner type may be attached.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ColorConfiguration : EntityTypeConfiguration<Color>
    {
        public ColorConfiguration()
        {
            this.Property(c => c.ColorId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            // Because cascade delete is off, a color that any of these dependent rows still
            // reference can't be deleted until they are removed.
            this.HasMany(e => e.ColorCollectionColors).WithRequired(e => e.Color).WillCascadeOnDelete(false);
            this.HasMany(e => e.ColorProductAvailability).WithRequired(e => e.Color).WillCascadeOnDelete(false);
            this.HasMany(e => e.ColorReflectances).WithRequired(e => e.Color).WillCascadeOnDelete(false);
            this.HasMany(e => e.Recipes).WithRequired(e => e.Color).WillCascadeOnDelete(false);
            this.HasMany(e => e.RelatedProductColors).WithRequired(e => e.Color).WillCascadeOnDelete(false);

            // Each pairing of a color and a remark is one row in the ColorRemarks table, keyed by
            // ColorId and RemarkId.
            this.HasMany(e => e.Remarks).WithMany(e => e.Colors).Map(m => 
            {
                m.ToTable("ColorRemarks");
                m.MapLeftKey("ColorId");
                m.MapRightKey("RemarkId");
            });

            // OwnerTypeId is the foreign key and may be null, which is why a color can exist
            // without an owner type.
            this.HasOptional(e => e.OwnerType).WithMany(e => e.Colors).HasForeignKey(o => o.OwnerTypeId).WillCascadeOnDelete(false);
        }
    }
}
