/*
 * Maps one color's placement in a color collection onto ColorCollectionColor, giving its page, row
 * and column numbers and names plus its barcode.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ColorCollectionColorMap : ClassMap<ColorCollectionColor>
    {
        public ColorCollectionColorMap()
        {
            Map(m => m.ColorCollectionColorId).Name("[ColorCollectionColorID]");
            // An empty collection or color ID reads as -1. The columns without Default depend on
            // their property type's converter when the field is empty.
            Map(m => m.ColorCollectionId).Name("[ColorCollectionID]").Default(-1);
            Map(m => m.ColorId).Name("[ColorID]").Default(-1);
            Map(m => m.PageNr).Name("[PageNr]");
            Map(m => m.RowNr).Name("[RowNr]");
            Map(m => m.ColumnNr).Name("[ColumnNr]");
            Map(m => m.Barcode).Name("[Barcode]");
            Map(m => m.PageName).Name("[PageName]");
            Map(m => m.RowName).Name("[RowName]");
            Map(m => m.ColumnName).Name("[ColumnName]");
        }
    }
}
