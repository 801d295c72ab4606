namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Queries.Contracts.Models;

    /// <summary>
    /// Query to get the export information of the customer colours.
    /// </summary>
    public class GetCustomerColorCollectionExportInfoQuery : IQuery<IList<GetCustomerColorCollectionExportInfo>>
    {
        /// <summary>
        /// Carries no parameters; the result is a list of export info entries.
        /// </summary>
        public GetCustomerColorCollectionExportInfoQuery()
        {
        }
    }
}
