using System;

namespace JaltaVan.Valviza.Standards
{
    /// <summary>
    /// The K/S data of a product: its standard background and film thickness.
    /// </summary>
    [Serializable]
    public class KSSet
    {
        /// <summary>
        /// StandardBackground reflectances are fractions, while SampleReflections holds percent.
        /// Converting between the two takes a factor of 100.
        /// </summary>
        public StandardBackground StandardBackground { get; set; }
        public Filmthickness Filmthickness { get; set; }
    }

    [Serializable]
    public class StandardBackground
    {
        /// <summary>Reflectances (fractions) from 400 nm.</summary>
        public double[] Reflections { get; set; }
    }

    [Serializable]
    public class Filmthickness
    {
        public double WetFilmThickness { get; set; }
    }
}
