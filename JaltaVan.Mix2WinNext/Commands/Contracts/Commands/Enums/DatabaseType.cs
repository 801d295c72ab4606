namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands.Enums
{
    /// <summary>
    /// The database types to access.
    /// </summary>
    public enum DatabaseType
    {
        /// <summary>
        /// The main database.
        /// </summary>
        Main = 0,

        /// <summary>
        /// The user database.
        /// </summary>
        User = 1,

        /// <summary>
        /// The logs database.
        /// </summary>
        Logs = 2
    }
}
