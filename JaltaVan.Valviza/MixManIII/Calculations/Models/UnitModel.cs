namespace JaltaVan.Valviza.MixManIII.Calculations.Models
{
    /// <summary>
    /// A unit of amount: its factor to litre (volume units) or kilogram (mass units).
    /// </summary>
    public class UnitModel
    {
        /// <summary>
        /// An amount times ConversionFactor gives the base amount; UnitConverter divides by it to
        /// convert back.
        /// </summary>
        public UnitModel(double conversionFactor, bool isVolume)
        {
            ConversionFactor = conversionFactor;
            IsVolume = isVolume;
        }

        public double ConversionFactor { get; }
        public bool IsVolume { get; }
    }
}
