/*
 * Answers recipe, base paint and colorant questions, mostly by passing each query to its injected
 * handler. Two brand-recipe paths fall back to an online recipe provider when the local database
 * has nothing and the color is not local-only. The provider gets callbacks that turn can size and
 * colorant ids into local entities through the can size and brands services. Nothing is cached, so
 * every call reruns its queries. CalculateExpandedQualities stands apart and converts three stored
 * Lab measurements to LCh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.Valviza.ColorCalculations;
using CSharpFunctionalExtensions;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
using JaltaVan.Mix2WinNext.Online.Contracts.Recipes;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts.Cansizes;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Models;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class RecipeService : IRecipeService
    {
        private readonly IQueryHandler<FindBrandRecipesQuery, IList<Recipe>> _findBrandRecipesQueryHandler;
        private readonly IQueryHandler<FindOwnColorsRecipesQuery, IList<Recipe>> _findOwnColorsRecipesQueryHandler;
        private readonly IQueryHandler<GetRecipeByIdQuery, RecipeWithBrandColorants> _getRecipeByIdQueryHandler;
        private readonly IQueryHandler<FindRecipesForColorQuery, IList<Recipe>> _findRecipesForColorQueryHandler;
        private readonly IQueryHandler<FindRecipesForColorsQuery, IList<Recipe>> _findRecipesForColorsQueryHandler;
        private readonly IQueryHandler<FindBrandColorantsQuery, IList<BrandColorant>> _findBrandColorantsQueryHandler;
        private readonly IQueryHandler<GetProductBasepaintQuery, ProductBasepaint> _getProductBasepaintQueryHandler;
        private readonly IQueryHandler<GetOwnColorsRecipeQuery, RecipeWithBrandColorants> _getOwnColorsRecipeQueryHandler;
        /// <summary>
        /// Used only by GetRecipeAsync, where the local result may have no value instead of being a
        /// plain entity.
        /// </summary>
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;
        /// <summary>
        /// Queried only when local data has no match, in GetUniqueBasePaintsAsync and
        /// GetRecipeAsync.
        /// </summary>
        private readonly IRecipeProvider _onlineRecipeProvider;
        private readonly ICanSizeService _canSizeService;
        private readonly IBrandsService _brandsService;

        public RecipeService(IQueryHandlerInvoker queryHandlerInvoker, IQueryHandler<FindBrandRecipesQuery, IList<Recipe>> findBrandRecipesQueryHandler, IQueryHandler<FindOwnColorsRecipesQuery, IList<Recipe>> findOwnColorsRecipesQueryHandler, IQueryHandler<GetOwnColorsRecipeQuery, RecipeWithBrandColorants> getOwnColorsRecipeQueryHandler, IQueryHandler<FindRecipesForColorQuery, IList<Recipe>> findRecipesForColorQueryHandler, IQueryHandler<FindRecipesForColorsQuery, IList<Recipe>> findRecipesForColorsQueryHandler, IQueryHandler<FindBrandColorantsQuery, IList<BrandColorant>> findBrandColorantsQueryHandler, IQueryHandler<GetProductBasepaintQuery, ProductBasepaint> getProductBasepaintQueryHandler, IQueryHandler<GetRecipeByIdQuery, RecipeWithBrandColorants> getRecipeByIdQueryHandler, IRecipeProvider onlineRecipeProvider, ICanSizeService canSizeService, IBrandsService brandsService)
        {
            _queryHandlerInvoker = queryHandlerInvoker;
            _findBrandRecipesQueryHandler = findBrandRecipesQueryHandler;
            _findOwnColorsRecipesQueryHandler = findOwnColorsRecipesQueryHandler;
            _findRecipesForColorQueryHandler = findRecipesForColorQueryHandler;
            _findRecipesForColorsQueryHandler = findRecipesForColorsQueryHandler;
            _findBrandColorantsQueryHandler = findBrandColorantsQueryHandler;
            _getProductBasepaintQueryHandler = getProductBasepaintQueryHandler;
            _getRecipeByIdQueryHandler = getRecipeByIdQueryHandler;
            _onlineRecipeProvider = onlineRecipeProvider;
            _canSizeService = canSizeService;
            _brandsService = brandsService;
            _getOwnColorsRecipeQueryHandler = getOwnColorsRecipeQueryHandler;
        }

        public async Task<IList<string>> GetUniqueBasePaintsAsync(FindBrandRecipesQuery query)
        {
            // The local lookup runs first and synchronously, and only an empty result can lead to
            // the online call below.
            var localRecipes = _findBrandRecipesQueryHandler.Handle(query);

            // Colors flagged IsLocalColor never go online, so an empty local result for them
            // returns an empty list.
            if (!localRecipes.Any() && !query.Color.IsLocalColor)
            {
                // The lambdas let the provider resolve ids from online data into Cansize and
                // TintingSystemColorant entities, scoped to this query's brand and, for colorants,
                // its product.
                var onlineRecipes = await _onlineRecipeProvider.FindRecipesAsync(query, canSizeId => this.GetCansizeById(query, canSizeId), colorantId => this.GetBrandTintingSystemColorant(query, colorantId)).ConfigureAwait(false);
                // Unlike the local branch, this list is not passed through Distinct, so two online
                // recipes on the same base paint yield that name twice.
                return onlineRecipes.Select(r => r.Recipe.ProductBasepaint.Name).ToList();
            }

            return localRecipes.Select(e => e.ProductBasepaint.Name).Distinct().ToList();
        }

        public IList<string> GetUniqueBasePaints(FindOwnColorsRecipesQuery query)
        {
            var recipes = _findOwnColorsRecipesQueryHandler.Handle(query);
            // Names are deduplicated, so recipes on bases A, B, A give two names.
            var basePaintNames = recipes.Select(e => e.ProductBasepaint.Name).Distinct().ToList();
            return basePaintNames;
        }

        public ProductBasepaint GetBasePaint(ExtendedBrand brand, Product product, string basePaintName)
        {
            var query = new GetProductBasepaintQuery(brand, product, basePaintName);
            var basePaint = _getProductBasepaintQueryHandler.Handle(query);
            return basePaint;
        }

        public async Task<RecipeWithBrandColorants> GetRecipeAsync(GetRecipeWithBrandColorantsQuery query)
        {
            // A list lets the single local result and the online result set be filtered the same
            // way below.
            var recipes = new List<RecipeWithBrandColorants>();

            var localRecipe = await _queryHandlerInvoker.InvokeAsync(query).ConfigureAwait(false);
            if (localRecipe.HasValue)
            {
                recipes.Add(localRecipe.Value);
            }

            // Online lookup happens only when no local recipe was found. A local hit whose
            // RecipeId differs from query.RecipeId therefore ends in null rather than an online
            // search.
            if (!recipes.Any() && !query.Color.IsLocalColor)
            {
                var onlineRecipe = await _onlineRecipeProvider.FindRecipesAsync(query, canSizeId => this.GetCansizeById(query, canSizeId), colorantId => this.GetBrandTintingSystemColorant(query, colorantId)).ConfigureAwait(false);
                recipes = onlineRecipe.ToList();
            }

            // With a RecipeId set, the result is the matching recipe or null; without one, it is
            // the first recipe, or null when none was found.
            if (query.RecipeId != null)
            {
                return recipes.FirstOrDefault(r => r.Recipe.RecipeId == query.RecipeId);
            }

          return recipes.FirstOrDefault();
        }

        public RecipeWithBrandColorants GetRecipe(GetOwnColorsRecipeQuery query)
        {
            return _getOwnColorsRecipeQueryHandler.Handle(query);
        }

        public IList<BrandColorant> GetBrandColorants(ExtendedBrand brand)
        {
            var query = new FindBrandColorantsQuery(brand);
            var colorants = _findBrandColorantsQueryHandler.Handle(query);
            return colorants;
        }

        public IList<Recipe> GetRecipesForColors(FindRecipesForColorsQuery query)
        {
            var recipes = _findRecipesForColorsQueryHandler.Handle(query);
            return recipes;
        }

        public IList<Recipe> GetRecipesForColor(FindRecipesForColorQuery query)
        {
            var recipes = _findRecipesForColorQueryHandler.Handle(query);
            return recipes;
        }

        public RecipeWithBrandColorants GetRecipeById(GetRecipeByIdQuery query)
        {
            var recipe = _getRecipeByIdQueryHandler.Handle(query);
            return recipe;
        }

        public ExpandedRecipeQualitiesInfo CalculateExpandedQualities(RecipeQualitiesInfo qualities)
        {
            var calc = new Calculator();

            // GetLChFromLab takes each of these arrays by ref, and whatever it leaves in them is
            // what the LChInfo objects are built from.
            var lchA10 = Array.Empty<double>();
            var lchD6510 = Array.Empty<double>();
            var lchTL8410 = Array.Empty<double>();

            calc.GetLChFromLab(qualities.LabA_10.ToDoubleArray(), ref lchA10);
            calc.GetLChFromLab(qualities.LabD65_10.ToDoubleArray(), ref lchD6510);
            calc.GetLChFromLab(qualities.LabTL84_10.ToDoubleArray(), ref lchTL8410);

            // The arguments go in D65, TL84, A order, which differs from the conversion order
            // above; keep it matched to the ExpandedRecipeQualitiesInfo constructor.
            return new ExpandedRecipeQualitiesInfo(qualities, new LChInfo(lchD6510), new LChInfo(lchTL8410), new LChInfo(lchA10));
        }

        /// <summary>
        /// Callback for the online provider that resolves a can size id within the query's brand.
        /// </summary>
        private Cansize GetCansizeById(RecipeQuery query, int canSizeId)
        {
            var cansize = this._canSizeService.GetCansizeById(
                new FindCansizeByIdQuery(query.Brand, canSizeId));

            return cansize;
        }

        /// <summary>
        /// Callback for the online provider that fetches the colorants for this single id in the
        /// product's tinting system and takes the first one, or null if the list is empty.
        /// </summary>
        private TintingSystemColorant GetBrandTintingSystemColorant(RecipeQuery query, int colorantId)
        {
            var brandTintingSystemColorant = _brandsService.GetBrandTintingSystemColorants(
                new FindBrandTintingSystemColorantsQuery(query.Brand, query.Product.TintingSystemId, new List<int> {colorantId})).FirstOrDefault();

            return brandTintingSystemColorant;
        }
    }
}
