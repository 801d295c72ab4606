namespace JaltaVan.Mix2WinNext.Commands.Contracts
{
    /// <summary>
    /// Command to switch IDENTITY_INSERT of a table on or off.
    /// </summary>
    public class IdentityInsertCommand : ICommandWithResult<int>
    {
        /// <summary>
        /// The table name is stored unchecked; true asks for IDENTITY_INSERT on and false for off.
        /// </summary>
        public IdentityInsertCommand(string table, bool identityInsert)
        {
            this.Table = table;
            this.IdentityInsert = identityInsert;
        }

        public string Table { get; }

        public bool IdentityInsert { get; }
    }
}
