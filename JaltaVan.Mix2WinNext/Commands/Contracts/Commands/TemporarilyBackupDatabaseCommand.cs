namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    /// <summary>
    /// Command to back up a database into the temporary files folder.
    /// </summary>
    public class TemporarilyBackupDatabaseCommand : IM2WNCommand
    {
        /// <summary>
        /// Takes the full database name, unlike BackupDatabaseCommand, which builds it from a
        /// DatabaseType.
        /// </summary>
        public TemporarilyBackupDatabaseCommand(string databaseName)
        {
            this.DatabaseName = databaseName;
        }

        public string DatabaseName { get; }
    }
}
