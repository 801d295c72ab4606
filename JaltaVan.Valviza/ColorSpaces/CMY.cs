/*
 * A plain holder for C, M and Y doubles, set by name, by constructor or as a three-element
 * Ordinals array. Color turns it into RGB through CMYConverter.
 */
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces
{
    public class CMY : Ordinal<double>, ICMY
    {
        public CMY()
            : base()
        {

        }

        public CMY(double C, double M, double Y)
            : base()
        {
            this.C = C;
            this.M = M;
            this.Y = Y;
        }

        public CMY(double[] ordinals)
            : base()
        {
            Ordinals = ordinals;
        }


        /// <summary>
        /// The array order is C, M, Y. Get returns a new array, and set needs at least three
        /// entries.
        /// </summary>
        public sealed override double[] Ordinals
        {
            get { return new double[] { C, M, Y }; }
            set
            {
                C = value[0];
                M = value[1];
                Y = value[2];
            }
        }

        public double C { get; set; }
        public double M { get; set; }
        public double Y { get; set; }
    }
}
