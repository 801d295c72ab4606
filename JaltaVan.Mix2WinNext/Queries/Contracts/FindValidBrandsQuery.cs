namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Query to find the valid brands; unless new databases are allowed, only those whose database exists.
    /// </summary>
    public class FindValidBrandsQuery : IQuery<IList<CfgBrand>>
    {
        public FindValidBrandsQuery(bool allowNewDatabases)
        {
            // The flag is inverted: allowNewDatabases true stores false, so an existing database
            // is not required.
            this.DatabaseExists = !allowNewDatabases;
        }

        public bool DatabaseExists { get; }
    }
}
