/*
 * Maps the CSV columns of a basepaint-per-cansize record onto the entity by header name, with
 * bracketed column names throughout and a default only for Punch.
 */
namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    using CsvHelper.Configuration;
    using Database.Brand.Entities;

    /// <summary>
    /// Product Basepaint Cansize Mapping.
    /// </summary>
    public sealed class ProductBasepaintCansizeMap : ClassMap<ProductBasepaintCansize>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductBasepaintCansizeMap" /> class.
        /// </summary>
        public ProductBasepaintCansizeMap()
        {
            this.Map(m => m.ProductBasepaintId).Name("[ProductBasepaintID]");
            this.Map(m => m.CansizeId).Name("[CansizeID]");
            this.Map(m => m.Barcode).Name("[Barcode]");
            // Punch is the only column in this map with a default, so an empty field reads as
            // false instead of going through normal conversion.
            this.Map(m => m.Punch).Name("[Punch]").Default(false);
            this.Map(m => m.Height).Name("[Height]");
            this.Map(m => m.AlternativeHeight).Name("[AlternativeHeight]");
            this.Map(m => m.Weight).Name("[Weight]");
            // The header contains a hyphen, which cannot appear in a C# property name, so this
            // column's name differs from its property in more than the brackets.
            this.Map(m => m.SapArticleId).Name("[SAP-ArticleID]");
        }
    }
}
