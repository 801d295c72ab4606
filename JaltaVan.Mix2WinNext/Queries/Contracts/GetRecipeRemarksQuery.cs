/*
 * Carries the brand, recipe id and product base paint id for a query whose result is a list of
 * Remark.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;

    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    public class GetRecipeRemarksQuery : IQuery<IList<Remark>>
    {
        public ExtendedBrand Brand { get; }

        public int RecipeId { get; }

        public int ProductBasepaintId { get; }

        public GetRecipeRemarksQuery(ExtendedBrand brand, int recipeId, int productBasepaintId)
        {
            // The brand goes through the null check before any property is set; the two ids are
            // stored unchecked.
            brand.ThrowArgumentNullIfNull(nameof(brand));
            Brand = brand;
            RecipeId = recipeId;
            ProductBasepaintId = productBasepaintId;
        }
    }
}
