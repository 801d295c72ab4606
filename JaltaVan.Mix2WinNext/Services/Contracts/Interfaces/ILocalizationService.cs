namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    /// <summary>
    /// Interface for getting a translation based on an identifier.
    /// </summary>
    public interface ILocalizationService
    {
        /// <summary>
        /// Finds the configured translation based on the configured translation id
        /// or the provided translation id.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>
        /// The translation.
        /// </returns>
        string Translate(long id);

        /// <summary>
        /// Translates the specified text.
        /// </summary>
        /// <param name="txt">The text.</param>
        /// <returns>A translation.</returns>
        string Translate(string txt);

        /// <summary>
        /// Reloads the localization.
        /// </summary>
        void Reload();

        /// <summary>
        /// Switches to.
        /// </summary>
        /// <param name="langISOCode">The lang ISO code.</param>
        void SwitchTo(string langISOCode);

        /// <summary>
        /// Gets the current language.
        /// </summary>
        /// <returns>The current language.</returns>
        string GetCurrentLanguage();
    }
}
