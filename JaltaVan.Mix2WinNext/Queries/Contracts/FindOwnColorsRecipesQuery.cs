/*
 * Identifies an own colour's recipes by collection colour, colour and product ids, all required,
 * plus an optional customer id, and declares a list of Recipe as the result.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// Query to find the recipes of an own colour.
    /// </summary>
    public class FindOwnColorsRecipesQuery : IQuery<IList<Recipe>>
    {
        public FindOwnColorsRecipesQuery(int colorCollectionColorId, int colorId, int productId, int? customerId)
        {
            this.ColorCollectionColorId = colorCollectionColorId;
            this.ColorId = colorId;
            this.ProductId = productId;
            this.CustomerId = customerId;
        }

        public int ColorCollectionColorId { get; }

        public int ColorId { get; }

        public int ProductId { get; }

        /// <summary>
        /// The only nullable id, so the query can be built without a customer.
        /// </summary>
        public int? CustomerId { get; }
    }
}
