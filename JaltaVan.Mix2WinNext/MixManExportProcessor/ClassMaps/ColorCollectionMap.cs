/*
 * Maps a color collection row, made of its ID, name and short name, onto ColorCollection by
 * bracketed header name.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ColorCollectionMap : ClassMap<ColorCollection>
    {
        public ColorCollectionMap()
        {
            Map(m => m.ColorCollectionId).Name("[ColorCollectionID]");
            Map(m => m.Name).Name("[Name]");
            Map(m => m.ShortName).Name("[ShortName]");
        }
    }
}
