namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    /// <summary>
    /// Query to find the sales data.
    /// </summary>
    public class FindSalesDataQuery : IQuery<string>
    {
        /// <summary>
        /// Carries no parameters; the result is returned as a single string.
        /// </summary>
        public FindSalesDataQuery()
        {
        }
    }
}
