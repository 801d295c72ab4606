/*
 * A plain holder for C, M, Y and K doubles, filled by name, by constructor or as a four-element
 * Ordinals array. Color reduces it to CMY and then to RGB before reaching XYZ.
 */
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces
{
    public class CMYK : Ordinal<double>, ICMYK
    {
        public CMYK()
            : base()
        {

        }

        public CMYK(double C, double M, double Y, double K)
            : base()
        {
            this.C = C;
            this.M = M;
            this.Y = Y;
            this.K = K;
        }

        public CMYK(double[] ordinals)
            : base()
        {
            Ordinals = ordinals;
        }

        /// <summary>
        /// The array order is C, M, Y, K. Get returns a new array, and set needs at least four
        /// entries.
        /// </summary>
        public sealed override double[] Ordinals
        {
            get { return new double[] { C, M, Y, K }; }
            set
            {
                C = value[0];
                M = value[1];
                Y = value[2];
                K = value[3];
            }
        }

        public double C { get; set; }
        public double M { get; set; }
        public double Y { get; set; }
        public double K { get; set; }
    }
}
