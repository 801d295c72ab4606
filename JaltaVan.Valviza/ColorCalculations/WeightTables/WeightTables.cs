/*
 * Holds one loaded weighting table: X, Y and Z weights per wavelength plus the white point.
 */
namespace JaltaVan.Valviza.ColorCalculations.WeightTables
{
    internal struct WeightTables
    {
        internal double[] XWeights;
        internal double[] YWeights;
        internal double[] ZWeights;
        internal double X0;
        internal double Y0;
        internal double Z0;

        /// <summary>
        /// The arrays are sized to count and start at zero; copies of the struct share these
        /// arrays.
        /// </summary>
        internal WeightTables(int count)
        {
            XWeights = new double[count];
            YWeights = new double[count];
            ZWeights = new double[count];
            X0 = 0.0;
            Y0 = 0.0;
            Z0 = 0.0;
        }
    }
}
