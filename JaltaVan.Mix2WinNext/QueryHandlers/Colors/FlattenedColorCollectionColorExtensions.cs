/*
 * Builds an Entity Framework projection of flattened colour collection colours into found colours.
 * The result stays a query, so it is translated to SQL and callers can filter or page it further.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers.Colors
{
    using System.Linq;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;

    /// <summary>
    /// Projects flattened colour collection colours into found colours.
    /// </summary>
    internal static class FlattenedColorCollectionColorExtensions
    {
        /// <summary>
        /// DefaultIfEmpty turns the SelectMany into a left join: a colour whose collection has no
        /// brand colour collection for its brand still yields one row, with ColorCollection null.
        /// Each colour value takes the first reflectance of the colour and is cast to double?, so a
        /// colour without reflectances gets null rather than 0.
        /// </summary>
        public static IQueryable<FoundColor> ProjectAsSearchColorDto(this IQueryable<FlattenedColorCollectionColor> source)
        {
            // With the colour's collection as its brand names it (the brand and the collection are its key: one at most).
            return source.SelectMany(fccc => fccc.ColorCollection.BrandColorCollections.Where(bcc => bcc.BrandId == fccc.BrandColorCollectionBrandId).DefaultIfEmpty(), (fccc, bcc) => new SearchColorDTO
            {
                ColorCollectionColorId = fccc.ColorCollectionColorId,
                CollectionId = fccc.BrandColorCollectionId,
                ColorCollectionName = fccc.BrandColorCollectionName,
                ColorCollection = bcc,
                ColorId = fccc.ColorId,
                ColorName = fccc.ColorName,
                ColorNumberOne = fccc.ColorNumberOne,
                ColorNumberTwo = fccc.ColorNumberTwo,
                Rgb = fccc.Color.ColorReflectances.Select(cr => cr.Reflectance.Rgb).FirstOrDefault(),
                CieL = fccc.Color.ColorReflectances.Select(cr => (double?)cr.Reflectance.CieL).FirstOrDefault(),
                Ciea = fccc.Color.ColorReflectances.Select(cr => (double?)cr.Reflectance.Ciea).FirstOrDefault(),
                Cieb = fccc.Color.ColorReflectances.Select(cr => (double?)cr.Reflectance.Cieb).FirstOrDefault(),
                OwnerTypeId = fccc.Color.OwnerTypeId,
                Color = fccc
            });
        }
    }
}
