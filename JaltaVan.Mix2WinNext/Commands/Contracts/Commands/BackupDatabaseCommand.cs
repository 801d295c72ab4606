namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands.Enums;

    /// <summary>
    /// Command to back up a database into a directory (the backup folder when none is given).
    /// </summary>
    public class BackupDatabaseCommand : IM2WNCommand
    {
        public BackupDatabaseCommand(DatabaseType databaseType, string directory)
        {
            // The name is built from the enum text: DatabaseType.User gives "Mix2WinNextUser". An
            // undefined value appends its number.
            this.DatabaseName = "Mix2WinNext" + databaseType;
            this.Directory = directory;
        }

        public string DatabaseName { get; }

        public string Directory { get; }
    }
}
