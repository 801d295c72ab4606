namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;

    /// <summary>
    /// Query to find the customer colours of a colour.
    /// </summary>
    public class FindCustomerColorCommentsQuery : IQuery<IList<CustomerColorCollectionColor>>
    {
        /// <summary>
        /// Takes the whole found colour instead of an id. The object is kept by reference.
        /// </summary>
        public FindCustomerColorCommentsQuery(FoundColor colorCollectionColor)
        {
            this.ColorCollectionColor = colorCollectionColor;
        }

        public FoundColor ColorCollectionColor { get; }
    }
}
