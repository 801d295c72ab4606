/*
 * Maps the link between a brand and a language for Entity Framework as a bare pair of ids that
 * form the key and are set by the application.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    /// <summary>
    /// <see cref="BrandLanguageConfiguration" />
    /// </summary>
    /// <seealso cref="T:System.Data.Entity.ModelConfiguration.EntityTypeConfiguration{BrandLanguage}" />
    public class BrandLanguageConfiguration : EntityTypeConfiguration<BrandLanguage>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BrandLanguageConfiguration" /> class.
        /// </summary>
        public BrandLanguageConfiguration()
        {
            // Each language can be tied to a brand only once; the column orders 0 and 1 fix the
            // key order BrandId then LanguageId.
            HasKey(x => new { x.BrandId, x.LanguageId });

            Property(x => x.BrandId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(0);

            Property(x => x.LanguageId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(1);
        }
    }
}
