namespace JaltaVan.Mix2WinNext.Services.ColorScheming
{
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Entities.General;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;

    /// <summary>
    /// Provides methods to manage the communication with the CompleteColor api
    /// </summary>
    public interface IColorSchemingService
    {
        /// <summary>
        /// Gets the schemed colors async.
        /// </summary>
        /// <param name="brand">The brand.</param>
        /// <param name="selectedColor">The selected color (= measured LRV).</param>
        /// <returns>The test color and other designer colors</returns>
        Task<ColorScheme> GetSchemedColorsAsync(ExtendedBrand brand, FoundColor selectedColor);

          /// <summary>
        /// Gets the schemed colors asynchronous.
        /// </summary>
        /// <param name="brand">The brand.</param>
        /// <param name="cieL">The cie l.</param>
        /// <param name="ciea">The ciea.</param>
        /// <param name="cieb">The cieb.</param>
        /// <returns></returns>
        Task<ColorScheme> GetSchemedColorsAsync(ExtendedBrand brand, double cieL, double ciea, double cieb);
    }
}
