/*
 * Maps a localized name of a collection color onto ColorCollectionColorName.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ColorCollectionColorNameMap : ClassMap<ColorCollectionColorName>
    {
        public ColorCollectionColorNameMap()
        {
            Map(m => m.ColorNameId).Name("[ColorNameID]");
            Map(m => m.OriginId).Name("[OriginID]");
            // Empty fields fall back to -1 for the collection color, language and name type IDs,
            // and to 0 for display order. The name ID, origin ID, name and search name have no
            // fallback.
            Map(m => m.ColorCollectionColorId).Name("[ColorCollectionColorID]").Default(-1);
            Map(m => m.LanguageId).Name("[LanguageID]").Default(-1);
            Map(m => m.DisplayOrder).Name("[DisplayOrder]").Default(0);
            Map(m => m.ColorNameTypeId).Name("[ColorNameTypeID]").Default(-1);
            Map(m => m.Name).Name("[Name]");
            Map(m => m.SearchName).Name("[SearchName]");
        }
    }
}
