/*
 * Declares a gloss correction for a measured sample that yields a double.
 */
namespace JaltaVan.Mix2WinNext.Services.Spectro
{
    using JaltaVan.VALTETIA.Acropolis.Results;
    using JaltaVan.Mix2WinNext.Services.Contracts.Spectro;

    public interface IGlossService
    {
        /// <summary>
        /// Omitted gloss values default to zero, and the level defaults to GG85.
        /// </summary>
        double ApplyGlossCorrection(MeasuredSample sample, double gloss2014Units = 0, double glossDataColorUnits = 0, GlossLevel glossLevel = GlossLevel.GG85);
    }
}
