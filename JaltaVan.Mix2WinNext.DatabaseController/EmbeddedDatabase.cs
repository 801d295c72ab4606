namespace JaltaVan.Mix2WinNext.DatabaseController
{
    /// <summary>
    ///   The databases installed from a backup embedded in this program; the value's name is the database name.
    /// </summary>
    internal enum EmbeddedDatabase
    {
        /// <summary>
        /// Renaming a value changes the database name and the ConfigureDatabases argument in the
        /// usage text.
        /// </summary>
        [EmbeddedResourceName("JaltaVan.Mix2WinNext.DatabaseController.Databases.Mix2WinNextMain.bak")]
        Mix2WinNextMain,

        [EmbeddedResourceName("JaltaVan.Mix2WinNext.DatabaseController.Databases.Mix2WinNextUser.bak")]
        Mix2WinNextUser,

        [EmbeddedResourceName("JaltaVan.Mix2WinNext.DatabaseController.Databases.Mix2WinNextLogs.bak")]
        Mix2WinNextLogs
    }
}
