/*
 * Holds the Hunter L, a and b doubles, settable by name, constructor or a three-element Ordinals
 * array. Color converts this to XYZ through HunterLabConverter without using the weight table's
 * white point.
 */
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces
{
    public class HunterLab : Ordinal<double>, IHunterLab
    {
        public HunterLab()
            : base()
        {

        }

        public HunterLab(double L, double a, double b)
            : base()
        {
            this.L = L;
            this.a = a;
            this.b = b;
        }

        public HunterLab(double[] ordinals)
            : base()
        {
            Ordinals = ordinals;
        }


        /// <summary>
        /// The array order is L, a, b. Get returns a new array, and set needs at least three
        /// entries.
        /// </summary>
        public sealed override double[] Ordinals
        {
            get { return new double[] { L, a, b }; }
            set
            {
                L = value[0];
                a = value[1];
                b = value[2];
            }
        }

        public double L { get; set; }
        public double a { get; set; }
        public double b { get; set; }
    }
}
