namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    /// <summary>
    /// Query to count the customer colours.
    /// </summary>
    public class GetNumberOfCustomerColorsQuery : IQuery<int>
    {
        public GetNumberOfCustomerColorsQuery()
        {
        }
    }
}
