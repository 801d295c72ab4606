namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Query to get a customer by name.
    /// </summary>
    public class GetCustomerByNameQuery : IQuery<Customer>
    {
        /// <summary>
        /// The name is stored exactly as given, with no trimming or case change here.
        /// </summary>
        public GetCustomerByNameQuery(string customerName)
        {
            this.CustomerName = customerName;
        }

        public string CustomerName { get; }
    }
}
