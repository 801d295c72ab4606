/*
 * Looks up one flattened color collection color in a brand database and returns it as a
 * FoundColor, or null when nothing matches. HandleAsync opens a context for the query's main brand
 * database, picks one of four filters based on which query fields are set, and projects the first
 * match. When reflectance is requested, it calls GetColorReflections on the same context before
 * the using block disposes it.
 */
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Models.Shared.Colors;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.QueryHandlers.Colors;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Query handler to get a color by Id
    /// </summary>
    public class GetColorByIdAsyncQueryHandler : AsyncBrandQueryHandler<GetColorByIdQuery, FoundColor>
    {
        /// <summary>
        /// Factory used by HandleAsync to open a fresh brand context on every call.
        /// </summary>
        private readonly IContextFactory<BrandDbContext> _brandDbFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="GetColorByIdAsyncQueryHandler"/> class.
        /// </summary>
        /// <param name="brandDbFactory">The brand database factory.</param>
        public GetColorByIdAsyncQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
            _brandDbFactory = brandDbFactory;
        }

        /// <summary>
        /// Handles the async.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Task</returns>
        public override async Task<FoundColor> HandleAsync(GetColorByIdQuery parameters)
        {
            // The context is disposed when this block ends, so the reflectance lookup below has to
            // run inside it.
            using (var dbContext = _brandDbFactory.Create(parameters.Brand.MainBrand.DatabaseName))
            {
                FoundColor colorDto;


                // The branches are checked in order and the first hit wins, so a non-null Product
                // overrides every other field. For example, with Product null,
                // ColorCollectionColorId 0 and ColorId 12, the second branch runs and matches
                // color 12 within the collection.
                if (parameters.Product != null)
                {
                    // Matches the color only if its collection is linked to the query's product;
                    // if several rows qualify, FirstOrDefaultAsync keeps the first.
                    colorDto =
                        await dbContext.ViewFlattenedColorCollectionColors
                            .AsNoTracking()
                            .Where(
                                fccc =>
                                    fccc.ColorId == parameters.ColorId &&
                                    fccc.ColorCollection.ProductColorCollections.Any(
                                        x => x.ProductId == parameters.Product.ProductId) &&
                                    fccc.BrandColorCollectionId == parameters.ColorCollectionId)
                            .Include(ccc => ccc.ColorCollection.ProductColorCollections)
                            .ProjectAsSearchColorDto()
                            .FirstOrDefaultAsync()
                            .ConfigureAwait(false);
                }
                else if (parameters.ColorCollectionColorId == 0 && parameters.ColorId > 0)
                {
                    // Searches by ColorId within the collection and ignores the color collection
                    // color id, which is 0 on this path.
                    colorDto = await dbContext.ViewFlattenedColorCollectionColors.AsNoTracking()
                        .Where(e => e.ColorId == parameters.ColorId &&
                                    e.BrandColorCollectionId == parameters.ColorCollectionId)
                        .ProjectAsSearchColorDto()
                        .FirstOrDefaultAsync()
                        .ConfigureAwait(false);
                }
                else if (!string.IsNullOrEmpty(parameters.ColorName))
                {
                    // Reached when ColorCollectionColorId is non-zero or ColorId is not positive;
                    // the id, collection and exact name must all match.
                    colorDto = await dbContext.ViewFlattenedColorCollectionColors.AsNoTracking()
                        .Where(e => e.ColorCollectionColorId == parameters.ColorCollectionColorId &&
                                    e.BrandColorCollectionId == parameters.ColorCollectionId &&
                                    e.ColorName == parameters.ColorName)
                        .ProjectAsSearchColorDto()
                        .FirstOrDefaultAsync()
                        .ConfigureAwait(false);
                }
                else
                {
                    // Fallback filter on the color collection color id and collection alone.
                    colorDto = await dbContext.ViewFlattenedColorCollectionColors.AsNoTracking()
                        .Where(e => e.ColorCollectionColorId == parameters.ColorCollectionColorId &&
                                    e.BrandColorCollectionId == parameters.ColorCollectionId)
                        .ProjectAsSearchColorDto()
                        .FirstOrDefaultAsync()
                        .ConfigureAwait(false);
                }

                // A missing match or a null Color skips the reload, so a null result is returned
                // unchanged.
                if (colorDto?.Color != null && parameters.IncludeColorReflectance)
                {
                    // Replaces the projected color with a row reloaded by its id, this time
                    // including reflectance data.
                    colorDto.Color = GetColorReflections(colorDto.Color.ColorCollectionColorId, dbContext);
                }

                return colorDto;
            }
        }

        /// <summary>
        /// Gets the color reflections.
        /// </summary>
        /// <param name="colorCollectionColorId">The color collection color identifier.</param>
        /// <param name="dbContext">The database context.</param>
        /// <returns>Color reflection</returns>
        private static FlattenedColorCollectionColor GetColorReflections(int colorCollectionColorId, BrandDbContext dbContext)
        {
            // A null context yields null, which would leave colorDto.Color null.
            if (dbContext == null)
            {
                return null;
            }

            // Eager-loads every ColorReflectance together with its Reflectance and runs
            // synchronously; returns null if no row has this id.
            return dbContext.ViewFlattenedColorCollectionColors
                            .Include(ccc => ccc.Color.ColorReflectances.Select(cr => cr.Reflectance))
                            .FirstOrDefault(ccc => ccc.ColorCollectionColorId == colorCollectionColorId);
        }
    }
}
