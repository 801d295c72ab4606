/*
 * Works out a Gloss2014 value for a measured sample and uses it to correct the sample's
 * reflections, then recalculates the sample's colours. It takes the value from the first source
 * that gives a positive number: the Gloss2014 units passed in, the DataColor units converted by
 * the calculator, the Y difference between the specular included and excluded reflections, or the
 * chosen gloss level.
 */
namespace JaltaVan.Mix2WinNext.Services.Spectro
{
    using JaltaVan.Mix2WinNext.Services.Contracts.Spectro;
    using JaltaVan.Valviza.ColorCalculations;
    using JaltaVan.VALTETIA.Acropolis.Results;

    /// <summary>
    /// Corrects measured reflections for gloss: by the measured gloss (Gloss2014 or DataColor units, or the difference
    /// between the specular included and excluded reflections), otherwise by the gloss level chosen.
    /// </summary>
    public class GlossService : IGlossService
    {
        /// <summary>
        /// Gets the Gloss2014 units assumed for a chosen gloss level.
        /// </summary>
        private static double Gloss2014Of(GlossLevel glossLevel)
        {
            // Any other level gives 0, and ApplyGlossCorrection then skips the correction.
            switch (glossLevel)
            {
                case GlossLevel.Low:
                    return 5;
                case GlossLevel.Medium:
                    return 40;
                case GlossLevel.High:
                case GlossLevel.GG85:
                    return 85;
                default:
                    return 0;
            }
        }

        /// <returns>The gloss correction applied, in percent reflection.</returns>
        public double ApplyGlossCorrection(MeasuredSample sample, double gloss2014Units = 0, double glossDataColorUnits = 0, GlossLevel glossLevel = GlossLevel.GG85)
        {
            var calculator = new Calculator();
            var reflections = sample.Reflections;
            var gloss2014 = gloss2014Units;

            // Each later source is tried only while the value is still zero or negative.
            if (gloss2014 <= 0 && glossDataColorUnits > 0)
            {
                calculator.GetGloss2014FromDataColorGloss(glossDataColorUnits, ref gloss2014);
            }

            if (gloss2014 <= 0 && reflections.HasReflectionsSCE)
            {
                double[] xyzSci = new double[3], xyzSce = new double[3];
                // The end wavelength comes from start, interval and count. For example, start 400,
                // interval 10 and 31 values end at 400 + 30 × 10 = 700.
                calculator.SetReflectionGeometry(reflections.StartWavelength, reflections.WavelengthInterval, reflections.StartWavelength + (reflections.WavelengthCount - 1) * reflections.WavelengthInterval);
                calculator.GetXYZFromReflections(reflections.Reflection, ref xyzSci);
                calculator.GetXYZFromReflections(reflections.ReflectionsSCE, ref xyzSce);
                // Index 1 of each XYZ array is Y. The SCI Y minus the SCE Y is what gets turned
                // into Gloss2014.
                calculator.GetGloss2014(xyzSci[1] - xyzSce[1], ref gloss2014);
            }

            if (gloss2014 <= 0)
            {
                gloss2014 = Gloss2014Of(glossLevel);
            }

            // Reflections already corrected are left alone, so the correction is never applied
            // twice. 0 tells the caller nothing was applied.
            if (gloss2014 <= 0 || reflections.GlossCorrected)
            {
                return 0;
            }

            double glossCorrection = 0;
            calculator.GetGlossCorrectionUsingGloss2014(gloss2014, ref glossCorrection);
            // The calculator gives percent, which is stored as a fraction: 2.5 becomes 0.025.
            reflections.GlossCorrection = glossCorrection / 100;
            reflections.ApplyGlossCorrection();
            sample.CalculateColorsFromReflections();
            // Returns the percentage, not the stored fraction.
            return glossCorrection;
        }
    }
}
