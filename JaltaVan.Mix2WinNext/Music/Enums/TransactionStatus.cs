namespace JaltaVan.Mix2WinNext.Music.Enums
{
    /// <summary>
    /// The state of a transaction, as reported back to the online server.
    /// </summary>
    public enum TransactionStatus
    {
        /// <summary>
        /// Sent by name, so renaming a member changes what the server receives.
        /// </summary>
        Transfered,
        Confirmed,
        Failed
    }
}
