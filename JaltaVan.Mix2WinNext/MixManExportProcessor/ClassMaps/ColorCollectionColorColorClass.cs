/*
 * CsvHelper class maps that bind bracketed CSV header names such as "[ColorClassID]" to the
 * properties of brand entities, plus one plain class for the colour-collection-colour to
 * colour-class link rows. The maps are registered on a CsvReader by GenericStrategy, which reads
 * records through them. For bulk inserts it also strips the brackets from each header name and
 * matches the result case-insensitively against the store model's property names to pick the
 * destination column. Each header name below must therefore also be a column name of the target
 * table.
 */
namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    using CsvHelper.Configuration;

    /// <summary>
    /// Row type for the colour-collection-colour to colour-class link; GenericStrategy maps its
    /// name to the table "ColorCollectionColorColorClasses" rather than asking the model.
    /// </summary>
    public class ColorCollectionColorColorClass
    {
        public int ColorCollectionColorId { get; set; }

        public int ColorClassId { get; set; }
    }

    /// <summary>
    /// Header names keep their square brackets, so the CSV header row must contain them literally,
    /// e.g. "[ColorClassID]" rather than "ColorClassID".
    /// </summary>
    public sealed class ColorCollectionColorColorClassMap : ClassMap<ColorCollectionColorColorClass>
    {
        public ColorCollectionColorColorClassMap()
        {
            Map(m => m.ColorCollectionColorId).Name("[ColorCollectionColorID]");
            Map(m => m.ColorClassId).Name("[ColorClassID]");
        }
    }

    public sealed class ColorSchemeTypeMap : ClassMap<Database.Brand.Entities.ColorSchemeType>
    {
        public ColorSchemeTypeMap()
        {
            Map(m => m.ColorSchemeTypeId).Name("[ColorSchemeTypeID]");
            Map(m => m.Name).Name("[Name]");
        }
    }

    /// <summary>
    /// RelatedColorCollectionColorId is a second colour reference alongside ColorCollectionColorId,
    /// and both come from their own columns.
    /// </summary>
    public sealed class ColorSchemeMap : ClassMap<Database.Brand.Entities.ColorScheme>
    {
        public ColorSchemeMap()
        {
            Map(m => m.ColorCollectionColorId).Name("[ColorCollectionColorID]");
            Map(m => m.ColorSchemeTypeId).Name("[ColorSchemeTypeID]");
            Map(m => m.RelatedColorCollectionColorId).Name("[RelatedColorCollectionColorID]");
        }
    }

    public sealed class BrandCansizeMap : ClassMap<Database.Brand.Entities.BrandCansize>
    {
        public BrandCansizeMap()
        {
            Map(m => m.BrandId).Name("[BrandID]");
            Map(m => m.CansizeId).Name("[CansizeID]");
            Map(m => m.Name).Name("[Name]");
            Map(m => m.ShortName).Name("[ShortName]");
            Map(m => m.DisplayOrder).Name("[DisplayOrder]");
        }
    }

    public sealed class BrandColorantMap : ClassMap<Database.Brand.Entities.BrandColorant>
    {
        public BrandColorantMap()
        {
            Map(m => m.BrandId).Name("[BrandID]");
            Map(m => m.ColorantId).Name("[ColorantID]");
            Map(m => m.Name).Name("[Name]");
            Map(m => m.ShortName).Name("[ShortName]");
            Map(m => m.Barcode).Name("[Barcode]");
            Map(m => m.Classification).Name("[Classification]");
        }
    }

    public sealed class NonFeasibleRemarkMap : ClassMap<Database.Brand.Entities.NonFeasibleRemark>
    {
        public NonFeasibleRemarkMap()
        {
            Map(m => m.ColorId).Name("[ColorID]");
            Map(m => m.ProductId).Name("[ProductID]");
            Map(m => m.RemarkId).Name("[RemarkID]");
            Map(m => m.DisplayOrder).Name("[DisplayOrder]");
        }
    }

    /// <summary>
    /// Data is read from the "[Data]" column like any other field, using whatever CsvHelper type
    /// converter applies to the property's type.
    /// </summary>
    public sealed class ProductBasepaintMultiKSMap : ClassMap<Database.Brand.Entities.ProductBasepaintMultiKS>
    {
        public ProductBasepaintMultiKSMap()
        {
            Map(m => m.ProductBasepaintId).Name("[ProductBasepaintID]");
            Map(m => m.SpectroTypeId).Name("[SpectroTypeID]");
            Map(m => m.ReflectionType).Name("[ReflectionType]");
            Map(m => m.CriteriaSetId).Name("[CriteriaSetID]");
            Map(m => m.Data).Name("[Data]");
        }
    }
}
