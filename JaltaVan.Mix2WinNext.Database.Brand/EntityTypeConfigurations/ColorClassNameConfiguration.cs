/*
 * Maps the per-language name of a color class, keyed on the pair of class and language.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;

    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    public class ColorClassNameConfiguration : EntityTypeConfiguration<ColorClassName>
    {
        public ColorClassNameConfiguration()
        {
            // Because of this composite key there is one name row per class and language, so a
            // second row with the same pair is rejected.
            HasKey(ccn => new { ccn.ColorClassId, ccn.LanguageId });

            Property(ccn => ccn.ColorClassId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(0);
            Property(ccn => ccn.LanguageId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(1);
            Property(ccn => ccn.Name).IsRequired().HasMaxLength(255);
            Property(ccn => ccn.ShortName).HasMaxLength(50);
        }
    }
}
