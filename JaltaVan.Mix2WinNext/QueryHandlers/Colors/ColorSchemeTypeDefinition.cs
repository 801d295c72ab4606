namespace JaltaVan.Mix2WinNext.QueryHandlers.Colors
{
    /// <summary>
    /// The colour scheme types of the brand database (ColorSchemeTypeId).
    /// </summary>
    public enum ColorSchemeTypeDefinition
    {
        /// <summary>
        /// Values must match the ColorSchemeTypeId stored in ColorSchemes.
        /// </summary>
        Primary = 1,
        Split = 2,
        Analogous = 3,
        Triadic = 4,
        Tetradic = 5,
        Complementary = 6
    }
}
