namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    /// <summary>
    /// Processes predefined substrate file into the main database
    /// and updates ftp predefined substrate file hashes.
    /// </summary>
    public interface IPredefinedSubstrateService
    {
        /// <summary>
        /// Gets the list of predefined substrates
        /// returns nested layers
        /// Equals deliveriesRaw model representation.
        /// </summary>
        /// <param name="fileName">Filename to parse to list of substrates.</param>
        /// <returns>Wether or not the process was successful.</returns>
        bool ProcessFile(string fileName);
    }
}
