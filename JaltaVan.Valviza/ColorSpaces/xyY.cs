/*
 * Holds a colour as CIE chromaticity x, y with luminance Y. The properties and the ordered array
 * Ordinals are two views of the same three values.
 */
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces
{
    public class xyY : Ordinal<double>, IxyY
    {
        public xyY()
            : base()
        {
        }

        public xyY(double x, double y, double Y)
            : base()
        {
            // The "this." prefix is needed because the parameters share the properties' names and
            // would otherwise be assigned to themselves.
            this.x = x;
            this.y = y;
            this.Y = Y;
        }

        public xyY(double[] ordinals)
            : base()
        {
            Ordinals = ordinals;
        }

        public sealed override double[] Ordinals
        {
            get { return new double[] { x, y, Y }; }
            set
            {
                x = value[0];
                y = value[1];
                Y = value[2];
            }
        }

        public double x { get; set; }
        public double y { get; set; }
        public double Y { get; set; }
    }
}
