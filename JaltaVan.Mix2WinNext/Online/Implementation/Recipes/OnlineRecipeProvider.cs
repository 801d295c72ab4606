/*
 * Asks the online API for the recipes of one colour of a product and builds one Recipe for each
 * Recipe element, with a RecipeColorant for each of its Colorant children. Can sizes and tinting
 * system colorants are resolved from the ids in the reply through the two functions the caller
 * passes in. The product, colour and tinting system come from the query. Each recipe is then
 * wrapped with brand colorants made from the colorants that resolved.
 */
namespace JaltaVan.Mix2WinNext.Online.Implementation.Recipes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
    using JaltaVan.Mix2WinNext.Online.Contracts.Authorization;
    using JaltaVan.Mix2WinNext.Online.Contracts.Recipes;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Implementations.Online;

    /// <summary>
    /// Finds the recipes of an online colour for the product (and base paint, when the query names one); their can
    /// sizes and colorants are the local ones the retrievers give.
    /// </summary>
    public class OnlineRecipeProvider : OnlineProvider, IRecipeProvider
    {
        public OnlineRecipeProvider(IAuthorizationService authorizationService, IQueryHandler<IList<CfgMusicSetting>> findMusicSettingsQueryHandler, OnlineSettings onlineSettings, ILogger logger)
            : base(authorizationService, findMusicSettingsQueryHandler, onlineSettings, logger)
        {
        }

        public async Task<IList<RecipeWithBrandColorants>> FindRecipesAsync(RecipeQuery query, Func<int, Cansize> cansizeRetrieverFunc, Func<int, TintingSystemColorant> tintingSystemColorantRetrieverFunc)
        {
            var result = await this.CallAsync(
                "FindRecipes",
                "brandId", query.Brand.Brand.BrandId,
                "productId", query.Product.ProductId,
                "colorId", query.Color.ColorId,
                "basePaint", (query as GetRecipeWithBrandColorantsQuery)?.BasePaint).ConfigureAwait(false);
            // Null means no API URL, no login or a failed call; all of these give an empty list.
            if (result == null)
            {
                return new List<RecipeWithBrandColorants>();
            }

            return result.Elements("Recipe").Select(
                r =>
                {
                    // RecipeId, CansizeId, ProductBasepaintId and DateCreated must be present or
                    // their casts throw; the other attributes may be missing. The can size
                    // function is called once per recipe.
                    var recipe = new Recipe
                    {
                        RecipeId = (int)r.Attribute("RecipeId"),
                        ColorId = query.Color.ColorId,
                        TintingSystemId = query.Product.TintingSystemId,
                        CansizeId = (int)r.Attribute("CansizeId"),
                        Cansize = cansizeRetrieverFunc((int)r.Attribute("CansizeId")),
                        ProductBasepaintId = (int)r.Attribute("ProductBasepaintId"),
                        ProductBasepaint = new ProductBasepaint { ProductBasepaintId = (int)r.Attribute("ProductBasepaintId"), ProductId = query.Product.ProductId, Product = query.Product, Name = (string)r.Attribute("BasePaint"), Density = (double?)r.Attribute("Density") },
                        Description = (string)r.Attribute("Description"),
                        DateCreated = (DateTime)r.Attribute("DateCreated"),
                        Laboratory = (string)r.Attribute("Laboratory"),
                        PriceLevel = (int?)r.Attribute("PriceLevel"),
                        PigmentClassification = (string)r.Attribute("PigmentClassification")
                    };
                    // Each colorant copies its recipe's keys, so RecipeId, ProductBasepaintId and
                    // TintingSystemId match the parent. The colorant function is called once per
                    // Colorant element, and Volume must be present.
                    recipe.RecipeColorants = r.Elements("Colorant").Select(
                        c => new RecipeColorant
                        {
                            RecipeId = recipe.RecipeId,
                            ProductBasepaintId = recipe.ProductBasepaintId,
                            TintingSystemId = recipe.TintingSystemId,
                            ColorantId = (int)c.Attribute("ColorantId"),
                            Volume = (double)c.Attribute("Volume"),
                            TintingSystemColorant = tintingSystemColorantRetrieverFunc((int)c.Attribute("ColorantId"))
                        }).ToList();

                    // Colorants whose function returned null stay in RecipeColorants but are left
                    // out of BrandColorants. For example, three colorants with one unknown give
                    // three recipe colorants and two brand colorants. Remarks is always an empty
                    // list.
                    return new RecipeWithBrandColorants
                    {
                        Recipe = recipe,
                        BrandColorants = recipe.RecipeColorants.Where(c => c.TintingSystemColorant != null).Select(
                            c => new BrandColorant { BrandId = query.Brand.Brand.BrandId, ColorantId = c.ColorantId, Name = c.TintingSystemColorant.Name, ShortName = c.TintingSystemColorant.ShortName, Colorant = c.TintingSystemColorant.Colorant }).ToList(),
                        Remarks = new List<RemarkName>()
                    };
                }).ToList();
        }
    }
}
