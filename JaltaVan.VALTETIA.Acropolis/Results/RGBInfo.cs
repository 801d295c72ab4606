namespace JaltaVan.VALTETIA.Acropolis.Results
{
    using System;

    /// <summary>
    /// Hold RGB
    /// </summary>
    public class RGBInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RGBInfo"/> class.
        /// </summary>
        /// <param name="r">The r.</param>
        /// <param name="g">The g.</param>
        /// <param name="b">The b.</param>
        public RGBInfo(byte r, byte g, byte b)
        {
            this.R = r;
            this.G = g;
            this.B = b;
        }

        /// <summary>
        /// Copies this instance.
        /// </summary>
        /// <returns>Copy of <c>RGBInfo</c></returns>
        public RGBInfo Copy()
        {
            // The copy is a new instance, so changing its components leaves the original
            // untouched.
            return new RGBInfo(this.R, this.G, this.B);
        }

        /// <summary>
        /// Gets or sets the r.
        /// </summary>
        /// <value>
        /// The r.
        /// </value>
        public byte R { get; set; }

        /// <summary>
        /// Gets or sets the g.
        /// </summary>
        /// <value>
        /// The g.
        /// </value>
        public byte G { get; set; }

        /// <summary>
        /// Gets or sets the b.
        /// </summary>
        /// <value>
        /// The b.
        /// </value>
        public byte B { get; set; }

        /// <summary>
        /// Gets the RGB.
        /// </summary>
        /// <value>
        /// The RGB.
        /// </value>
        public System.Drawing.Color RGB
        {
            get
            {
                // This overload of FromArgb always sets alpha to 255. The byte inputs are always
                // within 0 to 255, so the call cannot get an out-of-range value.
                return System.Drawing.Color.FromArgb((int)this.R, (int)this.G, (int)this.B);
            }
        }

        /// <summary>
        /// RGBs the hexa code.
        /// </summary>
        /// <returns>Hexadecimal representation of the RGB</returns>
        public string RGBHexaCode()
        {
            // Each channel becomes two uppercase hex digits with no "#" prefix, so the result is
            // always six characters. For example, R=255, G=16, B=0 gives "FF1000".
            return string.Empty + this.R.ToString("X2") + this.G.ToString("X2") + this.B.ToString("X2");
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The components print in decimal, for example "R 255,G 16,B 0".
            return "R " + this.R.ToString() + ",G " + this.G.ToString() + ",B " + this.B.ToString();
        }
    }
}
