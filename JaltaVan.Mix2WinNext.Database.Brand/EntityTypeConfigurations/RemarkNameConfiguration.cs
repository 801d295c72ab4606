/*
 * Maps one name per remark and language, keyed by both ids, which the application supplies. The
 * full name is required, up to 255 characters, and the short name is optional, up to 50.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class RemarkNameConfiguration : EntityTypeConfiguration<RemarkName>
    {
        public RemarkNameConfiguration()
        {
            // A second row for the same remark and language pair breaks this key.
            this.HasKey(rn => new { rn.RemarkId, rn.LanguageId });

            this.Property(rn => rn.RemarkId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(0);
            this.Property(rn => rn.LanguageId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(1);
            this.Property(rn => rn.Name).IsRequired().HasMaxLength(255);
            this.Property(rn => rn.ShortName).HasMaxLength(50);
        }
    }
}
