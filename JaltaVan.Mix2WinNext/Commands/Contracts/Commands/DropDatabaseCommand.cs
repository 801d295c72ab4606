namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    /// <summary>
    /// Command to drop a database.
    /// </summary>
    public class DropDatabaseCommand : IM2WNCommand
    {
        /// <summary>
        /// Takes the full database name, unlike BackupDatabaseCommand, which builds it.
        /// </summary>
        public DropDatabaseCommand(string databaseName)
        {
            this.DatabaseName = databaseName;
        }

        public string DatabaseName { get; }
    }
}
