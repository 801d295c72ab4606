/*
 * Maps an InShopCalctype row onto its entity. The header is spelled InShopCalcTypeID even though
 * the class spells Calctype.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class InShopCalctypeMap : ClassMap<InShopCalctype>
    {
        public InShopCalctypeMap()
        {
            Map(m => m.InShopCalctypeId).Name("[InShopCalcTypeID]");
            Map(m => m.Name).Name("[Name]");
            Map(m => m.ShortName).Name("[ShortName]");
        }
    }
}
