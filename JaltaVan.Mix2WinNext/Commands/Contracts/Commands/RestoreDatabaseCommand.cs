namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    /// <summary>
    /// Command to restore a database from a backup file (its temporary backup when none is given).
    /// </summary>
    public class RestoreDatabaseCommand : IM2WNCommand
    {
        /// <summary>
        /// Leaving filename out stores null. The handler must treat null as the case where no file
        /// is given.
        /// </summary>
        public RestoreDatabaseCommand(string databaseName, string filename = null)
        {
            this.DatabaseName = databaseName;
            this.Filename = filename;
        }

        public string DatabaseName { get; }

        public string Filename { get; }
    }
}
