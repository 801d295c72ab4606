namespace JaltaVan.Valviza.ColorSpaces.Comparers
{
    /// <summary>
    /// Lightness, chroma and hue differences (sample minus imitation) behind a dEcmc.
    /// </summary>
    public class dEcmcDiffs
    {
        /// <summary>
        /// The differences are set once here and cannot change afterwards.
        /// </summary>
        public dEcmcDiffs(double deltaL, double deltaC, double deltaH)
        {
            DeltaL = deltaL;
            DeltaC = deltaC;
            DeltaH = deltaH;
        }

        public double DeltaL { get; }
        public double DeltaC { get; }
        public double DeltaH { get; }
    }
}
