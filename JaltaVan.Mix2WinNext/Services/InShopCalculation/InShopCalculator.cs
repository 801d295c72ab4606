/*
 * Decides whether a color's recipe and base paint list come from the recipe service's stored data
 * or from a spectral in-shop calculation by the Acropolis service. Both public lookups go through
 * ShouldUseInshopCalculation, which picks a calculation type from the color collection, product or
 * brand, and then reads the color's availability for the product from the brand database. Each
 * database read opens its own brand context from the factory, using the brand's main database
 * name, and disposes it before returning. Colors that are not local go to the recipe service
 * first.
 */
namespace JaltaVan.Mix2WinNext.Services.InShopCalculation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.VALTETIA.Acropolis.Results;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
    using JaltaVan.Mix2WinNext.Models.Shared.Spectro;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.QueryParameters;
    using JaltaVan.Mix2WinNext.Services.Contracts.InshopCalculation;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    /// <summary>
    /// Class InShopCalculator
    /// </summary>
    /// <seealso cref="JaltaVan.Mix2WinNext.Services.Contracts.InshopCalculation.IInShopCalculator" />
    public class InShopCalculator : IInShopCalculator
    {
        /// <summary>
        /// The acropolis
        /// </summary>
        private readonly IAcropolisService _acropolis;

        /// <summary>
        /// The recipe service
        /// </summary>
        private readonly IRecipeService _recipeService;

        /// <summary>
        /// The brand DB context
        /// </summary>
        private readonly IContextFactory<BrandDbContext> _brandFactory;

        /// <summary>
        /// The settings service
        /// </summary>
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Initializes a new instance of the <see cref="InShopCalculator" /> class.
        /// </summary>
        /// <param name="acropolis">The acropolis.</param>
        /// <param name="recipeService">The recipe service.</param>
        /// <param name="brandFactory">The brand DB context.</param>
        /// <param name="settingsService">The settings service.</param>
        public InShopCalculator(
            IAcropolisService acropolis,
            IRecipeService recipeService,
            IContextFactory<BrandDbContext> brandFactory,
            ISettingsService settingsService)
        {
            this._brandFactory = brandFactory;
            this._settingsService = settingsService;
            this._recipeService = recipeService;
            this._acropolis = acropolis;
        }

        /// <summary>
        /// Gets the base paints asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;IList&lt;System.String&gt;&gt;.</returns>
        public async Task<IList<string>> GetBasePaintsAsync(FindBrandRecipesQuery query)
        {
            if (query.Color != null && !query.Color.IsLocalColor)
            {
                IList<string> basePaints = await this._recipeService.GetUniqueBasePaintsAsync(query).ConfigureAwait(false);
                if (basePaints.Any())
                {
                    // Duplicate base paint names in the recipe service's result are dropped before
                    // returning.
                    return basePaints.Distinct().ToList();
                }

                // An online color with no stored base paints falls back to the product's base
                // paints only if the online-color in-shop setting is on; otherwise it gets an
                // empty list. First throws if no setting with that option name exists.
                return this._settingsService.GetMusicSettings().First(ms => ms.OptionName == Settings.MUSICENABLEONLINECOLORINSHOPCALCULATION).AsBool(true) ?
                           this.GetProductBasepaintsByProduct(query) :
                           new List<string>();
            }

            // A null or local color reaches this point, and the shared decision then chooses
            // between stored and in-shop base paints.
            if (!this.ShouldUseInshopCalculation(query.Brand, query.Product, query.ColorCollection, query.Color))
            {
                return await this._recipeService.GetUniqueBasePaintsAsync(query).ConfigureAwait(false);
            }

            return this.GetProductBasepaintsByProduct(query);
        }

        /// <summary>
        /// Gets the recipe by brand and color asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;RecipeDTO&gt;.</returns>
        public async Task<RecipeDTO> GetRecipeAsync(GetRecipeWithBrandColorantsQuery query)
        {
            RecipeDTO result = new RecipeDTO();

            // When in-shop calculation does not apply, the stored recipe is used, and null is
            // returned rather than an empty DTO if none is found.
            if (!this.ShouldUseInshopCalculation(query.Brand, query.Product, query.ColorCollection, query.Color))
            {
                result.MixManRecipe = await this._recipeService.GetRecipeAsync(query).ConfigureAwait(false);
                return result.MixManRecipe != null ? result : null;
            }

            // Reflectance is stored per tinting system, so the product's system selects which
            // measurement to use. A color without one falls back to the stored recipe.
            Reflectance dbReflectance = query.Color.GetReflectance(query.Product.TintingSystemId);
            if (dbReflectance == null)
            {
                result.MixManRecipe = await this._recipeService.GetRecipeAsync(query).ConfigureAwait(false);
                return result.MixManRecipe != null ? result : null;
            }

            Reflections reflections = ReflectanceDeserializer.Parse(dbReflectance);
            // The number of samples is derived from the geometry. For example, 400 to 700 in steps
            // of 10 gives 1 + 300 / 10 = 31 wavelengths.
            SpectroMeasuredColor measurement = new SpectroMeasuredColor(
                new ReflectionsInfo(
                    reflections.ReflectionsData.Geometry.FirstWavelength,
                    reflections.ReflectionsData.Geometry.WavelengthInterval,
                    1 + ((reflections.ReflectionsData.Geometry.LastWavelength - reflections.ReflectionsData.Geometry.FirstWavelength) / reflections.ReflectionsData.Geometry.WavelengthInterval),
                    reflections.ReflectionsData.Reflections,
                    reflections.ReflectionsData.ReflectionsSCE,
                    0d,
                    false));
            CalculateRecipeParams queryParams = new CalculateRecipeParams(query.Brand, query.Product, measurement);
            // Only the first calculated recipe is kept, and an empty result yields null.
            List<CalculatedRecipe> calculatedRecipes = await this._acropolis.CalculateRecipeAsync(queryParams).ConfigureAwait(false);

            if (calculatedRecipes.Count == 0)
            {
                return null;
            }

            // CalculatedRecipe is filled here while MixManRecipe stays unset, so callers can tell
            // an in-shop recipe from a stored one.
            result.CalculatedRecipe = calculatedRecipes[0];
            return result;
        }

        /// <summary>
        /// Checks the inshop calculation.
        /// </summary>
        /// <param name="brand">The brand.</param>
        /// <param name="product">The product.</param>
        /// <param name="colorCollection">The color collection.</param>
        /// <param name="color">The color.</param>
        /// <returns>bool.</returns>
        public bool ShouldUseInshopCalculation(ExtendedBrand brand, Product product, BrandColorCollection colorCollection, FoundColor color)
        {
            // Non-local colors never use in-shop calculation, whatever the brand, product or
            // collection settings say.
            if (color != null && !color.IsLocalColor)
            {
                return false;
            }

            // The type is resolved before the null-color check, so brand and brand.Brand must be
            // non-null even when color is null.
            InShopCalculationType calcType = this.GetCalculationType(brand, product, colorCollection);

            if (calcType == InShopCalculationType.Legacy)
            {
                return false;
            }

            if (color == null)
            {
                return false;
            }

            ProductAvailabilityType availability;
            // A fresh context for the brand's database is opened for this single lookup. Only the
            // availability value is kept after the using block disposes it.
            using (BrandDbContext brandContext = this._brandFactory.Create(brand.MainBrand.DatabaseName))
            {
                ColorProductAvailability productAvailability = brandContext.ColorProductAvailability
                .FirstOrDefault(e => e.ColorId == color.ColorId && e.ProductId == product.ProductId);

                // A color with no availability row for this product has nothing to decide on, so
                // it is treated as not using in-shop calculation.
                if (productAvailability == null)
                {
                    return false;
                }

                availability = productAvailability.Availability;
            }

            return ShouldUseInshopCalculation(availability, calcType);
        }

        /// <summary>
        /// Checks the inshop calculation.
        /// </summary>
        /// <param name="availability">The availability.</param>
        /// <param name="calcType">The calculation type.</param>
        /// <returns>bool.</returns>
        private static bool ShouldUseInshopCalculation(ProductAvailabilityType availability, InShopCalculationType calcType)
        {
            // Maps availability and calculation type to a decision. For example, Stocked with
            // StockedRgb gives true, while NotStocked with StockedRgb gives false. Any
            // availability value without a case gives false.
            switch (availability)
            {
                case ProductAvailabilityType.Stocked:
                    // Stocked products are calculated unless the type is Legacy or limited to
                    // not-stocked RGB colors.
                    return calcType != InShopCalculationType.Legacy && calcType != InShopCalculationType.NotStockedRgb;
                case ProductAvailabilityType.NotStocked:
                    // Not-stocked products are calculated unless the type is Legacy or limited to
                    // stocked RGB colors.
                    return calcType != InShopCalculationType.Legacy && calcType != InShopCalculationType.StockedRgb;
                case ProductAvailabilityType.Special:
                    // Special availability accepts every type except Legacy.
                    return calcType != InShopCalculationType.Legacy;
                case ProductAvailabilityType.Set:
                    // Set availability is handled the same way as Special.
                    return calcType != InShopCalculationType.Legacy;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the calculation type.
        /// </summary>
        /// <param name="brand">The brand.</param>
        /// <param name="product">The product.</param>
        /// <param name="colorCollection">The color collection.</param>
        /// <returns>InShopCalculationType.</returns>
        private InShopCalculationType GetCalculationType(ExtendedBrand brand, Product product, BrandColorCollection colorCollection)
        {
            // Product and collection may be null and then contribute no value, but brand.Brand is
            // dereferenced and must be present.
            return GetCalculationType(brand.Brand.InShopCalctypeId, product?.InShopCalctypeId, colorCollection?.InShopCalctypeId);
        }

        /// <summary>
        /// Returns the calculation type.
        /// </summary>
        /// <param name="brandInShopCalcTypeID">The brand in shop calculation type ID.</param>
        /// <param name="productInShopCalctypeID">The product in shop calculation type ID.</param>
        /// <param name="colorCollectionInShopCalcTypeID">The color collection in shop calculation type ID.</param>
        /// <returns>InShopCalculationType.</returns>
        private static InShopCalculationType GetCalculationType(int brandInShopCalcTypeID, int? productInShopCalctypeID, int? colorCollectionInShopCalcTypeID)
        {
            // The most specific setting wins: collection, then product, then brand. For example, a
            // null collection, product 3 and brand 1 give type 3. The integer is cast to the enum
            // without a range check.
            return (InShopCalculationType)(colorCollectionInShopCalcTypeID ?? productInShopCalctypeID ?? brandInShopCalcTypeID);
        }

        /// <summary>
        /// Returns the list of basepaints for a given product.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>IList&lt;System.String&gt;.</returns>
        private IList<string> GetProductBasepaintsByProduct(RecipeQuery query)
        {
            // Reads the product's base paint names from the brand's own database, with query.Brand
            // and query.Product required.
            using (BrandDbContext brandDbContext = this._brandFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // ToList runs the query while the context is still open, so the returned list does
                // not depend on the disposed context.
                return brandDbContext.ProductBasepaints
                .Where(e => e.ProductId == query.Product.ProductId)
                .Select(e => e.Name)
                .ToList();
            }
        }
    }
}
