/*
 * Maps a color row and its two boolean flags onto Color by bracketed header name.
 */
using CsvHelper.Configuration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ColorMap : ClassMap<Color>
    {
        public ColorMap()
        {
            Map(m => m.ColorId).Name("[ColorID]");
            // Empty flag fields read as false. Note that the header casing, ReadyMix and GCCR,
            // differs from the property names.
            Map(m => m.IsReadymixColor).Name("[IsReadyMixColor]").Default(false);
            Map(m => m.IsGccrColor).Name("[IsGCCRColor]").Default(false);
        }
    }
}
