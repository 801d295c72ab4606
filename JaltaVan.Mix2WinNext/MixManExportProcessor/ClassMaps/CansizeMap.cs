/*
 * Maps a can size row, made of its ID, contents and unit ID, onto Cansize by bracketed header
 * name.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class CansizeMap : ClassMap<Cansize>
    {
        public CansizeMap()
        {
            Map(m => m.CansizeId).Name("[CansizeID]");
            Map(m => m.Contents).Name("[Contents]");
            Map(m => m.UnitId).Name("[UnitID]");
        }
    }
}
