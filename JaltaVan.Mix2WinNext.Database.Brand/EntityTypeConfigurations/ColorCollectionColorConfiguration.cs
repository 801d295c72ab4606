/*
 * Maps ColorCollectionColor and its links to names, related product colors, color schemes and
 * color classes. Its id is assigned by the application, its text columns have length limits, and
 * several properties are kept out of the table.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;

    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    public class ColorCollectionColorConfiguration : EntityTypeConfiguration<ColorCollectionColor>
    {
        public ColorCollectionColorConfiguration()
        {
            Property(ccc => ccc.ColorCollectionColorId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(ccc => ccc.Barcode).HasMaxLength(50);
            Property(ccc => ccc.PageName).HasMaxLength(50);
            Property(ccc => ccc.RowName).HasMaxLength(50);
            Property(ccc => ccc.ColumnName).HasMaxLength(50);
            // Ignored properties have no column, so Entity Framework neither saves nor loads their
            // values.
            Ignore(ccc => ccc.ColorName1);
            Ignore(ccc => ccc.ColorNumber1);
            Ignore(ccc => ccc.ColorNumber2);
            Ignore(ccc => ccc.Rgb);
            Ignore(ccc => ccc.CieL);
            Ignore(ccc => ccc.CieA);
            Ignore(ccc => ccc.CieB);
            Property(ccc => ccc.DisplayLocation).HasMaxLength(255);

            HasMany(e => e.ColorCollectionColorNames)
                .WithRequired(e => e.ColorCollectionColor)
                .WillCascadeOnDelete(false);
            
            // RelatedProductColors uses RelatedColorCollectionColorId as its foreign key rather
            // than a name found by convention, and it does not cascade.
            this.HasMany(e => e.RelatedProductColors)
                .WithRequired(e => e.ColorCollectionColor)
                .HasForeignKey(e => e.RelatedColorCollectionColorId)
                .WillCascadeOnDelete(false);

            // This is the only relationship here that cascades, so deleting a ColorCollectionColor
            // also deletes its ColorSchemes rows.
            HasMany(ccc => ccc.ColorSchemes)
                .WithRequired(cs => cs.ColorCollectionColor)
                .HasForeignKey(cs => cs.ColorCollectionColorId)
                .WillCascadeOnDelete(true);

            // Many-to-many link with ColorClass through the ColorCollectionColorColorClasses join
            // table, which holds the ColorCollectionColorId and ColorClassId columns.
            HasMany(e => e.ColorClasses)
                .WithMany(e => e.ColorCollectionColors)
                .Map(
                    m =>
                        {
                            m.ToTable("ColorCollectionColorColorClasses").MapLeftKey("ColorCollectionColorId")
                                .MapRightKey("ColorClassId");
                        });
        }
    }
}
