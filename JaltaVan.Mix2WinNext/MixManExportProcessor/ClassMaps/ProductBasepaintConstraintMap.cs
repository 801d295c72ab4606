/*
 * Maps the CSV columns of a per-basepaint colorant constraint record onto the entity by header
 * name; no column has a default, so every field goes through CsvHelper's normal type conversion.
 */
namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    using CsvHelper.Configuration;
    using Database.Brand.Entities;

    /// <summary>
    /// Product Basepaint Constraint Map.
    /// </summary>
    public sealed class ProductBasepaintConstraintMap : ClassMap<ProductBasepaintConstraint>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductBasepaintConstraintMap" /> class.
        /// </summary>
        public ProductBasepaintConstraintMap()
        {
            this.Map(m => m.ProductBasepaintId).Name("[ProductBasepaintID]");
            this.Map(m => m.ProductId).Name("[ProductID]");
            this.Map(m => m.TintingSystemId).Name("[TintingSystemID]");
            this.Map(m => m.ColorantId).Name("[ColorantID]");
            // The headers use the abbreviation Pct where the properties say Percentage, so these
            // two columns bind only through the explicit Name and not through the property name.
            this.Map(m => m.MinColorantPercentage).Name("[MinColorantPct]");
            this.Map(m => m.MaxColorantPercentage).Name("[MaxColorantPct]");
        }
    }
}
