namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Models.Shared.Database;

    /// <summary>
    /// Query to get the logical and physical file names of a backup.
    /// </summary>
    public class GetBackupSetQuery : IQuery<DatabaseNames>
    {
        /// <summary>
        /// usePassword is only a flag; no password value travels with this query, just the backup
        /// file path.
        /// </summary>
        public GetBackupSetQuery(string databaseBackupFile, bool usePassword)
        {
            this.DatabaseBackupFile = databaseBackupFile;
            this.UsePassword = usePassword;
        }

        public string DatabaseBackupFile { get; }

        public bool UsePassword { get; }
    }
}
