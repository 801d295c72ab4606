namespace JaltaVan.Valviza.ColorSpaces.Basics
{
    /// <summary>
    /// ACC helpers of the colour spaces, on the ACC calculations of the colour calculations.
    /// </summary>
    public static class ACCBasics
    {
        /// <summary>
        /// The external (formatted) ACC string, e.g. "U0.81.70".
        /// </summary>
        public static string ExternalACC(ACC acc)
        {
            return ColorCalculations.ACCBasics.GetFormattedExternalACCFromACCNum(acc.Ordinals);
        }

        /// <summary>
        /// The chroma factors of an ACC hue (0-2400).
        /// </summary>
        public static ACCFactors ACCFactors(int hue)
        {
            // Gathers the four factors for the same hue from the calculation-side ACCBasics into
            // one value.
            return new ACCFactors
            {
                c1 = ColorCalculations.ACCBasics.ACC_C1(hue),
                c2 = ColorCalculations.ACCBasics.ACC_C2(hue),
                d1 = ColorCalculations.ACCBasics.ACC_D1(hue),
                d2 = ColorCalculations.ACCBasics.ACC_D2(hue)
            };
        }
    }

    /// <summary>
    /// The chroma factors of an ACC hue.
    /// </summary>
    public struct ACCFactors
    {
        public double c1;
        public double c2;
        public double d1;
        public double d2;
    }
}
