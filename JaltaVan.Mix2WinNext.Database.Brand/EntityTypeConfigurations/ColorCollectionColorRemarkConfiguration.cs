/*
 * Maps the link between a collection color and a remark as a pure join entity whose key is the
 * pair of ids.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    public class ColorCollectionColorRemarkConfiguration : EntityTypeConfiguration<ColorCollectionColorRemark>
    {
        public ColorCollectionColorRemarkConfiguration()
        {
            // The composite key allows each remark at most once per color, and both ids come from
            // the application, with the color id first in column order.
            HasKey(cccr => new { cccr.ColorCollectionColorId, cccr.RemarkId });
            Property(cccr => cccr.ColorCollectionColorId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(0);
            Property(cccr => cccr.RemarkId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).HasColumnOrder(1);
        }
    }
}
