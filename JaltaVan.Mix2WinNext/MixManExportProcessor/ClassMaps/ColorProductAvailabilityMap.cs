/*
 * Maps which products a color is available in onto ColorProductAvailability, with one row per
 * color and product pair.
 */
using CsvHelper.Configuration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ColorProductAvailabilityMap : ClassMap<ColorProductAvailability>
    {
        public ColorProductAvailabilityMap()
        {
            Map(m => m.ColorId).Name("[ColorID]");
            Map(m => m.ProductId).Name("[ProductID]");
            // An empty availability field reads as ProductAvailabilityType.NONE.
            Map(m => m.Availability).Name("[Availability]").Default(ProductAvailabilityType.NONE);
        }
    }
}
