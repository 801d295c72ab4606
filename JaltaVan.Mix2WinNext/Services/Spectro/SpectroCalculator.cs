namespace JaltaVan.Mix2WinNext.Services.Spectro
{
    using System.Linq;
    using JaltaVan.Valviza.ColorCalculations;
    using JaltaVan.Valviza.Devices.Interfacing;

    /// <summary>
    /// The colour calculations the spectro drivers need, done by the Valviza calculator.
    /// </summary>
    public class SpectroCalculator : Calculator, ISimpleCalculator
    {
        /// <summary>
        /// Converts reflections measured every 10 nm to every 20 nm.
        /// </summary>
        public double[] ConvertReflectionRange(double[] reflectance)
        {
            // Keeps the even indices, so 31 values from 400 to 700 nm every 10 nm become 16 values
            // every 20 nm.
            return reflectance.Where((r, i) => i % 2 == 0).ToArray();
        }
    }
}
