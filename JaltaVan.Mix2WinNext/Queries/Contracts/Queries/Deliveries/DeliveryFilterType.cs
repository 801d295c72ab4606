namespace JaltaVan.Mix2WinNext.Queries.Contracts.Queries.Deliveries
{
    /// <summary>
    ///   Type of values to retrieve from the database
    ///   Delivery is result of dispensing,
    ///   Recoverables is return from customer,
    ///   LeftOvers is remaining of tint
    /// </summary>
    public enum DeliveryFilterType
    {
        /// <summary>
        /// Dispense Results
        /// </summary>
        Deliveries = 0,

        /// <summary>
        /// Returned From Customers
        /// </summary>
        Recoverables = 1,

        /// <summary>
        /// Remaining Stock From Tint
        /// </summary>
        LeftOvers = 2
    }
}
