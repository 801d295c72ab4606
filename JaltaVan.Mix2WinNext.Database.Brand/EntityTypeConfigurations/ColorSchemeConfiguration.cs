/*
 * Maps a color scheme entry for Entity Framework, keyed on a collection color plus a scheme type,
 * with links to the type and to a related collection color.
 */
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    /// <summary>
    /// <see cref="ColorSchemeConfiguration" />
    /// </summary>
    /// <seealso cref="T:System.Data.Entity.ModelConfiguration.EntityTypeConfiguration{ColorScheme}" />
    public class ColorSchemeConfiguration : EntityTypeConfiguration<ColorScheme>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ColorSchemeConfiguration" /> class.
        /// </summary>
        public ColorSchemeConfiguration()
        {
            HasKey(cs => new { cs.ColorCollectionColorId, cs.ColorSchemeTypeId });

            // Deleting a scheme type also deletes its scheme entries.
            HasRequired(cs => cs.ColorSchemeType)
                .WithMany()
                .HasForeignKey(cs => cs.ColorSchemeTypeId)
                .WillCascadeOnDelete();

            // No cascade here: a related color still referenced by an entry can't be deleted until
            // those entries are removed.
            HasRequired(cs => cs.RelatedColorCollectionColor)
                .WithMany()
                .HasForeignKey(cs => cs.RelatedColorCollectionColorId)
                .WillCascadeOnDelete(false);
        }
    }
}
