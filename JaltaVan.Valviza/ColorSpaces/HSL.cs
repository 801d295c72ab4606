using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces
{
    /// <summary>
    /// HSL Color
    /// </summary>
    public class HSL : Ordinal<double>, IHSL
    {

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public HSL()
            : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="H">[0-1[</param>
        /// <param name="S">[0 - 1]</param>
        /// <param name="L">[0 - 1]</param>
        public HSL(double H, double S, double L)
            : base()
        {
            // No range check is made. Values outside the documented ranges are stored as given.
            this.H = H;
            this.S = S;
            this.L = L;
        }

        /// <summary>
        /// The array must hold at least three elements, in the order H, S, L.
        /// </summary>
        public HSL(double[] ordinals)
            : base()
        {
            Ordinals = ordinals;
        }

        #endregion

        /// <summary>
        /// Access the components of this color as a sequence of doubles.
        /// </summary>
        /// <returns>An array of element containing the ordinal values of this color.</returns>
        public sealed override double[] Ordinals
        {
            // Each get returns a new array, so changing it leaves H, S and L unchanged.
            get { return new double[] { H, S, L }; }
            set
            {
                H = value[0];
                S = value[1];
                L = value[2];
            }
        }


        #region Members
        /// <summary>
        /// [0-1[
        /// </summary>
        public double H { get; set; }

        /// <summary>
        /// [0-1]
        /// </summary>
        public double S { get; set; }

        /// <summary>
        /// [0-1]
        /// </summary>
        public double L { get; set; }
        #endregion
    }
}
