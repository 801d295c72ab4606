/*
 * Searches a brand's stored colors and recipes for the closest matches to a spectro-measured color
 * and returns them as a display list ordered by dE, each labelled with a quality band.
 * GetColorsAsync is the only entry point: it reads the dE thresholds and colorant set into fields,
 * fetches candidate colors, builds one list item per unique color, and then sends that list to one
 * strategy based on the search method. The strategies filter by those thresholds. They look up
 * stored recipes, ask the Acropolis service to correct or calculate recipes, or combine these, and
 * each finishes in CreateColorCollection, which sorts and labels. The private methods depend on
 * the fields that GetColorsAsync sets, so they give meaningful results only after it has run in
 * the same call. FirstColumnName is overwritten by whichever strategy ran last.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.Valviza.ColorCalculations;
using JaltaVan.Valviza.ColorCalculations.Interop;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Models.Shared.Colors;
using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
using JaltaVan.Mix2WinNext.Models.Shared.Spectro;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis;
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.QueryParameters;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Enums;
using JaltaVan.Mix2WinNext.ViewModels.Shared.Spectro;


namespace JaltaVan.Mix2WinNext.ViewModels.Shared
{
    /// <summary>
    /// Holds per-search state in fields, so two searches running at once on the same instance would
    /// overwrite each other's thresholds, colorant set and column name.
    /// </summary>
    public class SpectroCalculator : ISpectroCalculator
    {
        #region Constants

        /// <summary>
        /// Fallbacks passed to AsDouble for the three dE bands. Excellent is at most 0.7, good at
        /// most 1.4 and moderate at most 4, and anything above 4 gets no band label.
        /// </summary>
        private const double DeExcellentDefault = 0.7;
        private const double DeGoodDefault = 1.4;
        private const double DeModerateDefault = 4;

        #endregion

        #region Fields

        private readonly ISettingsService _settingsService;
        private readonly IColorService _colorService;
        private readonly IAcropolisService _acropolisService;
        private readonly IRecipeService _recipeService;
        private readonly ILocalizationService _localizeService;
        private readonly ILogger _logger;
        private readonly IUniqueColorPropertiesFactory _uniqueColorPropertiesFactory;

        /// <summary>
        /// Thresholds copied from the spectro options at the start of every GetColorsAsync call.
        /// All filtering and labelling in the private methods reads these fields rather than the
        /// options.
        /// </summary>
        private double _deExcellent;
        private double _dEGood;
        private double _deModerate;
        /// <summary>
        /// Colorant set passed to GetColorsAsync, kept so that CorrectRecipesAsync and
        /// CalculateRecipesAsync can hand it to the Acropolis parameters; it may be null.
        /// </summary>
        private ColorantSet _colorantSet;

        #endregion

        #region Constructors

        public SpectroCalculator(ISettingsService settingsService,
            IColorService colorService,
            IAcropolisService acropolisService,
            ILocalizationService localizeService,
            IRecipeService recipeService,
            ILogger logger,
            IUniqueColorPropertiesFactory uniqueColorPropertiesFactory)
        {
            _settingsService = settingsService;
            _colorService = colorService;
            _acropolisService = acropolisService;
            _logger = logger;
            _localizeService = localizeService;
            _recipeService = recipeService;
            _uniqueColorPropertiesFactory = uniqueColorPropertiesFactory;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Translated heading for the result list's first column. GetColorsAsync sets it to the
        /// collection colors heading, and each recipe strategy replaces it when it starts, even if
        /// that strategy then finds nothing.
        /// </summary>
        public string FirstColumnName { get; private set; }

        #endregion

        #region Public methods

        /// <summary>       
        /// Gets the colors or recipes asynchronous.
        /// </summary>
        /// <param name="brand">The brand.</param>
        /// <param name="selectedProduct">The selected product.</param>
        /// <param name="measuredColor">Color of the measured.</param>
        /// <param name="searchMethod">The search method.</param>
        /// <param name="colorantUsage">Colorant usage</param>
        /// <param name="isTranslucent">Defines the colors are translucent.</param>
        /// <param name="layerThicknessPercentage">Layer thickness</param>
        /// <param name="selectedBackground">Background based on the products's substrate and the coverage rate.</param>
        /// <returns></returns>
        /// <date>14-11-2018</date>
        public async Task<ObservableCollection<ColorOrRecipeListItem>> GetColorsAsync(
            ExtendedBrand brand,
            Product selectedProduct,
            SpectroMeasuredColor measuredColor,
            SpectroSearchMethod searchMethod,
            ColorantSet colorantUsage = null,
            bool isTranslucent = false,
            int layerThicknessPercentage = 0,
            RgbBackground selectedBackground = null)
        {
            try
            {
                // Each option below is fetched with First, so a missing option throws; the catch
                // at the end then turns the whole search into an empty result.
                var options = _settingsService.GetSpectroOptions();

                // Stored before any awaiting so the recipe strategies further down see the set for
                // this call.
                _colorantSet = colorantUsage;

                _deExcellent = options.First(e => e.OptionName == Common.Settings.SPECTROOPTIONDEEXCELLENCE)
                    .AsDouble(DeExcellentDefault);

                _dEGood = options.First(e => e.OptionName == Common.Settings.SPECTROOPTIONDEGOOD)
                    .AsDouble(DeGoodDefault);

                _deModerate = options.First(e => e.OptionName == Common.Settings.SPECTROOPTIONDEMODERATE)
                    .AsDouble(DeModerateDefault);

                // Colorants are loaded once here and handed to the stored-recipe search, which
                // uses them to build recipe items.
                var colorants = _recipeService.GetBrandColorants(brand);
                
                FirstColumnName = _localizeService.Translate(Common.Translations.CollectionColorsColumnName);

                _logger.Info(
                    $"Search colors based on L:{measuredColor.LabD65_10.L:N3} a:{measuredColor.LabD65_10.A:N3} b:{measuredColor.LabD65_10.B:N3}");

                // If search method is colors, all or if there are no wavelength values, only search for LAB colors
                var findColorsByLabValues = measuredColor.LabOnly ||
                                            searchMethod == SpectroSearchMethod.Colors ||
                                            searchMethod == SpectroSearchMethod.All;

                // Only search for colors based on Lab values
                var findColorsQuery = new FindColorsByColorSampleQuery(string.Empty, brand, selectedProduct,
                    measuredColor, findColorsByLabValues);

                // ConfigureAwait(true) resumes on the captured context, so the list building below
                // runs there; the strategy awaits further down use ConfigureAwait(false) instead.
                var matchingColors = await _colorService.FindColorsByColorSampleAsync(findColorsQuery).ConfigureAwait(true);

                _logger.Info($"Found {matchingColors.Count} colors");

                var colorsWithDecmc = new List<ColorOrRecipeListItem>();

                // Initialize at this point to be more performant
                var calculator = new Calculator(WeightTableTypes.Internal);
                
                #region Filter valid colors

                // Colors are split on whether all three of CieL, CieA and CieB are present. Only
                // the complete ones become list items, while the others are just logged as
                // warnings and then dropped.
                var matchingColorsWithReflectance = matchingColors.Where(ccc => ccc.CieL != null && ccc.CieA != null && ccc.CieB != null).ToList();
                var matchingColorsWithoutReflectance = matchingColors.Where(ccc => ccc.CieL == null || ccc.CieA == null || ccc.CieB == null).ToList();

                _logger.Info($"Found {matchingColorsWithReflectance.Count} colors with reflectance");
                _logger.Info($"Found {matchingColorsWithoutReflectance.Count} colors without reflectance");
                
                matchingColorsWithoutReflectance.ForEach(x => 
                    _logger.Warn(
                        $"No reflectances found for color: {x.ColorCollectionColorId}, the color is not used to calculate a recipe.")
                    );
                #endregion

                // read setting for using deltaE
                var showSpectroColorDe =
                    _settingsService.GetColorSettings().First(s => s.OptionName == Common.Settings.COLOROPTIONSHOWCOLORNUMBER2)
                        .AsBool(true);

                
                foreach (var flattenedColorCollectionColor in matchingColorsWithReflectance)
                {
                    // Keeps the first item for each ColorId and skips later duplicates. This check
                    // scans the growing list each time, so the cost grows with the square of the
                    // number of matches.
                    if (colorsWithDecmc.All(e => (e.Color).ColorId != (flattenedColorCollectionColor).ColorId))
                    {
                        // Every item is built against the measured color with the one shared
                        // calculator, and every later filter and sort reads the dEcmcD6510 value
                        // carried by these items.
                        colorsWithDecmc.Add(new ColorOrRecipeListItem(
                            selectedProduct,
                            flattenedColorCollectionColor,
                            measuredColor,
                            calculator,
                            showSpectroColorDe));
                    }
                }

                _logger.Info($"Start with {colorsWithDecmc.Count} unique colors found. Searchmethod:{searchMethod}");

                // If measured with only LAB values, search for colors only
                if (measuredColor.LabOnly)
                {
                    // Only the local copy of the parameter changes; this makes sure a Lab-only
                    // measurement never reaches the recipe strategies, which work from the
                    // measured color.
                    searchMethod = SpectroSearchMethod.Colors;
                }

                // Recipes tries the strategies listed in the Acropolis settings, and Both tries
                // stored, corrected and calculated recipes in a fixed order. All merges the plain
                // color matches with the recipe results, and NotSet or any other value falls
                // through to the empty collection at the end.
                switch (searchMethod)
                {
                    case SpectroSearchMethod.Colors:
                        return SearchColors(colorsWithDecmc);

                    case SpectroSearchMethod.Recipes:
                        return await SearchRecipesAsync(brand,
                                selectedProduct,
                                measuredColor,
                                isTranslucent,
                                layerThicknessPercentage,
                                selectedBackground,
                                colorsWithDecmc,
                                colorants)
                            .ConfigureAwait(false);

                    case SpectroSearchMethod.Both:
                        return await SearchBestAsync(brand,
                                selectedProduct,
                                measuredColor,
                                isTranslucent,
                                layerThicknessPercentage,
                                selectedBackground,
                                colorsWithDecmc,
                                colorants)
                            .ConfigureAwait(false);

                    case SpectroSearchMethod.All:
                        return await SearchAllAsync(brand,
                                selectedProduct,
                                measuredColor,
                                isTranslucent,
                                layerThicknessPercentage,
                                selectedBackground,
                                colorsWithDecmc,
                                colorants)
                            .ConfigureAwait(false);
                    case SpectroSearchMethod.NotSet:
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, including one inside an awaited strategy, is logged and swallowed,
                // so the caller sees the same empty list as when nothing matched.
                _logger.LogError(ex, "Spectro calculator exception!");
            }

            return new ObservableCollection<ColorOrRecipeListItem>();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds a combined list: colors within the moderate band, plus whatever the configured
        /// recipe strategies return with showRecipe false, all re-sorted by dE. Color items carry
        /// the quality labels from SearchColors and recipe items carry their own.
        /// </summary>
        private async Task<ObservableCollection<ColorOrRecipeListItem>> SearchAllAsync(
            ExtendedBrand brand,
            Product selectedProduct,
            SpectroMeasuredColor measuredColor,
            bool isTranslucent,
            int layerThicknessPercentage,
            RgbBackground selectedBackground,
            List<ColorOrRecipeListItem> colorsWithDecmc,
            IList<BrandColorant> colorants)
        {

            var allColors = new ObservableCollection<ColorOrRecipeListItem>();

            // SearchColors labels and, if set, appends card numbers to the shared items from
            // colorsWithDecmc in place, so those objects are changed for the rest of the call.
            allColors.AddRange(SearchColors(colorsWithDecmc));

            var recipes = await SearchRecipesAsync(
                brand,
                selectedProduct,
                measuredColor,
                isTranslucent,
                layerThicknessPercentage,
                selectedBackground,
                colorsWithDecmc,
                colorants,
                false).ConfigureAwait(false);
            allColors.AddRange(recipes);

            // Both parts are already sorted, but they are sorted separately, so this merge puts
            // colors and recipes in a single dE order.
            var sortedList = allColors.OrderBy(c => c.dEcmcD6510);

            return sortedList.ToObservableCollection();
        }

        /// <summary>
        /// Tries three sources in a fixed order and stops at the first that gives anything. First
        /// come stored recipes for colors within _deExcellent. Next come Acropolis corrections of
        /// recipes for colors below _deModerate, and last a fresh Acropolis calculation. The
        /// Acropolis methods setting is not read here, and showRecipe is always true.
        /// </summary>
        private async Task<ObservableCollection<ColorOrRecipeListItem>> SearchBestAsync(
            ExtendedBrand brand,
            Product selectedProduct,
            SpectroMeasuredColor measuredColor,
            bool isTranslucent,
            int layerThicknessPercentage,
            RgbBackground selectedBackground,
            List<ColorOrRecipeListItem> colorsWithDecmc,
            IList<BrandColorant> colorants)
        {
            // Check for colors first
            var colors = SearchRecipes(brand, selectedProduct, measuredColor, colorsWithDecmc, colorants);

            // If there no colors with a good enough dE, search for recipes
            if (!colors.Any())
            {
                // Reached only when no stored recipe matched within the excellent band.
                colors = await CorrectRecipesAsync(brand, selectedProduct, measuredColor, colorsWithDecmc)
                    .ConfigureAwait(false);

                // if there are no corrected recipes found, calculate recipes
                if (!colors.Any())
                {
                    // Last resort; it works from the measured color alone and ignores the
                    // candidate colors.
                    colors = await CalculateRecipesAsync(brand,
                            selectedProduct,
                            measuredColor,
                            isTranslucent,
                            layerThicknessPercentage,
                            selectedBackground)
                        .ConfigureAwait(false);
                }
            }

            return colors;
        }

        /// <summary>
        /// Overload used by the Recipes search method; it passes showRecipe true.
        /// </summary>
        private async Task<ObservableCollection<ColorOrRecipeListItem>> SearchRecipesAsync(ExtendedBrand brand,
            Product selectedProduct,
            SpectroMeasuredColor measuredColor,
            bool isTranslucent,
            int layerThicknessPercentage,
            RgbBackground selectedBackground,
            List<ColorOrRecipeListItem> colorsWithDecmc,
            IList<BrandColorant> colorants)
        {
            return await SearchRecipesAsync(brand,
                    selectedProduct,
                    measuredColor,
                    isTranslucent,
                    layerThicknessPercentage,
                    selectedBackground,
                    colorsWithDecmc,
                    colorants,
                    true)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Runs the strategies named in the comma-separated Acropolis methods option in the listed
        /// order and returns the first non-empty result. For example, with "2,4" it corrects
        /// recipes first and calculates only if that gives nothing. If every listed strategy is
        /// empty, the empty result of the last one is returned.
        /// </summary>
        private async Task<ObservableCollection<ColorOrRecipeListItem>> SearchRecipesAsync(ExtendedBrand brand,
            Product selectedProduct,
            SpectroMeasuredColor measuredColor,
            bool isTranslucent,
            int layerThicknessPercentage,
            RgbBackground selectedBackground,
            List<ColorOrRecipeListItem> colorsWithDecmc,
            IList<BrandColorant> colorants,
            bool showRecipe)
        {
            var items = new ObservableCollection<ColorOrRecipeListItem>();

            // Read Acropolis options
            var options = _settingsService.GetAcropolisSettings();
            // A missing option makes First throw, which propagates up to the catch in
            // GetColorsAsync. Entries are compared exactly as split, so an entry such as " 4" with
            // a leading space matches no case.
            var acropolisMethods = options.First(e => e.OptionName == Common.Settings.ACROPOLISOPTIONMETHODS).CurrentValue.Split(',');

            foreach (var method in acropolisMethods)
            {
                switch (method)
                {
                    // Use IXT Search Recipe
                    case "1":
                        items = SearchRecipes(brand, selectedProduct, measuredColor, colorsWithDecmc, colorants, showRecipe);
                        break;
                    // Use IXT Correct Recipe
                    case "2":
                        // The correction path takes no showRecipe flag, so the flag has no effect
                        // when it runs.
                        items = await CorrectRecipesAsync(brand, selectedProduct, measuredColor, colorsWithDecmc)
                            .ConfigureAwait(false);
                        break;
                    // Use IXT Calculate Recipe
                    case "4":
                        items = await CalculateRecipesAsync(brand,
                                selectedProduct,
                                measuredColor,
                                isTranslucent,
                                layerThicknessPercentage,
                                selectedBackground, 
                                showRecipe)
                            .ConfigureAwait(false);
                        break;
                    // Unknown codes leave items as they were. Since a non-empty result has already
                    // returned, that is always an empty collection.
                    default:
                        break;
                }

                if (items.Any())
                {
                    return items;
                }
            }

            return items;
        }

        /// <summary>
        /// Overload that defaults showRecipe to true, used by SearchBestAsync.
        /// </summary>
        private ObservableCollection<ColorOrRecipeListItem> SearchRecipes(ExtendedBrand brand,
            Product selectedProduct,
            SpectroMeasuredColor measuredColor,
            IEnumerable<ColorOrRecipeListItem> colorsWithDecmc,
            IList<BrandColorant> colorants)
        {
            return SearchRecipes(brand, selectedProduct, measuredColor, colorsWithDecmc, colorants, true);
        }

        /// <summary>
        /// Finds stored recipes for candidate colors whose dE is within _deExcellent and builds one
        /// recipe item per recipe whose color links back to one of those candidates. It returns an
        /// empty collection when no color qualifies or no recipe is found.
        /// </summary>
        private ObservableCollection<ColorOrRecipeListItem> SearchRecipes(ExtendedBrand brand,
            Product selectedProduct,
            SpectroMeasuredColor measuredColor,
            IEnumerable<ColorOrRecipeListItem> colorsWithDecmc,
            IList<BrandColorant> colorants,
            bool showRecipe)
        {
            _logger.Info("---SearchRecipesAsync---");

            // Uses <= here, so a color exactly at the excellent threshold, for example 0.7 with
            // the defaults, still qualifies.
            var matchingColors = colorsWithDecmc.Where(e => e.dEcmcD6510 <= _deExcellent).OrderBy(e => e.dEcmcD6510).ToList();
            _logger.Info($"  found #{matchingColors.Count} matching colors with a dE <  {_deExcellent}");

            FirstColumnName = _localizeService.Translate(Common.Translations.RecipesFoundColumnName);

            // first get recipes for colors
            _logger.Info($"  Search recipes with a dE < {_deExcellent}");

            if (matchingColors.Count > 0)
            {
                var recipesForColorsQuery = new FindRecipesForColorsQuery(
                    brand,
                    selectedProduct,
                    matchingColors.Select(e => e.Color).ToList());

                var recipes = _recipeService.GetRecipesForColors(recipesForColorsQuery);

                _logger.Info($"  found #{recipes.Count} recipes with a dE < {_deExcellent}");

                if (recipes.Count > 0)
                {
                    // Initialize at this point to be more performant
                    var calculator = new Calculator(WeightTableTypes.Internal);

                    var colorsWithDe = new List<ColorOrRecipeListItem>();

                    foreach (var recipe in recipes)
                    {
                        // First throws if a recipe's color has no collection colors. Only that
                        // first collection color is matched against the candidates, whereas
                        // CorrectRecipesAsync accepts any of them.
                        var selColor = recipe.Color.ColorCollectionColors.First();
                        var mColor = matchingColors.FirstOrDefault(mc => mc.Color.ColorCollectionColorId == selColor.ColorCollectionColorId);
                        // Recipes whose first collection color is not among the candidates are
                        // dropped silently.
                        if (mColor != null)
                        {
                            colorsWithDe.Add(
                                new ColorOrRecipeListItem(
                                    selectedProduct,
                                    recipe,
                                    colorants,
                                    mColor.Color,
                                    measuredColor,
                                    calculator,
                                    showRecipe));
                        }
                    }

                    // Card numbers are never appended here, because showCardNo keeps its default
                    // of false.
                    return CreateColorCollection(colorsWithDe);
                }
            }

            return new ObservableCollection<ColorOrRecipeListItem>();
        }

        /// <summary>
        /// Returns candidate colors whose dE is at most _deModerate, lowest first, capped by the
        /// optional maximum-hits option, with card numbers shown if the general setting asks for
        /// them.
        /// </summary>
        private ObservableCollection<ColorOrRecipeListItem> SearchColors(IEnumerable<ColorOrRecipeListItem> colorsWithDecmc)
        {
            _logger.Info("---SearchColors---");

            var showCardNo = _settingsService.GetGeneralSettingBool(Common.Settings.GENERALSHOWSPECTROCARDNO, false);

            _logger.Info($"  Search for colors with dE <= {_deModerate}");

            var matchingColors = colorsWithDecmc.Where(e => e.dEcmcD6510 <= _deModerate).OrderBy(e => e.dEcmcD6510)
                .ToList();
            _logger.Info($"  found #{matchingColors.Count} matching colors with a dE <  {_deModerate}");

            // Uses FirstOrDefault, so unlike the dE options this one may be absent, and then the
            // list is not capped.
            var maxHitsOption =
                _settingsService.GetSpectroOptions().FirstOrDefault(e => e.OptionName == Common.Settings.SPECTROMAXCOLLECTIONCOLORS);

            if (maxHitsOption != null)
            {
                // With 25 matches and a maximum of 10, only the 10 lowest-dE colors remain. A
                // maximum that reads as zero or below leaves no colors at all, because the count
                // always exceeds it and Take then returns nothing.
                var max = maxHitsOption.AsInt(0);

                if (matchingColors.Count > max)
                {
                    matchingColors = matchingColors.Take(max).ToList();
                }
            }

            return CreateColorCollection(matchingColors, showCardNo);
        }

        /// <summary>
        /// Asks the Acropolis service to correct each stored recipe found for candidate colors
        /// strictly below _deModerate. From each source recipe it keeps at most one corrected
        /// result, the first whose dE is within _deExcellent.
        /// </summary>
        private async Task<ObservableCollection<ColorOrRecipeListItem>> CorrectRecipesAsync(ExtendedBrand brand,
            Product selectedProduct,
            SpectroMeasuredColor measuredColor,
            IList<ColorOrRecipeListItem> colorsWithDecmc)
        {
            _logger.Info("---CorrectRecipesAsync---");

            var items = new List<ColorOrRecipeListItem>();

            FirstColumnName = _localizeService.Translate(Common.Translations.RecipesCorrectedColumnName);

            _logger.Info($"  Search recipes with a dE < {_deModerate}");
            // Uses a strict < here, unlike the <= in SearchColors, so a color exactly at the
            // moderate threshold is listed as a color but is not corrected.
            var matchingColors =
                colorsWithDecmc.Where(e => e.dEcmcD6510 < _deModerate).OrderBy(e => e.dEcmcD6510).ToList();

            if (matchingColors.Count > 0)
            {
                _logger.Info($"    found #{matchingColors.Count} colors with a dE < {_deModerate}");

                var recipesForColorsQuery = new FindRecipesForColorsQuery(
                    brand,
                    selectedProduct,
                    matchingColors.Select(e => e.Color).ToList());

                var recipes = _recipeService.GetRecipesForColors(recipesForColorsQuery);

                _logger.Info($"    found #{recipes.Count} recipes with a dE < {_deModerate}");

                var idx = 0;
                // Recipes are corrected one at a time, with each service call awaited before the
                // next starts, so the total time grows with the number of recipes found.
                foreach (var recipe in recipes)
                {
                    // The post-increment means this log shows the index before counting up, while
                    // the following log already shows the next number.
                    _logger.Info($"     acropolis correct recipe:#{idx++}/{recipes.Count}");
                    var parameters = new CorrectRecipeParams(
                        brand,
                        selectedProduct,
                        recipe,
                        measuredColor,
                        _colorantSet,
                        false,
                        JaltaVan.VALTETIA.Acropolis.Enumerations.ColorCorrectionTypes.SelectedColorWithRecipeTargetY,
                        false);

                    var correctedRecipes = await _acropolisService.CorrectRecipeAsync(parameters).ConfigureAwait(false);
                    _logger.Info($"      acropolis returns #{correctedRecipes.Count} corrected recipes for recipe:#{idx}");

                    var i = 0;
                    foreach (var newRecipe in correctedRecipes)
                    {
                        _logger.Info($"        corrected recipe #{i++} dE:{newRecipe.Differences.dEcmcD65_10:N3}  {newRecipe}");
                        if (newRecipe.Differences.dEcmcD65_10 <= _deExcellent)
                        {
                            // This lookup depends only on the source recipe and not on the
                            // corrected result, so if it finds nothing for one corrected recipe it
                            // finds nothing for any of them, and the loop moves on without adding.
                            var matchingColor = matchingColors.FirstOrDefault(mc => recipe.Color.ColorCollectionColors.Any(ccc => ccc.ColorCollectionColorId == mc.Color.ColorCollectionColorId));

                            if (matchingColor != null)
                            {
                                var newCorrectedItem = new ColorOrRecipeListItem(newRecipe, matchingColor.Color, measuredColor, _uniqueColorPropertiesFactory, _settingsService);
                                // A corrected item whose Name is already in the list is dropped,
                                // and either way the break stops looking at further corrections of
                                // this source recipe.
                                if (items.FirstOrDefault(e => e.Name == newCorrectedItem.Name) != null)
                                {
                                    break;
                                }
                                items.Add(newCorrectedItem);
                                break;
                            }
                        }
                    }
                }
            }

            return CreateColorCollection(items);
        }

        /// <summary>
        /// Overload that defaults showRecipe to true, used by SearchBestAsync.
        /// </summary>
        private async Task<ObservableCollection<ColorOrRecipeListItem>> CalculateRecipesAsync(ExtendedBrand brand,
            Product selectedProduct,
            SpectroMeasuredColor measuredColor,
            bool isTranslucent,
            int layerThicknessPercentage,
            RgbBackground selectedBackground)
        {
            return await CalculateRecipesAsync(brand, selectedProduct, measuredColor, isTranslucent, layerThicknessPercentage, selectedBackground, true)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Has the Acropolis service calculate new recipes for the measured color, using the stored
        /// colorant set, translucency, layer thickness and background. It keeps only the results
        /// whose dE is within _deExcellent.
        /// </summary>
        private async Task<ObservableCollection<ColorOrRecipeListItem>> CalculateRecipesAsync(ExtendedBrand brand,
            Product selectedProduct,
            SpectroMeasuredColor measuredColor,
            bool isTranslucent,
            int layerThicknessPercentage,
            RgbBackground selectedBackground, 
            bool showRecipe)
        {
            _logger.Info("---CalculateRecipesAsync---");

            FirstColumnName = _localizeService.Translate(Common.Translations.RecipesCalculatedColumnName);

            var items = new List<ColorOrRecipeListItem>();

            var parameters = new CalculateRecipeParams(
                brand,
                selectedProduct,
                measuredColor,
                _colorantSet,
                null,
                isTranslucent,
                layerThicknessPercentage,
                selectedBackground
            );

            var calculatedRecipes = await _acropolisService.CalculateRecipeAsync(parameters).ConfigureAwait(false);

            _logger.Info($"  acropolis returns #{calculatedRecipes.Count} recipes");

            var i = 0;
            foreach (var calculatedRecipe in calculatedRecipes)
            {
                _logger.Info($"        calculated recipe #{i++} dE:{calculatedRecipe.Differences.dEcmcD65_10:N3} {calculatedRecipe}");

                if (calculatedRecipe.Differences.dEcmcD65_10 <= _deExcellent)
                {
                    // Calculated recipes have no source color, so the color argument is null, and
                    // CreateColorCollection therefore never adds card numbers to them.
                    items.Add(new ColorOrRecipeListItem(calculatedRecipe, null, measuredColor, _uniqueColorPropertiesFactory, _settingsService, showRecipe));
                }
            }

            return CreateColorCollection(items);
        }

        /// <summary>
        /// Sorts by dE and labels each item in place with a translated quality band followed by its
        /// dE to three decimals. For example, 1.0 becomes Good (1.000) with the default thresholds,
        /// and 4.2 becomes just (4.200). It returns the items in a new observable collection.
        /// </summary>
        private ObservableCollection<ColorOrRecipeListItem> CreateColorCollection(List<ColorOrRecipeListItem> list, bool showCardNo = false)
        {
            var colors = new ObservableCollection<ColorOrRecipeListItem>();

            list = list.OrderBy(e => e.dEcmcD6510).ToList();

            foreach (var item in list)
            {
                // The bands are checked from the lowest threshold up, so each item gets the
                // tightest band it fits, and a value equal to a threshold belongs to that band.
                if (item.dEcmcD6510 <= _deExcellent)
                    item.Quality = $"{_localizeService.Translate(Common.Translations.Excellent)} ({item.dEcmcD6510:N3})";
                else if (item.dEcmcD6510 <= _dEGood)
                    item.Quality = $"{_localizeService.Translate(Common.Translations.Good)} ({item.dEcmcD6510:N3})";
                else if (item.dEcmcD6510 <= _deModerate)
                    item.Quality = $"{_localizeService.Translate(Common.Translations.Moderate)} ({item.dEcmcD6510:N3})";
                else
                    item.Quality = $"({item.dEcmcD6510:N3})";

                // Only do when we need to show the card no

                if (showCardNo && item.Color != null)
                {
                    // only show color archive, fandeck, .. colors
                    if ((item.Color).PageNr != null)
                    {
                        // Changes Name in place: a color named Red on page 12, row 3 becomes "Red,
                        // 12, 3". Running this twice on the same item would append the numbers
                        // twice.
                        item.Name += $", {(item.Color).PageNr.Value}";

                        if ((item.Color).RowNr != null)
                        {
                            // A row number is only added after a page number; a row with no page
                            // is not shown.
                            item.Name += $", {(item.Color).RowNr.Value}";
                        }
                    }
                }

                colors.Add(item);
            }

            return colors;
        }

        #endregion

        /// <summary>
        /// Parameterless factory for new calculators. Giving each concurrent search its own
        /// instance keeps their per-call fields apart.
        /// </summary>
        public delegate ISpectroCalculator Factory();
    }
}
