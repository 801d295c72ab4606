namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// Query to find the Mix2Win brands of a brand database.
    /// </summary>
    public class FindMix2WinBrandsQuery : IQuery<IList<Mix2WinBrand>>
    {
        /// <summary>
        /// Keyed by the brand database name alone, not by an ExtendedBrand.
        /// </summary>
        public FindMix2WinBrandsQuery(string databaseName)
        {
            this.DatabaseName = databaseName;
        }

        public string DatabaseName { get; }
    }
}
