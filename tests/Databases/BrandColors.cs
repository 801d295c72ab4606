namespace Mix2WinNext.Tests.Databases
{
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// A colour of a collection as a brand database keeps it: the collection colour and its name (type 1) and number
    /// (type 2) in language 1, which ViewFlattenedColorCollectionColors shows with the brand's collection.
    /// </summary>
    internal static class BrandColors
    {
        internal static void Add(BrandDbContext c, int id, int collectionId, int colorId, string name, string number = null)
        {
            c.ColorCollectionColors.Add(new ColorCollectionColor { ColorCollectionColorId = id, ColorCollectionId = collectionId, ColorId = colorId });
            // Type 1 is the name and type 2 the number. A null number adds no name row.
            foreach (var (type, text) in new[] { (1, name), (2, number) })
            {
                if (text != null)
                {
                    // The ids reuse the collection colour id, so each id may be given to one
                    // colour only within a context.
                    c.ColorCollectionColorNames.Add(new ColorCollectionColorName
                    {
                        ColorNameId = id, OriginId = type, ColorCollectionColorId = id, LanguageId = 1, DisplayOrder = 1, ColorNameTypeId = type,
                        Name = text, SearchName = text
                    });
                }
            }
        }
    }
}
