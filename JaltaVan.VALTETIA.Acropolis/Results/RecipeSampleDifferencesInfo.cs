namespace JaltaVan.VALTETIA.Acropolis.Results
{
    /// <summary>
    /// Differences between the sample and the target colors
    /// </summary>
    public class RecipeSampleDifferencesInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecipeSampleDifferencesInfo"/> class.
        /// </summary>
        internal RecipeSampleDifferencesInfo()
        { 
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecipeSampleDifferencesInfo" /> class.
        /// </summary>
        /// <param name="dEcmcD6510">The d ecmc d6510.</param>
        /// <param name="dEcmcA10">The d ecmc A10.</param>
        /// <param name="dEcmcTL8410">The d ecmc tl8410.</param>
        /// <param name="MI_D65_A10">The M I_ D6 5_ A10.</param>
        /// <param name="dHueD6510">The d hue d6510.</param>
        /// <param name="dEcmcD6510115">The d ecmc d6510115.</param>
        internal RecipeSampleDifferencesInfo(double dEcmcD6510, double dEcmcA10, double dEcmcTL8410, double MI_D65_A10, double dHueD6510, double dEcmcD6510115)
        {
            // The parameter order differs from the order the properties are declared in. The last
            // parameter fills dEcmcD65_10_1_1_5, and MI_D65_A10 fills MID65_A_10. The
            // parameterless constructor leaves all six values at 0.
            this.dEcmcD65_10 = dEcmcD6510;
            this.dEcmcA_10 = dEcmcA10;
            this.dEcmcTL84_10 = dEcmcTL8410;
            this.MID65_A_10 = MI_D65_A10;
            this.dHueD65_10 = dHueD6510;
            this.dEcmcD65_10_1_1_5 = dEcmcD6510115;
        }

        /// <summary>
        /// Gets or sets the d ecmc d6510115.
        /// </summary>
        /// <value>
        /// The d ecmc d6510115.
        /// </value>
        public double dEcmcD65_10_1_1_5 { get; set; }

        /// <summary>
        /// Gets or sets the d ecmc d6510.
        /// </summary>
        /// <value>
        /// The d ecmc d6510.
        /// </value>
        public double dEcmcD65_10 { get; set; }

        /// <summary>
        /// Gets or sets the d ecmc A10.
        /// </summary>
        /// <value>
        /// The d ecmc A10.
        /// </value>
        public double dEcmcA_10 { get; set; }

        /// <summary>
        /// Gets or sets the d ecmc tl8410.
        /// </summary>
        /// <value>
        /// The d ecmc tl8410.
        /// </value>
        public double dEcmcTL84_10 { get; set; }

        /// <summary>
        /// Gets or sets the M I_ D6 5_ A10.
        /// </summary>
        /// <value>
        /// The M I_ D6 5_ A10.
        /// </value>
        public double MID65_A_10 { get; set; }

        /// <summary>
        /// Gets or sets the d hue d6510.
        /// </summary>
        /// <value>
        /// The d hue d6510.
        /// </value>
        public double dHueD65_10 { get; set; }

        /// <summary>
        /// Copies this instance.
        /// </summary>
        /// <returns>A copy of <c>RecipeSampleDifferencesInfo</c></returns>
        internal RecipeSampleDifferencesInfo Copy()
        {
            // The arguments must follow the constructor's parameter order. All six are doubles, so
            // swapping two still compiles and silently exchanges the values. The copy holds its
            // own values, so edits to it do not reach the original.
            return new RecipeSampleDifferencesInfo(this.dEcmcD65_10, this.dEcmcA_10, this.dEcmcTL84_10, this.MID65_A_10, this.dHueD65_10, this.dEcmcD65_10_1_1_5);
        }
    }
}
