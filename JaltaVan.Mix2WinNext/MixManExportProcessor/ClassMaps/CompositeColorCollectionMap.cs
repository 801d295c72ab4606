/*
 * Maps the components of a composite color collection onto CompositeColorCollection, listing each
 * component ID under its collection ID in display order.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class CompositeColorCollectionMap : ClassMap<CompositeColorCollection>
    {
        public CompositeColorCollectionMap()
        {
            Map(m => m.ColorCollectionId).Name("[ColorCollectionID]");
            Map(m => m.ComponentId).Name("[ComponentID]");
            Map(m => m.DisplayOrder).Name("[DisplayOrder]");
        }
    }
}
