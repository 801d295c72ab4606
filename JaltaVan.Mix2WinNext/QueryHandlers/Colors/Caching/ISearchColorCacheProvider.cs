namespace JaltaVan.Mix2WinNext.QueryHandlers.Colors.Caching
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Gives the search colours of a brand (or of one product of it), read once from the brand database and cached.
    /// </summary>
    internal interface ISearchColorCacheProvider
    {
        /// <summary>
        /// Without a product id the brand-wide colours are meant; both ignore flags default to
        /// false.
        /// </summary>
        Task<IEnumerable<SearchColor>> GetSearchColorsSourceAsync(string databaseName, int brandId, int? productId = null, bool ignoreColorCollection = false, bool ignoreColorNumberTwo = false);
    }
}
