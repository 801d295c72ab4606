using System.Collections.Generic;

namespace JaltaVan.Valviza.ColorSpaces.WeightTables
{
    /// <summary>
    /// Tristimulus weights of one illuminant, observer and geometry, with their white point.
    /// </summary>
    public class WeightTable
    {
        /// <summary>
        /// The weights list is stored as passed, not copied. WeightTableProvider fills it with one
        /// entry per wavelength of the geometry, in wavelength order.
        /// </summary>
        public WeightTable(Geometry geometry, WhitePoint whitePoint, IList<Weight> weights)
        {
            Geometry = geometry;
            WhitePoint = whitePoint;
            Weights = weights;
        }

        public Geometry Geometry { get; }
        public WhitePoint WhitePoint { get; }
        public IList<Weight> Weights { get; }
    }

    /// <summary>
    /// The X, Y and Z weights of one wavelength.
    /// </summary>
    public class Weight
    {
        public Weight(double xValue, double yValue, double zValue)
        {
            XValue = xValue;
            YValue = yValue;
            ZValue = zValue;
        }

        public double XValue { get; }
        public double YValue { get; }
        public double ZValue { get; }
    }
}
