/*
 * Stores Depth, Chroma and Hue as doubles, reachable by name or as a three-element Ordinals array.
 * Color turns this into LCh through ADCSConverter before going on to Lab and XYZ.
 */
using JaltaVan.Valviza.ColorSpaces.Basics;
using JaltaVan.Valviza.ColorSpaces.Interfaces;


namespace JaltaVan.Valviza.ColorSpaces
{
    public class ADCS : Ordinal<double>, IADCS
    {
        public ADCS()
            : base()
        {

        }

        public ADCS(double depth, double chroma, double hue)
            : base()
        {
            Depth = depth;
            Chroma = chroma;
            Hue = hue;
        }

        public ADCS(double[] ordinals)
            : base()
        {
            Ordinals = ordinals;
        }

        /// <summary>
        /// The array order is Depth, Chroma, Hue. Each get returns a fresh array, and set needs at
        /// least three entries.
        /// </summary>
        public sealed override double[] Ordinals
        {
            get { return new double[] { Depth, Chroma, Hue }; }
            set
            {
                Depth = value[0];
                Chroma = value[1];
                Hue = value[2];
            }
        }

        public double Depth { get; set; }
        public double Chroma { get; set; }
        public double Hue { get; set; }
    }
}
