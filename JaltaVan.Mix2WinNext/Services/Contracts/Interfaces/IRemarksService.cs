/*
 * Fetches remark names at four levels (brand, product, color collection color and recipe), each
 * within a given extended brand.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Collections.Generic;
    using Database.Brand.Entities;
    using Entities.General;

    public interface IRemarksService
    {
        IList<RemarkName> GetBrandRemarks(ExtendedBrand brand);
        IList<RemarkName> GetProductRemarks(ExtendedBrand brand, Product product);
        IList<RemarkName> GetColorCollectionColorRemarks(ExtendedBrand brand, int colorCollectionColorId);
        /// <summary>
        /// A recipe remark lookup needs both the recipe id and the product base paint id.
        /// </summary>
        IList<RemarkName> GetRecipeRemarks(ExtendedBrand brand, int recipeId, int productBasepaintId);
    }
}
