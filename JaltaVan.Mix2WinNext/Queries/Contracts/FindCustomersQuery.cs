/*
 * Customer query with an empty constructor; every filter is a settable property, so an object
 * built without setting any has OnlyCustomersWithOwnColors false and all three ids null.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Query to find the customers.
    /// </summary>
    public class FindCustomersQuery : IQuery<IList<Customer>>
    {
        public FindCustomersQuery()
        {
        }

        public bool OnlyCustomersWithOwnColors { get; set; }

        public int? ProductId { get; set; }

        public int? ColorCollectionId { get; set; }

        public int? ColorCollectionColorId { get; set; }
    }
}
