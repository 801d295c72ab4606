namespace JaltaVan.Mix2WinNext.QueryHandlers.Colors
{
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;

    /// <summary>
    /// Extended DTO for SearchColor model
    /// </summary>
    internal class SearchColorDTO : FoundColor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchColorDTO"/> class.
        /// </summary>
        public SearchColorDTO()
        {
            // Every color built through this class is marked brand based.
            this.Origin = ColorOrigin.BrandBasedColor;
        }
    }
}
