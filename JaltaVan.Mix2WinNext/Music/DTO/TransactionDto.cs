namespace JaltaVan.Mix2WinNext.Music.DTO
{
    using System.IO;
    using JaltaVan.Mix2WinNext.Music.Enums;

    /// <summary>
    /// A transaction the online server queued for this installation.
    /// </summary>
    public class TransactionDto
    {
        public long Id { get; set; }

        /// <summary>
        /// Copied from the request's installId, not read from the server.
        /// </summary>
        public long InstallId { get; set; }

        public TransactionType Type { get; set; }

        /// <summary>
        /// Gets or sets the brand (database) name of a brand transaction.
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// Gets or sets the settings table, the local files to upload or the server file to download.
        /// </summary>
        public string SourcePath { get; set; }

        /// <summary>
        /// Gets or sets the setting name, or the server folder an upload goes to.
        /// </summary>
        public string OptionName { get; set; }

        /// <summary>
        /// Taken as-is from the server's Value attribute.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the local file a download is written to.
        /// </summary>
        public FileInfo FileDestination { get; set; }
    }
}
