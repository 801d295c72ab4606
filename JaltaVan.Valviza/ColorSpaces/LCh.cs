/*
 * Holds CieL, CieC and Cieh as doubles, settable by name, constructor or Ordinals. Color reaches
 * Lab from this through LChConverter, and ADCS is derived from it.
 */
using JaltaVan.Valviza.ColorSpaces.Interfaces;
using JaltaVan.Valviza.ColorSpaces.Basics;

namespace JaltaVan.Valviza.ColorSpaces
{
    /// <summary>
    /// LCh
    /// </summary>
    public class LCh : Ordinal<double>, ILCh
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public LCh()
            : base()
        { }

        /// <summary>
        /// LCh
        /// </summary>
        /// <param name="cieL"></param>
        /// <param name="cieC"></param>
        /// <param name="cieh"></param>
        public LCh(double cieL, double cieC, double cieh)
            : base()
        {
            CieL = cieL;
            CieC = cieC;
            Cieh = cieh;
        }

        /// <summary>
        /// LCh
        /// </summary>
        /// <param name="ordinals"></param>
        public LCh(double[] ordinals)
            : base()
        {
            Ordinals = ordinals;
        }

        /// <summary>
        /// The array order is CieL, CieC, Cieh. Get returns a new array, and set needs at least
        /// three entries.
        /// </summary>
        public sealed override double[] Ordinals
        {
            get { return new double[] { CieL, CieC, Cieh }; }
            set
            {
                CieL = value[0];
                CieC = value[1];
                Cieh = value[2];
            }
        }

        /// <summary>
        /// 0-100
        /// </summary>
        public double CieL { get; set; }

        public double CieC { get; set; }

        public double Cieh { get; set; }

        /// <summary>
        /// A read-only alias of CieC: it returns the same value without any conversion.
        /// </summary>
        public double Chroma => CieC;        
    }
}
