/*
 * Maps a color class name row onto ColorClassName, keyed by class and language IDs and carrying a
 * full name and a short name.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ColorClassNameMap : ClassMap<ColorClassName>
    {
        public ColorClassNameMap()
        {
            Map(m => m.ColorClassId).Name("[ColorClassID]");
            Map(m => m.LanguageId).Name("[LanguageID]");
            Map(m => m.Name).Name("[Name]");
            Map(m => m.ShortName).Name("[ShortName]");
        }
    }
}
