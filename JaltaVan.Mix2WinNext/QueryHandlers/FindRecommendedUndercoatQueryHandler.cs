/*
 * Builds the list of undercoats recommended for a product and color, optionally tied to one
 * recipe. A ready-mix undercoat linked to the original recipe is added first. Related
 * product-color rows are then loaded and each is expanded into its flattened collection colors. A
 * row that names a related recipe and base paint yields undercoats read from stored recipes; any
 * other row may yield one undercoat computed by the in-shop calculator. The query is stored in a
 * field for the duration of the call so both helper methods can read its brand.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Data.Entity;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.QueryHandlers.Colors;
    using JaltaVan.Mix2WinNext.Services.Contracts.Factories;
    using JaltaVan.Mix2WinNext.Services.Contracts.InshopCalculation;
    using RecommendedUndercoat = JaltaVan.Mix2WinNext.Models.Shared.Recipes.RecommendedUndercoat;

    public class FindRecommendedUndercoatQueryHandler : AsyncContextQueryHandler<BrandDbContext, FindRecommendedUndercoatQuery, List<RecommendedUndercoat>>
    {
        private readonly IInShopCalculator _inshopCalculator;
        private readonly IMixManRecipeBasedDispenseColorantFactory _mixManRecipeBasedDispenseColorantFactory;

        /// <summary>
        /// Replaced at the start of every HandleInternalAsync call and read by both helpers to fill
        /// the Brand of each undercoat they build.
        /// </summary>
        private FindRecommendedUndercoatQuery _query;

        public FindRecommendedUndercoatQueryHandler(IContextFactory<BrandDbContext> brandDbFactory, IInShopCalculator inshopCalculator, IMixManRecipeBasedDispenseColorantFactory mixManRecipeBasedDispenseColorantFactory) : base(brandDbFactory)
        {
            this._inshopCalculator = inshopCalculator;
            this._mixManRecipeBasedDispenseColorantFactory = mixManRecipeBasedDispenseColorantFactory;
        }

        protected override async Task<List<RecommendedUndercoat>> HandleInternalAsync(BrandDbContext context, FindRecommendedUndercoatQuery query)
        {
            // Guards the query before it is stored and dereferenced below.
            GeneralExtensions.ThrowArgumentNullIfNull(query, nameof(query));

            this._query = query;

            List<RecommendedUndercoat> undercoats = new List<RecommendedUndercoat>();

            // The ready-mix entry needs both a recipe id and a stored recipe with
            // ReadymixUndercoatId; a missing recipe makes originalRecipe null, and the ?. skips
            // the block.
            if (query.RecipeId.HasValue)
            {
                var originalRecipe = await context.Recipes.FirstOrDefaultAsync(e => e.RecipeId == query.RecipeId).ConfigureAwait(false);
                if (originalRecipe?.ReadymixUndercoatId != null)
                {
                    // All names sharing the ready-mix id go into one RecommendedUndercoat marked
                    // IsReadyMix, not one entry per name.
                    var readyMixUnderCoats = await context.ReadymixUndercoatNames.Where(e => e.ReadymixUndercoatId == originalRecipe.ReadymixUndercoatId).ToListAsync().ConfigureAwait(false);
                    undercoats.Add(new RecommendedUndercoat { IsReadyMix = true, ReadyMixUndercoats = readyMixUnderCoats});
                }
            }

            // Eager includes load the navigation used later (Product1 with its tinting system and
            // base paints, color reflectances, brand collections) together with the rows matching
            // both product and color.
            var relatedColorCollectionColors =
                await context.RelatedProductColors.Include(e => e.Product1.TintingSystem.Shotsize.Unit)
                    .Include(e => e.Product1.ProductBasepaints).Include(e => e.Product1.TintingSystem.Unit).Include(e => e.ColorCollectionColor.ColorCollectionColorNames)
                    .Include(e => e.ColorCollectionColor.Color.ColorReflectances.Select(r => r.Reflectance)).Include(e => e.ColorCollectionColor.ColorCollection.BrandColorCollections).Where(e => e.ProductId == query.ProductId && e.ColorId == query.ColorId)
                    .ToListAsync().ConfigureAwait(false);
            var relatedColorCollectionColorIds = relatedColorCollectionColors.Select(rpc => rpc.ColorCollectionColor.ColorCollectionColorId).ToList();

            // This stays an unexecuted query: the ids become an IN filter, and each enumeration of
            // the local function below runs a fresh database query for one collection color.
            var relatedFlattenedColorCollectionColors =
                context.ViewFlattenedColorCollectionColors.Where(fccc => relatedColorCollectionColorIds.Contains(fccc.ColorCollectionColorId));

            IEnumerable<FlattenedColorCollectionColor> FlattenedColorCollectionColorsFillter(int colorCollectionColorId)
            {
                return relatedFlattenedColorCollectionColors
                    .Where(rfccc => rfccc.ColorCollectionColorId == colorCollectionColorId);
            }

            // With a recipe id, rows are narrowed first to that recipe and base paint, then to the
            // recipe alone. For example, RecipeId 5 and BasePaintId 2 with rows only for (5, 3):
            // the first filter is empty, the second finds (5, 3).
            if (query.RecipeId.HasValue)
            {
                var foundRelatedColorCollectionColors = relatedColorCollectionColors.Where(e => e.RecipeId == query.RecipeId && e.ProductBasepaintId == query.BasePaintId).ToList();
                if (!foundRelatedColorCollectionColors.Any())
                {
                    foundRelatedColorCollectionColors = relatedColorCollectionColors.Where(e => e.RecipeId == query.RecipeId).ToList();
                }

                // When any recipe-specific row exists, only those rows are processed and the
                // method returns early; otherwise control falls through to the loop over all rows.
                if (foundRelatedColorCollectionColors.Any())
                {
                    foreach (var related in foundRelatedColorCollectionColors)
                    {
                        foreach (var cc in FlattenedColorCollectionColorsFillter(related.ColorCollectionColor.ColorCollectionColorId))
                        {
                            // A stored recipe is used only when both related ids are present.
                            // Otherwise the calculator decides; when it declines, nothing is added
                            // for this color.
                            if (related.RelatedRecipeId != null && related.RelatedProductBasepaintId != null)
                            {
                                var undercoatsFromRecipe = await this.GetUndercoatsForRecipe(
                                    context, cc, query.ExtendedBrand.Brand.BrandId, related.RelatedRecipeId.Value, related.RelatedProductBasepaintId.Value).ConfigureAwait(false);
                                undercoats.AddRange(undercoatsFromRecipe);
                            }
                            else
                            {
                                var searchColor = new SearchColorDTO { ColorId = cc.ColorId };

                                // Only the first brand link of the collection is passed to the
                                // calculator's decision.
                                if (this._inshopCalculator.ShouldUseInshopCalculation(query.ExtendedBrand, related.Product1, related.ColorCollectionColor.ColorCollection.BrandColorCollections.FirstOrDefault(), searchColor))
                                {
                                    var calculatedUndercoat = this.GetCalculatedUndercoat(query.ExtendedBrand, cc, related.Product1);
                                    if (calculatedUndercoat != null)
                                    {
                                        undercoats.Add(calculatedUndercoat);
                                    }
                                }
                            }
                        }
                    }
                    // Returning here skips the general loop, so recipe-specific rows and all rows
                    // are never mixed in one result.
                    return undercoats;
                }
            }

            // Reached without a recipe id, or when that recipe matched no related row; every
            // related row is expanded the same way as above.
            foreach (var related in relatedColorCollectionColors)
            {
                foreach (var cc in FlattenedColorCollectionColorsFillter(related.ColorCollectionColor.ColorCollectionColorId))
                {
                    if (related.RelatedRecipeId != null && related.RelatedProductBasepaintId != null)
                    {
                        var undercoatsFromRecipe = await this.GetUndercoatsForRecipe(
                            context, cc, query.ExtendedBrand.Brand.BrandId, related.RelatedRecipeId.Value, related.RelatedProductBasepaintId.Value).ConfigureAwait(false);
                        undercoats.AddRange(undercoatsFromRecipe);
                    }
                    else
                    {
                        var searchColor = new SearchColorDTO { ColorId = cc.ColorId };

                        if (this._inshopCalculator.ShouldUseInshopCalculation(query.ExtendedBrand, related.Product1, related.ColorCollectionColor.ColorCollection.BrandColorCollections.FirstOrDefault(), searchColor))
                        {
                            var calculatedUndercoat = this.GetCalculatedUndercoat(query.ExtendedBrand, cc, related.Product1);
                            if (calculatedUndercoat != null)
                            {
                                undercoats.Add(calculatedUndercoat);
                            }
                        }

                    }
                }   
            }

            return undercoats;
        }

        /// <summary>
        /// Asks the calculator for a recipe for this brand, product, collection and color, and maps
        /// it into an undercoat; returns null when the calculator finds no recipe, which the
        /// callers skip.
        /// </summary>
        private RecommendedUndercoat GetCalculatedUndercoat(ExtendedBrand brand, FlattenedColorCollectionColor colorCollectionColor, Product product)
        {
            GetRecipeWithBrandColorantsQuery query = new GetRecipeWithBrandColorantsQuery(
                brand,
                product,
                colorCollectionColor.BrandColorCollection,
                new SearchColorDTO
                {
                    ColorId = colorCollectionColor.ColorId,
                },
                null,
                null);

            var recipeTask = this._inshopCalculator.GetRecipeAsync(query);
            // Blocks the calling thread until the calculator finishes; a failure surfaces as an
            // AggregateException from Wait.
            recipeTask.Wait();
            var recipe = recipeTask.Result;

            if (recipe == null)
            {
                return null;
            }

            // Today's date and the "Inshop calculation" laboratory are defaults that the
            // MixManRecipe branch below overwrites with the stored recipe's values.
            RecommendedUndercoat result = new RecommendedUndercoat
            {
                Brand = this._query.ExtendedBrand,
                ColorName = colorCollectionColor.DisplayName,
                Product = product,
                DateCreated = DateTime.Now.ToShortDateString(),
                Laboratory = "Inshop calculation",
                ColorCollectionColorId = colorCollectionColor.ColorCollectionColorId,
                ColorId = colorCollectionColor.ColorId,
                ColorNumber1 = colorCollectionColor.ColorNumberOne,
                ColorNumber2 = colorCollectionColor.ColorNumberTwo,
                ColorCollectionId = colorCollectionColor.BrandColorCollection.ColorCollectionId,
                ColorCollectionName = colorCollectionColor.BrandColorCollectionName,
                Comment = string.Empty
            };

            result.SetColorInformation(colorCollectionColor);

            // A MixManRecipe takes precedence over a CalculatedRecipe. If the recipe has neither,
            // the undercoat is returned with the defaults and no colorants added here.
            if (recipe.MixManRecipe != null)
            {
                result.RecipeId = recipe.MixManRecipe.Recipe.RecipeId;
                result.ProductBasePaint = recipe.MixManRecipe.Recipe.ProductBasepaint;
                result.DateCreated = recipe.MixManRecipe.Recipe.DateCreated.ToShortDateString();
                result.Laboratory = recipe.MixManRecipe.Recipe.Laboratory;
                var colorants = this._mixManRecipeBasedDispenseColorantFactory.Construct(recipe.MixManRecipe);
                result.Colorants.AddRange(colorants);
            }
            else if (recipe.CalculatedRecipe != null)
            {
                // The base paint is matched by name among the product's base paints, which were
                // loaded with Product1 above; Single throws when no base paint, or more than one,
                // has that name.
                result.ProductBasePaint = result.Product.ProductBasepaints.Single(e => e.Name == recipe.CalculatedRecipe.BasePaintName);
                result.DateCreated = DateTime.Now.ToShortDateString();
                result.Laboratory = "Inshop calculation";
                result.Colorants.AddRange(recipe.CalculatedRecipe.Colorants);
            }

            return result;
        }

        /// <summary>
        /// Reads the stored recipes with the given recipe id and related base paint, without change
        /// tracking, and turns each into an undercoat whose colorants come from the dispense
        /// colorant factory.
        /// </summary>
        private async Task<List<RecommendedUndercoat>> GetUndercoatsForRecipe(BrandDbContext dbContext, FlattenedColorCollectionColor color, int brandId, int recipeId, int relatedProductBasepaintId)
        {
            var undercoats = new List<RecommendedUndercoat>();
            var originalRecipes = dbContext
                .Recipes.Include(e => e.Cansize.Unit).Include(r => r.RecipeColorants.Select(e => e.TintingSystemColorant.Colorant)).Include(e => e.ProductBasepaint.Product.TintingSystem.Shotsize.Unit)
                .Include(e => e.TintingSystemCansize.TintingSystem.Unit).AsNoTracking()
                .Where(e => e.RecipeId == recipeId && e.ProductBasepaintId == relatedProductBasepaintId);

            // Enumerating the query here is what runs it; each matching recipe row produces one
            // undercoat.
            foreach (var recipe in originalRecipes)
            {
                // Brand colorants are limited to this brand and to the colorants this recipe uses,
                // which is the set the factory receives alongside the recipe.
                var colorantIds = recipe.RecipeColorants.Select(e => e.ColorantId).ToList();
                var brandColorants = await dbContext.BrandColorants.Where(e => e.BrandId == brandId && colorantIds.Contains(e.ColorantId)).ToListAsync().ConfigureAwait(false);
                // The reflectance is looked up by the recipe's own color and tinting system;
                // FirstOrDefault returns null when no row exists, and the check below then leaves
                // color information unset.
                var colorant = await dbContext.ColorReflectances.Include(e => e.Reflectance).FirstOrDefaultAsync(e => e.ColorId == recipe.ColorId && e.TintingSystemId == recipe.TintingSystemId).ConfigureAwait(false);
                var undercoat = new RecommendedUndercoat
                {
                    Brand = _query.ExtendedBrand,
                    ColorName = color.DisplayName,
                    Product = recipe.ProductBasepaint.Product,
                    ProductBasePaint = recipe.ProductBasepaint,
                    RecipeId = recipe.RecipeId,
                    DateCreated = recipe.DateCreated.ToShortDateString(),
                    Laboratory = recipe.Laboratory,
                    ColorCollectionColorId = color.ColorCollectionColorId,
                    ColorId = color.ColorId,
                    ColorNumber1 = color.ColorNumberOne,
                    ColorNumber2 = color.ColorNumberTwo,
                    ColorCollectionId = color.BrandColorCollectionId,
                    ColorCollectionName = color.BrandColorCollectionName,
                    Comment = string.Empty
                };

                if (colorant?.Reflectance != null)
                {
                    undercoat.SetColorInformation(colorant.Reflectance);
                }

                // Clearing first means the list ends up holding only the colorants built from this
                // recipe.
                undercoat.Colorants.Clear();
                RecipeWithBrandColorants recipeWithBrandColorants = new RecipeWithBrandColorants { Recipe = recipe, BrandColorants = brandColorants };

                // The recipe and its brand colorants are wrapped in the same RecipeDTO shape as
                // the calculator's result, and the same factory call builds the dispense colorants
                // as in the calculated path.
                RecipeDTO dto = new RecipeDTO { MixManRecipe = recipeWithBrandColorants };
                var colorants = this._mixManRecipeBasedDispenseColorantFactory.Construct(dto.MixManRecipe);
                undercoat.Colorants.AddRange(colorants);

                undercoats.Add(undercoat);
            }

            return undercoats;
        }
    }
}
