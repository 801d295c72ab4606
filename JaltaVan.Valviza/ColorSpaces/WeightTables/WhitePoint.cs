namespace JaltaVan.Valviza.ColorSpaces.WeightTables
{
    /// <summary>
    /// Tristimulus values of the perfect white of an illuminant and observer.
    /// </summary>
    public class WhitePoint
    {
        /// <summary>
        /// X0, Y0 and Z0 come from the same lookup call as the table's weights.
        /// </summary>
        public WhitePoint(double x0, double y0, double z0)
        {
            X0 = x0;
            Y0 = y0;
            Z0 = z0;
        }

        public double X0 { get; }
        public double Y0 { get; }
        public double Z0 { get; }
    }
}
