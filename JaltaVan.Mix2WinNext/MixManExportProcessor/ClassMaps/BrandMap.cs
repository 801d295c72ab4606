/*
 * Ties Brand properties to bracketed column headers so CsvHelper can fill or write one brand per
 * row.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class BrandMap : ClassMap<Brand>
    {
        public BrandMap()
        {
            Map(m => m.BrandId).Name("[BrandID]");
            Map(m => m.Name).Name("[Name]");
            Map(m => m.ShortName).Name("[ShortName]");
            // When this field or the next is empty, CsvHelper reads the value as -1 rather than
            // converting empty text.
            Map(m => m.UnitId).Name("[UnitID]").Default(-1);
            Map(m => m.InShopCalctypeId).Name("[InShopCalcTypeID]").Default(-1);
        }
    }
}
