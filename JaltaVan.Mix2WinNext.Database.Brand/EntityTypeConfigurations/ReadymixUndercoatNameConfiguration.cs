/*
 * Maps per-language names of a readymix undercoat, keyed on undercoat id plus language id, so a
 * second name for the same language is rejected as a duplicate key.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;


namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ReadymixUndercoatNameConfiguration : EntityTypeConfiguration<ReadymixUndercoatName>
    {
        public ReadymixUndercoatNameConfiguration()
        {
            // Column orders 0 and 1 make Find take (readymixUndercoatId, languageId), and both
            // parts are assigned by the application.
            HasKey(run => new { run.ReadymixUndercoatId, run.LanguageId });

            Property(run => run.ReadymixUndercoatId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(0);

            Property(run => run.LanguageId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None)
                .HasColumnOrder(1);

            Property(run => run.Name)
                .IsRequired()
                .HasMaxLength(255);

            Property(run => run.ShortName)
                .HasMaxLength(50);
        }
    }
}
