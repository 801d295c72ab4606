/*
 * Binds BrandColorCollection properties to bracketed column headers through CsvHelper, so each row
 * ties a brand to a color collection with its names, display order and calculation type.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class BrandColorCollectionMap : ClassMap<BrandColorCollection>
    {
        public BrandColorCollectionMap()
        {
            Map(m => m.BrandId).Name("[BrandID]");
            Map(m => m.ColorCollectionId).Name("[ColorCollectionID]");
            Map(m => m.Name).Name("[Name]");
            Map(m => m.ShortName).Name("[ShortName]");
            Map(m => m.DisplayOrder).Name("[DisplayOrder]");
            // The header spells InShopCalcTypeID while the property spells Calctype; the header
            // text is what has to match the file's column name.
            Map(m => m.InShopCalctypeId).Name("[InShopCalcTypeID]");
        }
    }
}
