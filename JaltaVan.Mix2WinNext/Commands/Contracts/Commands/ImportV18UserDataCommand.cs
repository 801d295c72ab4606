namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Common;

    /// <summary>
    /// Command to import the user data of a V18 database.
    /// </summary>
    public class ImportV18UserDataCommand : IM2WNCommand
    {
        /// <summary>
        /// Both the database name and the ConnectionStrings.Instance are required. Neither is
        /// checked here.
        /// </summary>
        public ImportV18UserDataCommand(string databaseName, ConnectionStrings.Instance instance)
        {
            this.DatabaseName = databaseName;
            this.Instance = instance;
        }

        public string DatabaseName { get; }

        public ConnectionStrings.Instance Instance { get; }
    }
}
