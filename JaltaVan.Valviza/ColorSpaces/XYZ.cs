/*
 * Holds a colour as CIE XYZ tristimulus values. The three named properties and the ordered array
 * Ordinals, which overrides the base type's member, are two views of the same values.
 */
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces
{
    public class XYZ : Ordinal<double>, IXYZ
    {
        public XYZ()
            : base()
        {
        }

        public XYZ(double x, double y, double z)
            : base()
        {
            X = x;
            Y = y;
            Z = z;
        }

        public XYZ(double[] ordinals)
            : base()
        {
            Ordinals = ordinals;
        }

        public sealed override double[] Ordinals
        {
            // Builds a new array on each read, so writing into the returned array leaves X, Y and
            // Z unchanged.
            get { return new double[] { X, Y, Z }; }
            set
            {
                X = value[0];
                Y = value[1];
                Z = value[2];
            }
        }

        /// <summary>
        /// Light reflectance value: the luminance factor Y.
        /// </summary>
        public double LRV => Y;

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
