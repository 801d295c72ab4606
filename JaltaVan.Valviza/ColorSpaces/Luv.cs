using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces
{
    /// <summary>
    /// CIE-L*u*v color model
    /// </summary>
    public class Luv : Ordinal<double>, ILuv
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public Luv()
            : base()
        { }

        /// <summary>
        /// Alternative constructor
        /// </summary>
        /// <param name="cieL"></param>
        /// <param name="cieu"></param>
        /// <param name="ciev"></param>
        public Luv(double cieL, double cieu, double ciev)
            : base()
        {
            CieL = cieL;
            Cieu = cieu;
            Ciev = ciev;
        }

        /// <summary>
        /// Alternative constructor
        /// </summary>
        /// <param name="ordinals"></param>
        public Luv(double[] ordinals)
            : base()
        {
            // The array must hold at least three elements. Elements past the third are ignored.
            Ordinals = ordinals;
        }

        /// <summary>
        /// The order is CieL, Cieu, Ciev. Each get returns a new array, so writing into it never
        /// changes this object.
        /// </summary>
        public sealed override double[] Ordinals
        {
            get { return new double[] { CieL, Cieu, Ciev }; }
            set
            {
                CieL = value[0];
                Cieu = value[1];
                Ciev = value[2];
            }
        }

        public double CieL { get; set; }

        public double Cieu { get; set; }
        
        public double Ciev { get; set; }
    }
}
