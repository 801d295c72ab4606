/*
 * Wraps a recipe engine that computes, corrects and rebuilds tinted-paint recipes from measured
 * colors or from already dispensed entities, and also derives theoretical and gloss-corrected
 * reflectance curves. Each public calculation builds a fresh engine in CreateAcropolis, applies
 * fixed and settings-driven parameters in SetParameters, gets a product database from one static
 * ProductDatabaseProvider, loads criteria sets through the query invoker, runs the engine and maps
 * the results to CalculatedRecipe objects through ToCalculatedRecipes and the dispense colorant
 * factory. Colorant amounts move between the product's tinting-system shot size and one fixed
 * internal shot size, and between can sizes and one liter. The provider is static, so its product
 * cache is shared by every instance until ClearProductCache is called. Exceptions in the recipe
 * methods are logged and turned into an empty list or null.
 */
using DCE = JaltaVan.VALTETIA;

namespace JaltaVan.Mix2WinNext.Services.Acropolis
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using JaltaVan.VALTETIA;
    using AcropolisEngine = DCE.Acropolis.Acropolis;
    using Colorant = DCE.Acropolis.Colorant;
    using Reflections = Valviza.Standards.Reflections;
    using JaltaVan.VALTETIA.Acropolis;
    using static JaltaVan.VALTETIA.Acropolis.AcropolisParameterEnumerations;
    using JaltaVan.VALTETIA.Acropolis.Databases;
    using JaltaVan.VALTETIA.Acropolis.Enumerations;
    using JaltaVan.VALTETIA.Acropolis.Results;
    using JaltaVan.VALTETIA.Acropolis.Parameters;
    using JaltaVan.VALTETIA.Interfaces;
    using JaltaVan.Valviza.ColorSpaces;
    using static JaltaVan.Valviza.ColorSpaces.EnumTypes;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
    using JaltaVan.Mix2WinNext.Services.Acropolis.CriteriaSets;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.QueryParameters;
    using JaltaVan.Mix2WinNext.Services.Contracts.Factories;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts.CriteriaSets;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Valviza.MixManIII.Calculations;
    using JaltaVan.Valviza.MixManIII.Calculations.Models;
    using JaltaVan.Mix2WinNext.Models.Shared.Spectro;
    using JaltaVan.Valviza.Standards;
    using JaltaVan.Valviza.Standards.Base;
    using Shotsize = JaltaVan.Mix2WinNext.Database.Brand.Entities.Shotsize;
    using Unit = JaltaVan.Mix2WinNext.Database.Brand.Entities.Unit;
    using Substrate = JaltaVan.Mix2WinNext.Entities.Main.Substrate;
    using Color = JaltaVan.Valviza.ColorSpaces.Color;

    public class AcropolisService : IAcropolisService
    {
        /// <summary>
        /// Static and shared by all instances: the first constructor call builds it, and the
        /// services passed to later constructors are not used for it.
        /// </summary>
        private static ProductDatabaseProvider _factory;
        private readonly ISettingsService _settingsService;
        private readonly ILogger _logger;
        private readonly IAcropolisRecipeBasedDispenseColorantFactory _dispenseColorantFactory;
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;

        /// <summary>
        /// Fixed internal shot size in which the engine receives and returns colorant shots;
        /// product shot sizes are converted to and from it.
        /// </summary>
        private readonly ShotsizeModel _shotSize48UsFloz = new ShotsizeModel(0.616125, new UnitModel(0.001, true));
        /// <summary>
        /// Holds the same amount and unit as _shotSize48UsFloz, but as a database Shotsize entity
        /// for the APIs that take entity types.
        /// </summary>
        private readonly Shotsize _defaultTintingSystemShotsize;
        /// <summary>
        /// Read once at construction, in the product's shot units; CreateAcropolis converts it to
        /// internal shots for each engine.
        /// </summary>
        private readonly double _minDoseAmount;
        /// <summary>
        /// One-liter volume reference, used as the target when amounts are rescaled to per-liter
        /// values.
        /// </summary>
        private static readonly Cansize LiterCansize = new Cansize()
        {
            Unit = new Unit() { ConversionFactor = 1.0, IsVolume = true },
            Contents = 1.0,
        };

        public AcropolisService(IBrandsService brandsService, IContextFactory<BrandDbContext> brandFactory,
            IPricesService pricesService, ISettingsService settingsService, ILogger logger,
            IAcropolisRecipeBasedDispenseColorantFactory dispenseColorantFactory,
            IQueryHandlerInvoker queryHandlerInvoker)
        {
            _settingsService = settingsService;
            _logger = logger;
            _dispenseColorantFactory = dispenseColorantFactory;
            _queryHandlerInvoker = queryHandlerInvoker;

            // Only the first instance creates the provider; later instances reuse it and its
            // cache.
            if (_factory == null)
            {
                _factory = new ProductDatabaseProvider(brandsService, brandFactory, pricesService, _queryHandlerInvoker);
            }

            _defaultTintingSystemShotsize = new Shotsize()
            {
                Amount = _shotSize48UsFloz.Amount,
                Unit = new Unit()
                {
                    ConversionFactor = _shotSize48UsFloz.Unit.ConversionFactor,
                    IsVolume = _shotSize48UsFloz.Unit.IsVolume,
                }
            };

            // LINQ First throws when the minimum-dose dispenser option is missing, so construction
            // fails without that setting.
            _minDoseAmount = _settingsService.GetDispenserOptions().First(cdo => cdo.OptionName.Equals(Settings.DISPENSEROPTIONMINDOSEAMOUNT)).AsDouble();
        }

        /// <summary>
        /// Drops the cached product databases in the shared static provider, which affects every
        /// instance of this service.
        /// </summary>
        public void ClearProductCache()
        {
            _factory.Clear();
        }

        /// <summary>
        /// Corrects an existing recipe toward a measured sample. It builds a start recipe from
        /// either a stored recipe or a dispense entity, runs the engine's correction for one
        /// result, removes a result identical to the start, and maps what remains. The list is
        /// empty when neither a recipe nor a dispense entity is given, when the engine returns
        /// null, or when an exception occurs.
        /// </summary>
        public async Task<List<CalculatedRecipe>> CorrectRecipeAsync(CorrectRecipeParams parameters)
        {
            try
            {
                _logger.Info("acropolis:CorrectRecipe");

                AcropolisEngine acropolis = CreateAcropolis(parameters.Brand, parameters.Product, parameters.Sample.LabD65_10);

                // SetParameters can set MaxResults from the spectro options, so MaxResults must be
                // overwritten after it and not before.
                this.SetParameters(acropolis);

                acropolis.Parameters.Calculations.MaxResults = 1;

                // A single flag drives both the database constraints and all three optimizer
                // constraint switches, and it is also passed to GetProductDatabase below.
                acropolis.Parameters.Database.DisableConstraints = parameters.DisableConstraints;
                acropolis.Parameters.Optimizer.FcIgnoreBpPConstraints = parameters.DisableConstraints;
                acropolis.Parameters.Optimizer.FcIgnorePConstraints = parameters.DisableConstraints;
                acropolis.Parameters.Optimizer.FcIgnorePpConstraints = parameters.DisableConstraints;

                var pdb = _factory.GetProductDatabase(parameters.Brand.Brand.BrandId, parameters.Product.ProductId, "M2W", parameters.DisableConstraints, acropolis.Parameters);

                var sample = parameters.Sample;
                var recipeStart = new RecipeStart()
                {
                    BrandID = parameters.Brand.Brand.BrandId,
                    ProductID = parameters.Product.ProductId,
                };

                // The stored recipe's colorant volumes are in the product's tinting-system shots;
                // they are converted to the internal shot size below.
                var sourceShotsize = ShotsizeToShotsizeModel(parameters.Product.TintingSystem.Shotsize);

                // Excluded colorants are looked up by name; a negative paste id means the name is
                // unknown, and that colorant is skipped.
                if (parameters.Colorants != null)
                {
                    var excludedColorants = new List<int>();
                    foreach (var colorant in parameters.Colorants.Colorants.Where(c => c.State == ColorantState.Exclude))
                    {
                        var pasteId = pdb.GetPasteID(colorant.Name);
                        if (pasteId >= 0)
                        {
                            excludedColorants.Add(pasteId);
                        }
                    }
                    acropolis.Parameters.Calculations.ExcludedPasteIds = excludedColorants;
                }

                // Without either a recipe or a dispense entity no start recipe exists, and the
                // method falls through to return an empty list.
                if (parameters.Recipe != null || parameters.DispenseEntity != null)
                {
                    double? basepaintDensity = null;
                    Cansize cansize = null;
                    recipeStart.Colorants = new List<Colorant>();
                    // A stored recipe takes precedence when both a recipe and a dispense entity
                    // are given.
                    if (parameters.Recipe != null)
                    {
                        recipeStart.BasePaintID = parameters.Recipe.ProductBasepaint.ProductBasepaintId;
                        basepaintDensity = parameters.Recipe.ProductBasepaint.Density;
                        cansize = parameters.Recipe.Cansize;

                        foreach (var colorant in parameters.Recipe.RecipeColorants)
                        {
                            // Colorants already excluded for this calculation are kept out of the
                            // start recipe, so the engine does not begin from a paste it may not
                            // use.
                            if (!acropolis.Parameters.Calculations.ExcludedPasteIds.Contains(colorant.ColorantId))
                            {
                                var name = pdb.GetPasteName(colorant.ColorantId);
                                // Converts the recipe amount from the product's shot size to the
                                // internal shot size, using the colorant density for any unit
                                // change between mass and volume.
                                var volume = UnitConverter.ConvertNumberOfShots(colorant.Volume, colorant.TintingSystemColorant.Colorant.Density, sourceShotsize, _shotSize48UsFloz);
                                Colorant col = new Colorant(colorant.ColorantId, volume, name);
                                recipeStart.Colorants.Add(col);
                            }
                        }
                    }
                    else if (parameters.DispenseEntity != null)
                    {
                        recipeStart.BasePaintID = parameters.DispenseEntity.ProductBasePaint.ProductBasepaintId;
                        basepaintDensity = parameters.DispenseEntity.ProductBasePaint.Density;
                        cansize = parameters.DispenseEntity.Cansize;
                        foreach (var colorant in parameters.DispenseEntity.Colorants)
                        {
                            // The entity's colorants are converted to internal shots for the
                            // entity's own can size and base paint density.
                            var dispensedColorant = colorant.Convert(parameters.DispenseEntity.Cansize, _defaultTintingSystemShotsize, parameters.DispenseEntity.ProductBasePaint.Density);
                            Colorant col = new Colorant(colorant.ColorantId, dispensedColorant.Shots, colorant.Name);
                            recipeStart.Colorants.Add(col);
                        }
                    }

                    if (parameters.Colorants != null)
                    {
                        // Zero-dose colorants are added with amount 0 when no colorant of the same
                        // name is already present, which offers them to the correction without
                        // changing the start amounts.
                        foreach (var col in parameters.Colorants.Colorants.Where(c => c.State == ColorantState.ZeroDose))
                        {
                            if (!recipeStart.Colorants.Any(e => e.ColorantName == col.Name))
                            {
                                Colorant colorant = new Colorant(pdb.GetPasteID(col.Name), 0, col.Name);
                                recipeStart.Colorants.Add(colorant);
                            }
                        }
                    }

                    // The can contents are converted to liters; the base paint density is needed
                    // when the can unit is a mass.
                    var cansizeContentsInLiters = GetCansizeContentsInLiters(cansize, LiterCansize, basepaintDensity);
                    acropolis.Parameters.Calculations.CanSize = cansizeContentsInLiters;

                    // Besides loading the criteria, this call applies translucency settings to the
                    // sample when the parameters ask for it.
                    DCE.Acropolis.Engine.Criteria.CriteriaSets criteriaSets = await this.GetCriteriaSetsAsync(parameters.Brand, parameters.Product, parameters, sample).ConfigureAwait(false);
                    _logger.Info($"Acropolis: CorrectRecipe -> start calculation");
                    IAcropolisResult result = acropolis.CorrectRecipe(sample, recipeStart, criteriaSets, parameters.ColorCorrectionType);
                    if (result == null)
                    {
                        _logger.Info($"Acropolis: CorrectRecipe -> no result");
                        return new List<CalculatedRecipe>();
                    }

                    _logger.Info($"Acropolis: CorrectRecipe -> {result.Recipes.Count} results");

                    foreach (var recipe in result.Recipes)
                    {
                        // Engine results carry only base paint ids, so names are filled in from
                        // the product database before mapping.
                        recipe.BasePaintName = pdb.GetBasePaintName(recipe.BasePaintID);
                    }

                    // Removes any result that equals the start recipe by colorant id and rounded
                    // shot amount, so an unchanged recipe is not offered as a correction.
                    result.Recipes.RemoveAll(
                        r => RecipeIsEqual(r, recipeStart));

                    // The factory is told that the amounts are per the start can size and internal
                    // shot size; with ConvertAfterCorrection set, colorants are then converted to
                    // the product's shot size with no target can size.
                    return this.ToCalculatedRecipes(
                        result,
                        parameters.ConvertAfterCorrection,
                        parameters.Brand, parameters.Product.TintingSystem.Shotsize, null,
                        basepaintDensity, cansize, _defaultTintingSystemShotsize);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the caller gets an empty list instead of an
                // exception.
                _logger.LogError($"Exception while correcting recipe with acropolis");
                _logger.LogError(ex);
            }

            return new List<CalculatedRecipe>();
        }

        /// <summary>
        /// Searches new recipes for a measured sample using only the spectral calculation method,
        /// with database constraints enabled. The results stay in engine units unless a dispense
        /// entity is given, in which case they are converted to that entity's can size and base
        /// paint density.
        /// </summary>
        public async Task<List<CalculatedRecipe>> CalculateRecipeAsync(CalculateRecipeParams parameters)
        {
            try
            {
                _logger.Info("acropolis:CalculateRecipe");

                AcropolisEngine acropolis = CreateAcropolis(parameters.Brand, parameters.Product, parameters.Sample.LabD65_10);

                SetParameters(acropolis);

                // Unlike CorrectRecipeAsync, constraints are never disabled here.
                var pdb = _factory.GetProductDatabase(parameters.Brand.Brand.BrandId, parameters.Product.ProductId, "M2W", false, acropolis.Parameters);

                if (parameters.ColorantSet != null)
                {
                    var excludedColorants = new List<int>();
                    // Same exclusion rule as in CorrectRecipeAsync: unknown colorant names yield a
                    // negative id and are ignored.
                    foreach (var colorant in parameters.ColorantSet.Colorants.Where(c => c.State == ColorantState.Exclude))
                    {
                        var pasteId = pdb.GetPasteID(colorant.Name);
                        if (pasteId >= 0)
                        {
                            excludedColorants.Add(pasteId);
                        }
                    }
                    acropolis.Parameters.Calculations.ExcludedPasteIds = excludedColorants;
                }

                var sample = parameters.Sample;
                var methods = new List<CalculationMethod> { CalculationMethod.Spectro };
                // Also applies translucency to the sample before the engine sees it.
                var criteriaSets = await this.GetCriteriaSetsAsync(
                    parameters.Brand, parameters.Product, parameters, sample).ConfigureAwait(false);

                _logger.Info("acropolis:CalculateRecipe->start calculation");
                IAcropolisResult result = acropolis.CalculateRecipes(sample, criteriaSets, methods);
                if (result == null)
                {
                    _logger.Info("acropolis:CalculateRecipe->no result");
                    return new List<CalculatedRecipe>();
                }

                _logger.Info($"acropolis:CalculateRecipe->{result.Recipes.Count} results");

                foreach (var recipe in result.Recipes)
                {
                    recipe.BasePaintName = pdb.GetBasePaintName(recipe.BasePaintID);
                }

                // With no dispense entity there is no target can size or density, so the colorants
                // are left unconverted.
                if (parameters.DispenseEntity == null)
                {
                    return this.ToCalculatedRecipes(
                        result, false,
                        parameters.Brand, null, null,
                        null, null, null);
                }

                // No source can size or shot size is passed, so the factory's two-argument
                // overload is used before the conversion to the product's shot size and the
                // entity's can size.
                var calculatedRecipes = this.ToCalculatedRecipes(
                        result, true,
                        parameters.Brand, parameters.Product.TintingSystem.Shotsize, parameters.DispenseEntity.Cansize,
                        parameters.DispenseEntity.ProductBasePaint.Density);

                return calculatedRecipes;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Exception while calculating recipe with acropolis");
            }
            return new List<CalculatedRecipe>();
        }


        /// <summary>
        /// Rebuilds a dispensed recipe through the engine to obtain its predicted color data, and
        /// optionally overwrites that with the entity's stored measured color. The result is null
        /// when the entity has no colorants or no base paint, when the engine returns nothing, or
        /// when an exception occurs.
        /// </summary>
        public async Task<CalculatedRecipe> CalculateRecipeForDispenseEntityAsync(DispenseEntity dispenseEntity, bool copyOriginalColorInformation)
        {
            try
            {
                AcropolisEngine acropolis = CreateAcropolis(dispenseEntity.Brand, dispenseEntity.Product, new LabInfo(dispenseEntity.CieL, dispenseEntity.Ciea, dispenseEntity.Cieb));

                // DisableConstraints is set before SetParameters, which does not touch this flag,
                // so the setting survives; the dispensed recipe is evaluated even if it breaks the
                // product rules.
                acropolis.Parameters.Database.DisableConstraints = true;
                this.SetParameters(acropolis);

                var pdb = _factory.GetProductDatabase(dispenseEntity.Brand.Brand.BrandId, dispenseEntity.Product.ProductId, "M2W", true, acropolis.Parameters);

                // No recipe parameters or sample are passed, so translucency is not applied here.
                var criteriaSets = await this.GetCriteriaSetsAsync(
                    dispenseEntity.Brand, dispenseEntity.Product).ConfigureAwait(false);

                if (dispenseEntity.Colorants.Count == 0 || dispenseEntity.ProductBasePaint == null)
                {
                    return null;
                }

                var recipeString = GetRecipeAsString(dispenseEntity);

                // A null sample together with a recipe string makes the engine evaluate that fixed
                // recipe rather than search for one.
                IAcropolisResult result = acropolis.CalculateRecipes(null, criteriaSets, recipeString);

                if (result == null || result.Recipes.Count == 0)
                {
                    return null;
                }

                // The loop body returns on its first pass, so only the first recipe gets its base
                // paint name and copied color data; ToCalculatedRecipes then maps every result and
                // FirstOrDefault keeps the first one.
                foreach (var recipe in result.Recipes)
                {
                    recipe.BasePaintName = pdb.GetBasePaintName(recipe.BasePaintID);
                    if (copyOriginalColorInformation)
                    {
                        // Replaces the engine-predicted Lab values with the entity's stored color
                        // and zeroes the color differences.
                        CopyOriginalColorInformation(dispenseEntity, recipe);
                    }

                    return this.ToCalculatedRecipes(
                        result, true,
                        dispenseEntity.Brand, dispenseEntity.Product.TintingSystem.Shotsize, dispenseEntity.Cansize,
                        dispenseEntity.ProductBasePaint.Density).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("Exception while CalculateRecipeForDispenseEntity with acropolis");
                _logger.LogError(ex);
            }
            return null;
        }

        /// <summary>
        /// Finds an alternative recipe for a dispensed color that avoids the given base paints. The
        /// first pass evaluates the entity's own recipe without exclusions to obtain its predicted
        /// reflectance. The second pass excludes the base paints and searches spectrally for
        /// recipes that match that reflectance. The result is null when either pass yields nothing
        /// or an exception occurs.
        /// </summary>
        public async Task<CalculatedRecipe> CalculateRecipeForDispenseEntityWithExcludedBasepaintsAsync(DispenseEntity dispenseEntity, IEnumerable<ProductBasepaint> excludedBasepaints)
        {
            try
            {
                AcropolisEngine acropolis = CreateAcropolis(dispenseEntity.Brand, dispenseEntity.Product, new LabInfo(dispenseEntity.CieL, dispenseEntity.Ciea, dispenseEntity.Cieb));

                acropolis.Parameters.Database.DisableConstraints = true;
                this.SetParameters(acropolis);

                var pdb = _factory.GetProductDatabase(dispenseEntity.Brand.Brand.BrandId, dispenseEntity.Product.ProductId, "M2W", true, acropolis.Parameters);

                var criteriaSets = await this.GetCriteriaSetsAsync(
                    dispenseEntity.Brand, dispenseEntity.Product).ConfigureAwait(false);

                List<CalculationMethod> methods = new List<CalculationMethod>();
                methods.Add(CalculationMethod.Spectro);

                // Cleared so the first pass, which rebuilds the entity's own recipe, may still use
                // the entity's base paint even if that base paint is in the excluded list.
                acropolis.Parameters.Calculations.ExcludedBasepaintIds.Clear();

                var recipeString = GetRecipeAsString(dispenseEntity);

                IAcropolisResult result = acropolis.CalculateRecipes(null, criteriaSets, recipeString);

                if (result == null || result.Recipes.Count == 0)
                {
                    return null;
                }


                // Exclusions are added only after the first pass and apply to the search that
                // follows.
                foreach (var basepaint in excludedBasepaints)
                {
                    acropolis.Parameters.Calculations.ExcludedBasepaintIds.Add(basepaint.ProductBasepaintId);
                }

                // The predicted reflectance of the rebuilt recipe becomes the target sample for
                // the constrained search.
                var sample = new JaltaVan.VALTETIA.Acropolis.Results.MeasuredSample(result.Recipes[0].Qualities.Reflections, true);

                // The same criteria sets serve both passes; this sample does not go through the
                // translucency step.
                result = acropolis.CalculateRecipes(sample, criteriaSets, methods);

                if (result == null || result.Recipes.Count == 0)
                {
                    return null;
                }

                foreach (var recipe in result.Recipes)
                {
                    recipe.BasePaintName = pdb.GetBasePaintName(recipe.BasePaintID);
                }

                return this.ToCalculatedRecipes(
                    result, true,
                    dispenseEntity.Brand, dispenseEntity.Product.TintingSystem.Shotsize, dispenseEntity.Cansize,
                    dispenseEntity.ProductBasePaint.Density).FirstOrDefault();
            }
            catch (Exception ex)
            {
                _logger.LogError("Exception while CalculateRecipeForDispenseEntityWithExcludedBasepaints with acropolis");
                _logger.LogError(ex);
            }
            return null;
        }

        /// <summary>
        /// Predicts the reflectance of a dispensed recipe per liter from base paint and colorant K
        /// and S data, with the product's Saunderson coefficients, on a 16-point grid.
        /// </summary>
        public double[] GetTheoreticalReflectance(DispenseEntity dispenseEntity)
        {
            // Colorants + base paint
            List<double> colorantsAmount = new List<double>();
            // Holds 16 values, to match SetReflectionGeometry(400, 20, 700): (700 - 400) / 20 + 1
            // = 16.
            double[] reflectance = new double[16];

            // Colorants are converted to internal shots per one-liter can, so every amount is on
            // the same per-liter basis.
            var dispensedColorants = dispenseEntity.Colorants.Select(dc => dc.Convert(LiterCansize, _defaultTintingSystemShotsize, dispenseEntity.ProductBasePaint.Density));
            // Shots times the internal shot amount give a colorant quantity; for example 2 shots
            // give 2 * 0.616125 = 1.23225.
            var dispensedColorantsAmount = dispensedColorants.Select(cc => cc.Shots * _defaultTintingSystemShotsize.Amount);
            // The base paint comes first, at percentage / 100 * 1000 (95 % gives 950, and a
            // missing percentage gives 0); this order must match the K and S rows added below.
            colorantsAmount.Add(((dispenseEntity.ProductBasePaint.BasepaintPercentage ?? 0) / 100) * 1000);
            colorantsAmount.AddRange(dispensedColorantsAmount.Select(col => col));

            // Database
            AcropolisEngine acropolis = CreateAcropolis(dispenseEntity.Brand, dispenseEntity.Product, new LabInfo(dispenseEntity.CieL, dispenseEntity.Ciea, dispenseEntity.Cieb));
            acropolis.Parameters.Database.DisableConstraints = true;
            this.SetParameters(acropolis);
            var pdb = _factory.GetProductDatabase(dispenseEntity.Brand.Brand.BrandId, dispenseEntity.Product.ProductId, "M2W", true, acropolis.Parameters);

            // The result is indexed by ingredient type, then by ingredient id, then by K or S.
            var colorantsKS = pdb.GetKS(dispenseEntity.ProductBasePaint.ProductBasepaintId);
            List<double[]> kLegacy = new List<double[]>();
            List<double[]> sLegacy = new List<double[]>();

            // Basepaint KS
            var dictionaryDictionaryIngredient = colorantsKS[IngredientType.Paint];
            var ksDictionary = dictionaryDictionaryIngredient[dispenseEntity.ProductBasePaint.ProductBasepaintId];
            kLegacy.Add(ksDictionary[KSType.K]);
            sLegacy.Add(ksDictionary[KSType.S]);

            // Colorants KS
            var colorantsDictionary = colorantsKS[IngredientType.Paste];
            // Colorant rows follow dispenseEntity.Colorants in the same order as their amounts, so
            // amount j and row j belong to the same ingredient.
            foreach (var colorant in dispenseEntity.Colorants)
            {
                var colorantDictionary = colorantsDictionary[colorant.ColorantId];
                kLegacy.Add(colorantDictionary[KSType.K]);
                sLegacy.Add(colorantDictionary[KSType.S]);
            }

            // Copies the jagged per-ingredient curves into [ingredient, wavelength] arrays; every
            // curve needs at least 16 values.
            var k = new double[kLegacy.Count, 16];
            for (int j = 0; j < kLegacy.Count; j++)
            { for (int i = 0; i < 16; i++)
                { k[j, i] = kLegacy[j][i];  }
            }
            var s = new double[sLegacy.Count, 16];
            for (int j = 0; j < sLegacy.Count; j++)
            {
                for (int i = 0; i < 16; i++)
                { s[j, i] = sLegacy[j][i]; }
            }
            JaltaVan.Valviza.ColorCalculations.Calculator calculator = new JaltaVan.Valviza.ColorCalculations.Calculator();
            calculator.SetSaunderson(
                pdb.GetSaundersonAlpha(dispenseEntity.ProductBasePaint.ProductBasepaintId),
                pdb.GetSaundersonK1(dispenseEntity.ProductBasePaint.ProductBasepaintId),
                pdb.GetSaundersonK2(dispenseEntity.ProductBasePaint.ProductBasepaintId));
            calculator.SetReflectionGeometry(400, 20, 700);
            // The calculator writes the predicted curve into reflectance through the ref argument.
            calculator.GetTheoreticalReflectance(colorantsAmount.ToArray(), k, s, new double[reflectance.Length], ref reflectance);
            return reflectance;
        }

        /// <summary>
        /// Returns the entity's reflectance with the gloss handling it needs. Stored reflections
        /// with no original color reflectance are returned unchanged. Otherwise the original color
        /// reflectance is scaled to fractions and returned either as-is, when it is judged already
        /// gloss corrected, or after a gloss correction derived from Gloss2014.
        /// </summary>
        public double[] GetGlossCorrectedReflections(DispenseEntity dispenseEntity)
        {
            if (dispenseEntity.Reflections != null && dispenseEntity.OriginalColorReflectance == null)
            {
                return dispenseEntity.Reflections.ReflectionsData.Reflections;
            }
            Reflections originalColorReflectance = dispenseEntity.OriginalColorReflectance;
            var glossWasApplied = IsGlossCorrected(dispenseEntity);
            // Stored values are percentages; dividing by 100 gives fractions, so 45.2 becomes
            // 0.452. The gloss correction starts at 0.
            ReflectionsInfo reflectionInfo = new ReflectionsInfo(originalColorReflectance.ReflectionsData.Geometry.FirstWavelength,
                originalColorReflectance.ReflectionsData.Geometry.WavelengthInterval,
                originalColorReflectance.ReflectionsData.Geometry.WavelengthCount,
                originalColorReflectance.ReflectionsData.Reflections.Select(r => r / 100).ToArray(),
                0,
                false);
            if (glossWasApplied)
            {
                return reflectionInfo.Reflection;
            }

            JaltaVan.Valviza.ColorCalculations.Calculator calculator = new JaltaVan.Valviza.ColorCalculations.Calculator();
            double gloss = 0;
            // Without a Gloss2014 value, gloss stays 0.
            if (dispenseEntity.Gloss2014.HasValue)
            {
                calculator.GetGlossCorrectionUsingGloss2014(dispenseEntity.Gloss2014.Value, ref gloss);
            }

            // The calculator's gloss value is divided by 100 before it is applied, so 4 becomes
            // 0.04.
            reflectionInfo.GlossCorrection = gloss / 100;
            reflectionInfo.ApplyGlossCorrection();
            return reflectionInfo.Reflection;
        }

        /// <summary>
        /// Decides whether the entity's stored L value matches the reflectance curve as measured.
        /// It first checks an exact match with the stored no-gloss L within 0.0001. Otherwise it
        /// recomputes Lab from the curve and returns true only when the entity's L is closer to the
        /// recomputed L than the stored no-gloss L is.
        /// </summary>
        private static bool IsGlossCorrected(DispenseEntity dispenseEntity)
        {
            dispenseEntity.OriginalColorReflectance.ThrowArgumentNullIfNull(nameof(dispenseEntity.OriginalColorReflectance));
            var originalColorReflectance = dispenseEntity.OriginalColorReflectance;
            JaltaVan.Valviza.ColorCalculations.Calculator calculator = new JaltaVan.Valviza.ColorCalculations.Calculator();
            double[] xyz = new double[3];
            double[] lab = new double[3];
            // Reflectance is scaled from percent to fractions before the XYZ and Lab calculation.
            calculator.GetXYZFromReflections(originalColorReflectance.ReflectionsData.Reflections.Select(r => r / 100).ToArray(), ref xyz);
            calculator.GetLabFromXYZ(xyz, ref lab);

            if (Math.Abs(dispenseEntity.CieL - originalColorReflectance.ReflectionsData.D65CIE10NoGloss.Lab[0]) < 0.0001)
            {
                return true;
            }

            var cielDifferences = new List<double>() { dispenseEntity.CieL, originalColorReflectance.ReflectionsData.D65CIE10NoGloss.Lab[0] };

            // The comparison is strict, so on a tie the second value wins. Example: entity L 50.0,
            // no-gloss L 52.0 and recomputed L 50.3 give distances 0.3 and 1.7, so the entity's
            // value is picked and the result is true.
            var nearestIndex = cielDifferences.Aggregate((x, y) => Math.Abs(x - lab[0]) < Math.Abs(y - lab[0]) ? x : y);

            return cielDifferences.IndexOf(nearestIndex) == 0;
        }

        /// <summary>
        /// For translucent samples, sets the background reflectance and layer thickness the engine
        /// uses. A substrate found by the selected background's name supplies its own reflectance;
        /// otherwise the product's multi-KS data must supply a standard background, or the method
        /// throws. This method changes the sample in place.
        /// </summary>
        private async Task ApplyTranslucencyAsync(IRecipeParams parameters, MeasuredSample sample)
        {
            if (!parameters.IsTranslucent)
            {
                return;
            }
            var substrates = await _queryHandlerInvoker.InvokeAsync<List<Substrate>>().ConfigureAwait(false);
            // Substrates are matched by name only, and the first match wins.
            var substrate = substrates.FirstOrDefault(s => s.Name == parameters.SelectedBackground.Substrate.Name);
            if (substrate != null)
            {
                var reflections = BaseSerialization<Reflections>.Deserialize(substrate.Reflectance.Data);
                // If the stored reflectance cannot be deserialized, nothing is set and no error is
                // raised.
                if (reflections != null)
                {
                    var geometry = reflections.ReflectionsData.Geometry;
                    sample.TlBackgroundReflections = new ReflectionsInfo(geometry.FirstWavelength, geometry.WavelengthInterval, geometry.WavelengthCount, reflections.ReflectionsData.Reflections, 0, false);
                    // The thickness scales a fixed 135 by the percentage, so 50 % gives 67.5.
                    sample.TlLayerThickness = (parameters.LayerThicknessPercentage / 100) * 135;
                }
            }
            else
            {
                var query = new FindProductMultiKSQuery(parameters.Brand, parameters.Product, parameters.SelectedBackground.Substrate);
                var productMultiKs = await _queryHandlerInvoker.InvokeAsync<ProductBasepaintMultiKS>(query).ConfigureAwait(false);
                var multiKs = BaseSerialization<KSSet>.Deserialize(productMultiKs.Data);
                if (multiKs?.StandardBackground == null)
                {
                    throw new InvalidOperationException("Standard Background not set");
                }
                // The interval is inferred from the value count: 31 values fit 400 to 700 nm in 10
                // nm steps, and any other count is treated as 20 nm steps.
                var geometry = multiKs.StandardBackground.Reflections.Length == 31 ? 10 : 20;
                sample.TlBackgroundReflections = new ReflectionsInfo(400, geometry, multiKs.StandardBackground.Reflections.Length, multiKs.StandardBackground.Reflections, 0, false);
                // Here the percentage scales the product's wet film thickness instead of the fixed
                // value used for substrates.
                sample.TlLayerThickness = parameters.LayerThicknessPercentage / 100 * multiKs.Filmthickness.WetFilmThickness;
            }
        }

        /// <summary>
        /// Writes the entity's measured color into the recipe's qualities, taking it from the plain
        /// reflections when only those exist and from the original color reflectance when that
        /// exists. It then zeroes the color differences, so the recipe shows no difference from its
        /// own color. When both sources are null, only the differences are reset.
        /// </summary>
        private static void CopyOriginalColorInformation(DispenseEntity dispenseEntity, IRecipe recipe)
        {
            if (dispenseEntity.Reflections != null && dispenseEntity.OriginalColorReflectance == null)
            {
                CopyColorInformationFromReflections(dispenseEntity.Reflections, recipe);
            }

            if (dispenseEntity.OriginalColorReflectance != null)
            {
                CopyColorInformationFromOriginalColorReflectance(dispenseEntity, recipe);
            }


            recipe.Differences.dEcmcA_10 = 0.0;
            recipe.Differences.dEcmcTL84_10 = 0.0;
            recipe.Differences.dEcmcD65_10 = 0.0;
            recipe.Differences.dHueD65_10 = 0.0;
            recipe.Differences.dEcmcD65_10_1_1_5 = 0.0;
            recipe.Differences.MID65_A_10 = 0.0;
        }

        /// <summary>
        /// Chooses the gloss or no-gloss Lab set, whichever L value is closer to the entity's L.
        /// Example: gloss L 48 and no-gloss L 50 with entity L 49.2 give distances 1.2 and 0.8, so
        /// the no-gloss set is used; on a tie the no-gloss set wins.
        /// </summary>
        private static void CopyColorInformationFromOriginalColorReflectance(DispenseEntity dispenseEntity, IRecipe recipe)
        {
            Reflections originalColorReflectance = dispenseEntity.OriginalColorReflectance;
            var cielDifferences = new List<double>()
                    {
                        originalColorReflectance.ReflectionsData.D65CIE10Gloss.Lab[0],
                        originalColorReflectance.ReflectionsData.D65CIE10NoGloss.Lab[0],
                    };

            var nearestIndex = cielDifferences.Aggregate((x, y) => Math.Abs(x - dispenseEntity.CieL) < Math.Abs(y - dispenseEntity.CieL) ? x : y);

            if (cielDifferences.IndexOf(nearestIndex) == 0)
            {
                recipe.Qualities.LabD65_10 = new LabInfo(originalColorReflectance.ReflectionsData.D65CIE10Gloss.Lab);
                recipe.Qualities.LabA_10 = new LabInfo(originalColorReflectance.ReflectionsData.ACIE10Gloss.Lab);
                recipe.Qualities.LabTL84_10 = new LabInfo(originalColorReflectance.ReflectionsData.TL84CIE10Gloss.Lab);
            }
            else
            {
                recipe.Qualities.LabD65_10 = new LabInfo(originalColorReflectance.ReflectionsData.D65CIE10NoGloss.Lab);
                recipe.Qualities.LabA_10 = new LabInfo(originalColorReflectance.ReflectionsData.ACIE10NoGloss.Lab);
                recipe.Qualities.LabTL84_10 = new LabInfo(originalColorReflectance.ReflectionsData.TL84CIE10NoGloss.Lab);
            }
        }

        /// <summary>
        /// Builds a reflectance object from the stored curve and its SCE data, derives Lab under
        /// D65, A and TL84 from it, and stores both the curve and the Lab values on the recipe.
        /// </summary>
        private static void CopyColorInformationFromReflections(JaltaVan.Mix2WinNext.Models.Shared.Spectro.Reflections reflections, IRecipe recipe)
        {
            ReflectionsInfo reflectionsInfo = new ReflectionsInfo(
            reflections.ReflectionsData.Geometry.FirstWavelength,
            reflections.ReflectionsData.Geometry.WavelengthInterval,
            ((reflections.ReflectionsData.Geometry.LastWavelength -
                reflections.ReflectionsData.Geometry.FirstWavelength) /
                reflections.ReflectionsData.Geometry.WavelengthInterval) +
                1,
            reflections.ReflectionsData.Reflections,
            reflections.ReflectionsData.ReflectionsSCE,
            0,
            false);

            SpectroMeasuredColor spectroMeasuredColor = new SpectroMeasuredColor(reflectionsInfo);
            recipe.Qualities.Reflections = reflectionsInfo;
            recipe.Qualities.LabD65_10 = spectroMeasuredColor.LabD65_10;
            recipe.Qualities.LabA_10 = spectroMeasuredColor.LabA_10;
            recipe.Qualities.LabTL84_10 = spectroMeasuredColor.LabTL84_10;
        }

        /// <summary>
        /// Maps engine results to CalculatedRecipe objects. When either source parameter is given,
        /// the factory overload that takes the source can size and shot size is used. With
        /// convertColorants set, every colorant is converted to the target can size, shot size and
        /// density.
        /// </summary>
        private List<CalculatedRecipe> ToCalculatedRecipes(
            IAcropolisResult result,
            bool convertColorants,
            ExtendedBrand brand,
            Shotsize shotSizeTo, Cansize cansizeTo, double? density,
            Cansize sourceCansize = null, Shotsize sourceShotsize = null)
        {
            List<CalculatedRecipe> calculatedRecipes = new List<CalculatedRecipe>();
            foreach (var recipe in result.Recipes)
            {
                var recipeColorants = (sourceCansize == null && sourceShotsize == null) ? _dispenseColorantFactory.Construct(recipe, brand) : _dispenseColorantFactory.Construct(recipe, brand, sourceCansize, sourceShotsize);
                if (convertColorants)
                {
                    recipeColorants = recipeColorants.Select(dc => dc.Convert(cansizeTo, shotSizeTo, density));
                }
                CalculatedRecipe calculatedRecipe = new CalculatedRecipe(recipe, recipeColorants);
                // The raw engine recipe is kept on the result alongside the converted colorants.
                calculatedRecipe.AcropolisRecipe = recipe;

                calculatedRecipes.Add(calculatedRecipe);
            }

            return calculatedRecipes;
        }

        /// <summary>
        /// Loads the product's base paints, looks up the criteria set by brand, tinting system and
        /// first base paint id (null when there are none), and converts it to engine criteria. On
        /// success, and only when both recipe parameters and a sample are passed, it also applies
        /// translucency to the sample. It returns null when no criteria set is found, and
        /// translucency is then skipped.
        /// </summary>
        private async Task<DCE.Acropolis.Engine.Criteria.CriteriaSets> GetCriteriaSetsAsync(ExtendedBrand brand, Product product, IRecipeParams recipeParams = null, MeasuredSample sample = null)
        {
            var basepaints = await _queryHandlerInvoker.InvokeAsync<List<ProductBasepaint>>(new FindBasepaintsForProductQuery(brand, product)).ConfigureAwait(false);

            var criteriaSetQuery = new FindCriteriaSetsQuery(brand, product.TintingSystemId, basepaints.FirstOrDefault()?.ProductBasepaintId);
            var criteriaSet = await _queryHandlerInvoker.InvokeAsync<CriteriaSet>(criteriaSetQuery).ConfigureAwait(false);


            if (criteriaSet == null)
            {
                _logger.LogError($"Unable to load criteria set, criteria set for bases or tinting system ({product.TintingSystem.Name}) is missing. Recipes cannot be calculated.");
                return null;
            }

            DCE.Acropolis.Engine.Criteria.CriteriaSets criteriaSetToReturn = ConvertXmlToCriteriaSet(criteriaSet);


            if (recipeParams != null && sample != null)
            {
                await ApplyTranslucencyAsync(recipeParams, sample).ConfigureAwait(false);
            }

            return criteriaSetToReturn;
        }

        /// <summary>
        /// Writes the stored criteria text into a memory stream and hands that stream to the
        /// criteria factory.
        /// </summary>
        private static DCE.Acropolis.Engine.Criteria.CriteriaSets ConvertXmlToCriteriaSet(CriteriaSet criteriaSet)
        {
            DCE.Acropolis.Engine.Criteria.CriteriaSets criteriaSetToReturn;
            using (var stream = new System.IO.MemoryStream())
            {
                using (var writer = new System.IO.StreamWriter(stream))
                {
                    writer.Write(criteriaSet.Data);
                    writer.Flush();
                    // Rewinds to the start after writing; without this the factory would read from
                    // the end of the stream and see nothing.
                    stream.Position = 0;

                    criteriaSetToReturn = CriteriaSetsFactory.Create(stream);
                }
            }
            return criteriaSetToReturn;
        }

        /// <summary>
        /// Encodes a dispensed recipe as "(id):amount" terms joined by "+": the base paint comes
        /// first, then each colorant in internal shots per liter. Without a base paint percentage
        /// the base paint term is omitted, and the string starts with "+".
        /// </summary>
        private string GetRecipeAsString(DispenseEntity dispenseEntity)
        {
            var sourceShotsize = ShotsizeToShotsizeModel(dispenseEntity.Product.TintingSystem.Shotsize);
            string recipe = string.Empty;
            if (dispenseEntity.ProductBasePaint.BasepaintPercentage.HasValue)
            {
                var basepaintTotal = dispenseEntity.ProductBasePaint.BasepaintPercentage.Value;
                // The base paint amount is percentage / 100 * 1000, rounded half away from zero:
                // 92.45 gives 924.5, which becomes 925.
                var basepaintAmount = Math.Round((basepaintTotal / 100) * 1000, 0, MidpointRounding.AwayFromZero);
                recipe = $"({ dispenseEntity.ProductBasePaint.ProductBasepaintId}):{basepaintAmount}";
            }

            // The factor rescales per-can amounts to one liter; a 5 L can gives 1 / 5 = 0.2, so 10
            // shots become 2 before the shot-size conversion.
            var fromToL = GetCansizeFactorTo1Liter(dispenseEntity.Cansize, dispenseEntity.ProductBasePaint?.Density);
            foreach (var colorant in dispenseEntity.Colorants)
            {
                var convertedAmount = UnitConverter.ConvertNumberOfShots(colorant.Shots * fromToL, colorant.Density, sourceShotsize, _shotSize48UsFloz);
                recipe += $"+({colorant.ColorantId}):{convertedAmount}";
            }
            return recipe;
        }

        /// <summary>
        /// Sets fixed engine options and then reads the optimizer limits, log level and result
        /// count from the settings. Each Acropolis option must exist, because First throws
        /// otherwise. MaxResults changes only when the spectro option is present, and callers may
        /// still override it afterwards.
        /// </summary>
        private void SetParameters(AcropolisEngine acropolis)
        {
            acropolis.Parameters.General.CaRMAMode = true;
            acropolis.Parameters.General.CalculateRecipeOnly = false;
            acropolis.Parameters.General.CollectionColorsOnly = false;
            acropolis.Parameters.General.SampleOnly = true;
            acropolis.Parameters.General.StopAfterResults = true;
            acropolis.Parameters.General.UseLastMeasurement = false;
            acropolis.Parameters.General.ExcludeReflectionOnly = ExcludeReflectionOnlys.None;

            acropolis.Parameters.Database.ProductBankDatabase = "Acomix";
            acropolis.Parameters.Database.RecipeDatabaseReflectionGeometry = Geometries.Code_0_45_or_45_0;

            acropolis.Parameters.Calculations.DispenserDosingStandardDeviation = 0.0616125;
            acropolis.Parameters.Calculations.MaxdEcmc = 1.0;
            acropolis.Parameters.Calculations.MaxMi = 0.7;
            acropolis.Parameters.Calculations.WeightTableType = WeightTableTypes.FirstTable;

            acropolis.Parameters.Optimizer.CoreOptNumericalDerivativeMethod = CoreOptNumericalDerivativeMethods.MathNetNumerics;
            // This value is replaced by the configured upper limit a few lines below.
            acropolis.Parameters.Optimizer.FcPastePriceUpperLimit = 2.0;

            var cfgAcropolisSettings = _settingsService.GetAcropolisSettings();
            acropolis.Parameters.Optimizer.FcMaxDisquality = cfgAcropolisSettings.First(e => e.OptionName == Settings.ACROPOLISOPTIONMAXDISQUALITY).AsDouble(10.0);
            acropolis.Parameters.Optimizer.FcMaxRecipeColorants = cfgAcropolisSettings.First(e => e.OptionName == Settings.ACROPOLISOPTIONMAXCOLORANTS).AsInt(5);
            acropolis.Parameters.Optimizer.FcPastePriceBottomLimit = cfgAcropolisSettings.First(e => e.OptionName == Settings.ACROPOLISOPTIONPRICEBOTTOMLIMIT).AsDouble(0.5);
            acropolis.Parameters.Optimizer.FcPastePriceUpperLimit = cfgAcropolisSettings.First(e => e.OptionName == Settings.ACROPOLISOPTIONPRICEUPPERLIMIT).AsDouble(2.0);
            acropolis.Parameters.Optimizer.FcPastePriceScaleToEuro = cfgAcropolisSettings.First(e => e.OptionName == Settings.ACROPOLISOPTIONPRICESCALEEURO).AsDouble(30.0);
            acropolis.Parameters.Optimizer.FcPastePriceFlatten = cfgAcropolisSettings.First(e => e.OptionName == Settings.ACROPOLISOPTIONPRICEFLATTEN).AsBool(true);

            acropolis.Parameters.General.LogLevel = cfgAcropolisSettings.First(e => e.OptionName == Settings.ACROPOLISLOGLEVEL).AsInt(1);
            
            var cfgSpectroOption = _settingsService.GetSpectroOptions().FirstOrDefault(e => e.OptionName == Settings.SPECTROMAXCALCULATEDRECIPES);

            if (cfgSpectroOption != null)
            {
                acropolis.Parameters.Calculations.MaxResults = cfgSpectroOption.AsInt();
            }
        }

        /// <summary>
        /// Creates a new engine for one calculation. Its product database is built for the brand
        /// and product and seeded with the given Lab color under D65 with the 10-degree observer on
        /// a 16-point, 400 nm / 20 nm grid. Each engine gets a fresh GUID. The minimum dose and
        /// minimum dose fraction are converted from the product's shot size to the internal shot
        /// size, with no density.
        /// </summary>
        private AcropolisEngine CreateAcropolis(ExtendedBrand brand, Product product, LabInfo labD65)
        {
            int version = 4;
            // Path.Combine with a single element returns that path unchanged.
            string logDirectory = System.IO.Path.Combine(new string[] { AppSettings.LogFolder });
            
            Color labD65Color = new Color(new Lab(labD65.L, labD65.A, labD65.B), Illuminants.D65, Observers.CIE10degree, 400, 20, 16, RGBCalculationMatrices.EASYRGB_2);
            var database = _factory.CreateProductDatabase(brand, product.ProductId, labD65Color);
            string guid = Guid.NewGuid().ToString();
            AcropolisEngine acropolis = new AcropolisEngine("M2W", logDirectory, version, guid, _factory, (IRecipeDatabase)database);
            acropolis.Parameters.Database.BrandId = brand.Brand.BrandId;
            acropolis.Parameters.Database.ProductId = product.ProductId;
            var minDoseAmount = UnitConverter.ConvertNumberOfShots(_minDoseAmount, null, ShotsizeToShotsizeModel(product.TintingSystem.Shotsize), ShotsizeToShotsizeModel(_defaultTintingSystemShotsize));
            acropolis.Parameters.Calculations.MinDoseAmount = minDoseAmount;
            acropolis.Parameters.Calculations.MinDoseFraction = UnitConverter.ConvertNumberOfShots(AppSettings.ShotRoundingFraction, null, ShotsizeToShotsizeModel(product.TintingSystem.Shotsize), ShotsizeToShotsizeModel(_defaultTintingSystemShotsize));
            return acropolis;
        }

        /// <summary>
        /// Treats two recipes as equal when every pair with the same id and the same rounded shot
        /// amount accounts for all pastes on both sides. Example: result {A:1.0, B:2.0} against
        /// start {A:1.0, B:2.0} gives 2 hits, which equals both counts, so the result is true; an
        /// extra zero-dose colorant C in the start makes the counts 2 and 3, so the result is
        /// false.
        /// </summary>
        private static bool RecipeIsEqual(IRecipe recipe1, RecipeStart recipe2)
        {
            var hits = 0;
            foreach (var paste in recipe1.Pastes)
            {
                foreach (var col in recipe2.Colorants)
                {
                    if (paste.ID == col.ColorantId && paste.Amount_Shots.RoundToShotFraction() == col.CanUnits.RoundToShotFraction())
                    {
                        hits++;
                    }
                }
            }
            return hits == recipe1.Pastes.Count && hits == recipe2.Colorants.Count;
        }

        /// <summary>
        /// Returns the factor that turns per-can amounts into per-liter amounts; a 5 L can gives
        /// 0.2, and a 250 ml can gives 4.
        /// </summary>
        public static double GetCansizeFactorTo1Liter(Cansize from, double? density)
        {
            return GetCansizeFactor(from, LiterCansize, density);
        }

        /// <summary>
        /// Divides the target contents by the source contents expressed in the target's unit;
        /// source contents of zero give positive infinity under double division rather than an
        /// exception.
        /// </summary>
        private static double GetCansizeFactor(Cansize from, Cansize to, double? density)
        {
            var fromUnit = UnitToUnitModel(from.Unit);
            var toUnit = UnitToUnitModel(to.Unit);
            var fromContentsInUnitTo = GetCansizeContentsInLiters(from, to, density);
            double fromToL = to.Contents / fromContentsInUnitTo;
            return fromToL;
        }

        /// <summary>
        /// Converts the source contents into the target can's unit, using the density when one side
        /// is a mass and the other a volume; every caller passes LiterCansize, so the result is in
        /// liters.
        /// </summary>
        private static double GetCansizeContentsInLiters(Cansize from, Cansize to, double? density)
        {
            var fromUnit = UnitToUnitModel(from.Unit);
            var toUnit = UnitToUnitModel(to.Unit);
            var fromVolumeInKg = UnitConverter.ConvertAmount(from.Contents, density, fromUnit, toUnit);
            return fromVolumeInKg;
        }

        /// <summary>
        /// Copies the conversion factor and the volume flag into the model type that UnitConverter
        /// works with.
        /// </summary>
        private static UnitModel UnitToUnitModel(Unit unit)
        {
            return new UnitModel(unit.ConversionFactor, unit.IsVolume);
        }

        /// <summary>
        /// Builds the ShotsizeModel that UnitConverter uses from a database Shotsize, converting
        /// its unit as well.
        /// </summary>
        private static ShotsizeModel ShotsizeToShotsizeModel(Shotsize shotsize)
        {
            return new ShotsizeModel(shotsize.Amount, UnitToUnitModel(shotsize.Unit));
        }
    }
}
