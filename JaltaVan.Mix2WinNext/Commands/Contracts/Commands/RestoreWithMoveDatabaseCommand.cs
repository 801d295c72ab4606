/*
 * Gathers what a restore with move needs: the target database name, the backup file, the
 * DatabaseNames the backup was made under and those to move to, and whether a password is used.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Models.Shared.Database;

    /// <summary>
    /// Command to restore a backup under another database name, moving its files.
    /// </summary>
    public class RestoreWithMoveDatabaseCommand : IM2WNCommand
    {
        public RestoreWithMoveDatabaseCommand(string databaseName, string filename, DatabaseNames from, DatabaseNames to, bool usePassword)
        {
            this.DatabaseName = databaseName;
            this.Filename = filename;
            this.From = from;
            this.To = to;
            this.UsePassword = usePassword;
        }

        public string DatabaseName { get; }

        public string Filename { get; }

        public DatabaseNames From { get; }

        public DatabaseNames To { get; }

        /// <summary>
        /// Only a flag is carried; no password value travels with the command.
        /// </summary>
        public bool UsePassword { get; }
    }
}
