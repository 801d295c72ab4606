namespace JaltaVan.Valviza.ColorSpaces.RGBMatrices
{
    /// <summary>
    /// An RGB model: the XYZ to RGB matrix and its inverse, the XYZ divider and the gamma thresholds
    /// (null for the linear models).
    /// </summary>
    public class RGBCalculationModel
    {
        /// <summary>
        /// RGBMatrixProvider sets both thresholds, or neither for the linear models.
        /// </summary>
        public RGBCalculationModel(double[,] rgbMatrix, double[,] invertedRGBMatrix, double rgbDivider, double? rgbEasyLow, double? rgbEasyHigh)
        {
            RGBMatrix = rgbMatrix;
            InvertedRGBMatrix = invertedRGBMatrix;
            RGBDivider = rgbDivider;
            RGBEasyLow = rgbEasyLow;
            RGBEasyHigh = rgbEasyHigh;
        }

        /// <summary>XYZ to linear RGB.</summary>
        public double[,] RGBMatrix { get; }

        /// <summary>Linear RGB to XYZ.</summary>
        public double[,] InvertedRGBMatrix { get; }

        /// <summary>
        /// XYZ is divided by this before the matrix is applied.
        /// </summary>
        public double RGBDivider { get; }

        /// <summary>Linear value above which the gamma applies (XYZ to RGB).</summary>
        public double? RGBEasyLow { get; }

        /// <summary>Encoded value above which the gamma applies (RGB to XYZ).</summary>
        public double? RGBEasyHigh { get; }
    }
}
