namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    /// <summary>
    /// Command to delete a brand database.
    /// </summary>
    public class DeleteBrandDatabaseCommand : IM2WNCommand
    {
        /// <summary>
        /// The database is named only. The name is not checked here.
        /// </summary>
        public DeleteBrandDatabaseCommand(string databaseName)
        {
            this.DatabaseName = databaseName;
        }

        public string DatabaseName { get; }
    }
}
