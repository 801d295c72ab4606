/*
 * Maps remarks with ids that the application supplies. Recipe links and translated names each
 * require a remark, and deleting a remark cascades to neither, so the delete fails while any such
 * row remains.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class RemarkConfiguration : EntityTypeConfiguration<Remark>
    {
        public RemarkConfiguration()
        {
            this.Property(r => r.RemarkId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.HasMany(e => e.RecipeRemarks).WithRequired(e => e.Remark).WillCascadeOnDelete(false);
            this.HasMany(e => e.RemarkNames).WithRequired(e => e.Remark).WillCascadeOnDelete(false);
        }
    }
}
