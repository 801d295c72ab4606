using System;

namespace JaltaVan.VALTETIA.Acropolis.Results
{
    /// <summary>
    /// Contains the LCh information.
    /// </summary>
    public class LChInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LChInfo"/> class.
        /// </summary>
        /// <param name="LCh">The LCh values.</param>
        public LChInfo(double[] LCh)
        {
            // The array must hold at least three values in L, C, H order. A shorter array throws
            // IndexOutOfRangeException, and extra elements are ignored. The values are copied, so
            // later changes to the array do not affect this object.
            this.L = LCh[0];
            this.C = LCh[1];
            this.H = LCh[2];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LChInfo"/> class.
        /// </summary>
        /// <param name="l">The Lightness value.</param>
        /// <param name="c">The Chroma value.</param>
        /// <param name="h">The Hue value.</param>
        public LChInfo(double l, double c, double h)
        {
            this.L = l;
            this.C = c;
            this.H = h;
        }

        /// <summary>
        /// To the double array.
        /// </summary>
        /// <returns>The LCh values as an array of three doubles.</returns>
        public double[] ToDoubleArray()
        {
            // A new array is returned on each call, in the same order the array constructor
            // expects, so the two round-trip.
            return new double[] { this.L, this.C, this.H };
        }

        /// <summary>
        /// Returns a copy of the current class.
        /// </summary>
        /// <returns>A new <see cref="LChInfo"/> object with the same values.</returns>
        internal LChInfo Copy()
        {
            // The copy shares nothing with this instance, so changing one does not change the
            // other.
            return new LChInfo(this.L, this.C, this.H);
        }

        /// <summary>
        /// Gets or sets the L.
        /// </summary>
        /// <value>
        /// The lightness value.
        /// </value>
        public double L
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the C.
        /// </summary>
        /// <value>
        /// The chroma value.
        /// </value>
        public double C
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the h.
        /// </summary>
        /// <value>
        /// The hue value.
        /// </value>
        public double H
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a String that represents the current Object.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the current Object.
        /// </returns>
        public override string ToString()
        {
            // Values are rounded to two decimals using the current culture. For example, 50.456
            // gives "50.46", or "50,46" where the decimal separator is a comma.
            return "L " + L.ToString("0.00") + ",C " + C.ToString("0.00") + ",h " + H.ToString("0.00");
        }
    }
}
