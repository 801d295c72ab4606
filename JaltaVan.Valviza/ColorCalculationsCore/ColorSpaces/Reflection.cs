namespace JaltaVan.Valviza.ColorCalculationsCore.ColorSpaces
{
    /// <summary>
    /// Reflection at wavelength in percentage = fraction (0 ≤ x ≤ 1)
    /// </summary>
    public class Reflection
    {
        /// <summary>
        /// WaveLength
        /// </summary>
        public int WaveLength { get; set; } 

        /// <summary>
        /// Reflection value
        /// </summary>
        public double Value { get; set; }
    }
}
