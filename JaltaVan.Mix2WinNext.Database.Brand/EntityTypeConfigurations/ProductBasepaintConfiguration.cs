/*
 * Configures ProductBasepaint: an id the application assigns, text limits, several properties
 * mapped to shorter or hyphenated column names, and its links to eight sets of dependent rows.
 * Each one-to-many child requires a basepaint and has cascade delete switched off. Deleting a
 * basepaint therefore needs its children removed first.
 */
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ProductBasepaintConfiguration : EntityTypeConfiguration<ProductBasepaint>
    {
        public ProductBasepaintConfiguration()
        {
            // The id is not an identity value, so every insert must set ProductBasepaintId itself.
            Property(pb => pb.ProductBasepaintId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

            // Name is mandatory and limited to 255 characters. ShortName is optional and limited
            // to 50.
            Property(pb => pb.Name).IsRequired().HasMaxLength(255);
            Property(pb => pb.ShortName).HasMaxLength(50);
            Property(pb => pb.MaxColorantPercentage).HasColumnName("MaxColorantPct");
            Property(pb => pb.MinColorantPercentage).HasColumnName("MinColorantPct");
            Property(pb => pb.BasepaintPercentage).HasColumnName("BasepaintPct");
            Property(pb => pb.SapSefi).HasColumnName("SAP-SEFI");
            Property(pb => pb.MinLrv);
            Property(pb => pb.MinChroma);

            HasMany(e => e.ProductBasepaintCansizes).WithRequired(e => e.ProductBasepaint).WillCascadeOnDelete(false);
            HasMany(e => e.ProductBasepaintConstraints).WithRequired(e => e.ProductBasepaint).WillCascadeOnDelete(false);
            // This is a one-to-zero-or-one link: a basepaint has at most one KS row, and that
            // row's key is the basepaint id. Cascade delete is not set here.
            HasOptional(e => e.ProductBasepaintKS).WithRequired(e => e.ProductBasepaint);
            HasMany(e => e.ProductBasepaintMultiKS).WithRequired(e => e.ProductBasepaint).WillCascadeOnDelete(false);
            HasMany(e => e.ProductColorantConstraints).WithRequired(e => e.ProductBasepaint).WillCascadeOnDelete(false);
            HasMany(e => e.ProductColorantKS).WithRequired(e => e.ProductBasepaint).WillCascadeOnDelete(false);
            HasMany(e => e.ProductColorantMultiKS).WithRequired(e => e.ProductBasepaint).WillCascadeOnDelete(false);
            HasMany(e => e.Recipes).WithRequired(e => e.ProductBasepaint).WillCascadeOnDelete(false);
        }
    }
}
