/*
 * Maps bracketed CSV headers onto Unit, with fallbacks for the order, flag and factor columns when
 * a read field is empty.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class UnitMap : ClassMap<Unit>
    {
        public UnitMap()
        {
            this.Map(m => m.UnitId).Name("[UnitID]");
            this.Map(m => m.Name).Name("[Name]");
            this.Map(m => m.ShortName).Name("[ShortName]");
            // Empty DisplayOrder, IsVolume and ConversionFactor fields read as 0, false and 1
            // respectively.
            this.Map(m => m.DisplayOrder).Name("[DisplayOrder]").Default(0);
            this.Map(m => m.IsVolume).Name("[IsVolume]").Default(false);
            this.Map(m => m.ConversionFactor).Name("[ConversionFactor]").Default(1);
        }
    }
}
