/*
 * Holds CieL, Ciea and Cieb as doubles. Color converts this to and from XYZ using the weight
 * table's white point, and derives LCh, ACC and MasterPalette from it.
 */
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces
{
    public class Lab : Ordinal<double>, ILab
    {
        public Lab()
            : base()
        {

        }

        public Lab(double cieL, double ciea, double cieb)
            : base()
        {
            CieL = cieL;
            Ciea = ciea;
            Cieb = cieb;
        }

        public Lab(double[] ordinals)
            : base()
        {
            Ordinals = ordinals;
        }

        /// <summary>
        /// The array order is CieL, Ciea, Cieb. Get returns a new array, and set needs at least
        /// three entries.
        /// </summary>
        public sealed override double[] Ordinals
        {
            get { return new double[] { CieL, Ciea, Cieb }; }
            set
            {
                CieL = value[0];
                Ciea = value[1];
                Cieb = value[2];
            }
        }

        public double CieL { get; set; }
        public double Ciea { get; set; }
        public double Cieb { get; set; }
    }
}
