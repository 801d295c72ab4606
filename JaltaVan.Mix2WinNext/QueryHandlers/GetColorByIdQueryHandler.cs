using System.Data.Entity;
using System.Linq;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Models.Shared.Colors;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.QueryHandlers.Colors;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Finds one colour of a colour collection, optionally with its reflectances; null when nothing
    /// matches.
    /// </summary>
    public class GetColorByIdQueryHandler : BrandQueryHandler<GetColorByIdQuery, FoundColor>
    {
        private readonly IContextFactory<BrandDbContext> _brandDbFactory;

        public GetColorByIdQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
            _brandDbFactory = brandDbFactory;
        }

        public override FoundColor Handle(GetColorByIdQuery query)
        {
            using (BrandDbContext dbcontext = _brandDbFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // The branches are tried in order and the first that applies decides. A product
                // wins. Next comes a collection colour id of 0 with a positive colour id, then a
                // colour name. Otherwise the collection colour id is used alone. Every branch is
                // limited to the query's colour collection.
                FoundColor result;
                if (query.Product != null)
                {
                    //Constellations are using colors that belong to a SpecificProduct, not the bundle
                    result =
                        dbcontext.ViewFlattenedColorCollectionColors.AsNoTracking()
                            .Where(fccc => fccc.ColorId == query.ColorId && fccc.ColorCollection.ProductColorCollections.Any(x => x.ProductId == query.Product.ProductId) && fccc.BrandColorCollectionId == query.ColorCollectionId)
                            .Include(ccc => ccc.ColorCollection.ProductColorCollections)
                            .ProjectAsSearchColorDto()
                            .FirstOrDefault();
                }
                else if (query.ColorCollectionColorId == 0 && query.ColorId > 0)
                {
                    //Theoretically this should be not possible, but for a legacy reason a SpecType that is a base contains color collections instead of color collection colors[Deprecated in Constellation]
                    result =
                        dbcontext.ViewFlattenedColorCollectionColors.AsNoTracking()
                            .Where(e => e.ColorId == query.ColorId && e.BrandColorCollectionId == query.ColorCollectionId)
                            .ProjectAsSearchColorDto()
                            .FirstOrDefault();
                }
                else if (!string.IsNullOrEmpty(query.ColorName))
                {
                    // withouth product this check for the colorcollectioncolor id and the colorcollection ==> entire bundle input this is used in MiscPages for example
                    result =
                        dbcontext.ViewFlattenedColorCollectionColors.AsNoTracking()
                            .Where(e => e.ColorCollectionColorId == query.ColorCollectionColorId && e.BrandColorCollectionId == query.ColorCollectionId && e.ColorName == query.ColorName)
                            .ProjectAsSearchColorDto()
                            .FirstOrDefault();
                }
                else
                {
                    // withouth product this check for the colorcollectioncolor id and the colorcollection ==> entire bundle input this is used in constellations
                    result =
                        dbcontext.ViewFlattenedColorCollectionColors.AsNoTracking()
                            .Where(e => e.ColorCollectionColorId == query.ColorCollectionColorId && e.BrandColorCollectionId == query.ColorCollectionId)
                            .ProjectAsSearchColorDto()
                            .FirstOrDefault();
                }

                // Reflectances are only read when a colour was found and asked for. The found
                // Color is replaced by a second read of the view that carries them.
                if (result?.Color != null && query.IncludeColorReflectance)
                {
                    result.Color = GetColorReflections(result.Color.ColorCollectionColorId, dbcontext);
                }

                // Null when no row matched.
                return result;
            }
        }

        /// <summary>
        /// Reads the first view row of the collection colour id, with its colour's reflectances;
        /// null when none.
        /// </summary>
        public FlattenedColorCollectionColor GetColorReflections(int colorCollectionColorId, BrandDbContext dbContext)
        {
            return dbContext.ViewFlattenedColorCollectionColors
                .Include(ccc => ccc.Color.ColorReflectances.Select(cr => cr.Reflectance))
                .FirstOrDefault(ccc => ccc.ColorCollectionColorId == colorCollectionColorId);
        }
    }
}
