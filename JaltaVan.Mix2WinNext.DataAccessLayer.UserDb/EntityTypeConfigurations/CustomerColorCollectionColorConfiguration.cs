/*
 * Maps the customer color collection color entity to its table with a four-part composite key:
 * customer, color collection color, product and product base paint. None of the four key columns
 * is generated by the database, so the application must set every key value before saving.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.User;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    public class CustomerColorCollectionColorConfiguration : EntityTypeConfiguration<CustomerColorCollectionColor>
    {
        public CustomerColorCollectionColorConfiguration()
        {
            // The key order follows the anonymous type, so a row is identified by all four values
            // together and two rows may share any three of them.
            HasKey(pbks => new { pbks.CustomerId, pbks.ColorCollectionColorId, pbks.ProductId, pbks.ProductBasepaintId });
            Property(pbks => pbks.CustomerId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(c => c.ColorCollectionColorId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(c => c.ProductId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(c => c.ProductBasepaintId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
