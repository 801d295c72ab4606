using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.Valviza.ColorSpaces;

namespace JaltaVan.Mix2WinNext.Models.Shared.Spectro
{
    /// <summary>
    /// Members with only a getter can be read but not assigned through this interface; Reflections,
    /// TlBackgroundReflections and LabSpectro are the settable measurement inputs.
    /// </summary>
    public interface ISpectroMeasuredColor
    {
        ReflectionsInfo Reflections { get; set; }

        ReflectionsInfo TlBackgroundReflections { get; set; }

        LabInfo LabSpectro { get; set; }

        /// <summary>
        /// The LabInfo, LChInfo and RGBInfo members below are get-only, so callers cannot overwrite
        /// them through this interface.
        /// </summary>
        LabInfo LabD65_10 { get; }

        LabInfo LabA_10 { get; }

        LabInfo LabTL84_10 { get; }

        LChInfo LChD65_10 { get; }

        LChInfo LChA_10 { get; }

        LChInfo LChTL84_10 { get; }

        RGBInfo RGBSpectro { get; }

        RGBInfo RGBA_10 { get; }

        RGBInfo RGBD65_10 { get; }

        double SpectroCalc_dEcmc { get; }

        /// <summary>
        /// Layer thickness in microns 
        /// Was originaly in Pigment Console - transferred to Micro Library
        /// </summary>
        double TlLayerThickness { get; set; }

        /// <summary>
        /// Reflections are not Gloss Corrected (G60) when measurement applied
        /// Notes: G60 Is applied in Micro Library in method MeasureColor 
        /// </summary>
        double[] ReflectionsNotGlossCorrected { get; set; }

        double Gloss2014Correction { get; set; }

        /// <summary>
        /// From the spectro measurement
        /// </summary>
        string Rgb { get; }

        /// <summary>
        ///  Use Lab to make use of the correctly calibrated device for White, Black, and Center Tile without the use of Acropolis or Spectronic measurements
        /// </summary>
        bool LabOnly { get; }

        Color Color { get; }

        /// <summary>
        /// Only use this method for backup proposes
        /// </summary>
        /// <param name="refl"></param>
        /// <param name="dL"></param>
        /// <param name="dC"></param>
        /// <param name="dh"></param>
        void ModifyReflection(Reflections refl, double dL, double dC, double dh);
    }
}
