using System;

namespace JaltaVan.VALTETIA.Acropolis.Results
{
    /// <summary>
    /// Contains the Lab information.
    /// </summary>
    public class LabInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LabInfo"/> class.
        /// </summary>
        /// <param name="Lab">The lab values.</param>
        public LabInfo(double[] Lab)
        {
            // The array must hold at least three values in L, a, b order. A shorter array throws
            // IndexOutOfRangeException, and extra elements are ignored. The values are copied, so
            // later changes to the array do not affect this object.
            this.L = Lab[0];
            this.A = Lab[1];
            this.B = Lab[2];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LabInfo"/> class.
        /// </summary>
        /// <param name="l">The Lightness value.</param>
        /// <param name="a">The a value.</param>
        /// <param name="b">The b value.</param>
        public LabInfo(double l, double a, double b)
        {
            this.L = l;
            this.A = a;
            this.B = b;
        }

        /// <summary>
        /// To the double array.
        /// </summary>
        /// <returns>The Lab values as an array of three doubles.</returns>
        public double[] ToDoubleArray()
        {
            // A new array is returned on each call, in the same order the array constructor
            // expects, so the two round-trip.
            return new double[] { this.L, this.A, this.B };
        }

        /// <summary>
        /// Returns a copy of the current class.
        /// </summary>
        /// <returns>A new <see cref="LabInfo"/> object with the same values.</returns>
        internal LabInfo Copy()
        {
            // The copy shares nothing with this instance, so changing one does not change the
            // other.
            return new LabInfo(this.L, this.A, this.B);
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
        /// Gets or sets the a value.
        /// </summary>
        /// <value>
        /// The a value.
        /// </value>
        public double A
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the b value.
        /// </summary>
        /// <value>
        /// The b value.
        /// </value>
        public double B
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
            // Values are rounded to two decimals using the current culture. For example, -3.004
            // gives "-3.00", or "-3,00" where the decimal separator is a comma.
            return "L " + L.ToString("0.00") + ",a " + A.ToString("0.00") + ",b " + B.ToString("0.00");
        }
    }
}
