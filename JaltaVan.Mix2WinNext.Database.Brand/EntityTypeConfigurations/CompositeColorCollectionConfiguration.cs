/*
 * Maps CompositeColorCollection as a table keyed on two application-supplied values. Both are the
 * foreign keys set up in the ColorCollection mapping.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class CompositeColorCollectionConfiguration : EntityTypeConfiguration<CompositeColorCollection>
    {
        public CompositeColorCollectionConfiguration()
        {
            // The pair forms the key, so a given ComponentId can appear only once under a given
            // ColorCollectionId.
            this.HasKey(ccc => new { ccc.ColorCollectionId, ccc.ComponentId });
            // ColorCollectionId is ordered before ComponentId in the table.
            this.Property(ccc => ccc.ColorCollectionId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(0);
            this.Property(ccc => ccc.ComponentId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(1);
        }
    }
}
