namespace JaltaVan.Mix2WinNext.Music.Enums
{
    /// <summary>
    /// The kind of work a transaction from the online server asks for.
    /// </summary>
    public enum TransactionType
    {
        /// <summary>
        /// Parsed by name from the server's Type attribute, so names must match the server's
        /// spelling.
        /// </summary>
        Settings,
        UploadFile,
        DownloadFile,
        UploadBrands,
        DeleteFile,
        DeleteBrand
    }
}
