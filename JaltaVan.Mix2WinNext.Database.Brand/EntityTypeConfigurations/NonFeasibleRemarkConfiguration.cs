/*
 * Maps NonFeasibleRemark with Entity Framework's fluent API. Its key combines the color, product
 * and remark ids, and the application supplies all three rather than the database generating them.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class NonFeasibleRemarkConfiguration : EntityTypeConfiguration<NonFeasibleRemark>
    {
        public NonFeasibleRemarkConfiguration()
        {
            // A given remark can appear at most once for each color and product pair, but the same
            // remark can recur for other pairs.
            HasKey(br => new { br.ColorId, br.ProductId, br.RemarkId });
            // Column orders 0 to 3 put the three key columns first and DisplayOrder last.
            Property(br => br.ColorId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(0);
            Property(br => br.ProductId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(1);
            Property(br => br.RemarkId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(2);
            Property(br => br.DisplayOrder).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(3);
        }
    }
}
