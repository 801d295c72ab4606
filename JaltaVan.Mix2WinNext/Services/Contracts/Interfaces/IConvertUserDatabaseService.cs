namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    /// <summary>
    /// Interface for converting the Mix2WinNext database.
    /// </summary>
    public interface IConvertUserDatabaseService
    {
        /// <summary>
        /// Imports the v18 user data.
        /// </summary>
        void ImportV18UserData();

        /// <summary>
        /// Imports and converts the database.
        /// </summary>
        /// <param name="pathToBackupFile">
        /// The path to the database file.
        /// </param>
        /// <returns>
        /// True if successful False otherwise.
        /// </returns>
        bool ImportAndConvert(string pathToBackupFile);
    }
}
