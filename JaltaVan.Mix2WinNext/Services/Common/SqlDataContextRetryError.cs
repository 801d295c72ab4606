namespace JaltaVan.Mix2WinNext.Services.Common
{
    /// <summary>
    /// Temporary SQL Data Context Error Class
    /// </summary>
    enum SqlDataContextRetryError
    {
        /// <summary>
        /// These values are the server error numbers themselves, so keep them exact.
        /// </summary>
        PhysicalConnectionNotUsable = 19,
        CurrentlyInUse = 3702,
        ServerRejectedConnection = 4060,
        InitialCatalogUnavailable = 18456,
    }
}
