/*
 * Configures related product colors so that the database never generates their Id, which naming
 * convention makes the key, and the application must set it before insert.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class RelatedProductColorConfiguration : EntityTypeConfiguration<RelatedProductColor>
    {
        public RelatedProductColorConfiguration()
        {
            this.Property(rpc => rpc.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
