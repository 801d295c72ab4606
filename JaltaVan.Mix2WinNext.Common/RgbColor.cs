namespace JaltaVan.Mix2WinNext.Common
{
  using System;
  using System.Globalization;
  using System.Windows.Media;

  /// <summary>
  /// An sRGB color.
  /// </summary>
  public class RgbColor
  {
    #region Constructors

    public RgbColor(byte red, byte green, byte blue, byte alpha = 255)
    {
      this.Red = red;
      this.Green = green;
      this.Blue = blue;
      this.Alpha = alpha;
    }

    /// <summary>
    /// Initializes a new instance from a hexadecimal 'rrggbb' string (an optional leading '#' is skipped).
    /// </summary>
    public RgbColor(string rgb)
      : this(Convert.ToInt32(rgb.TrimStart('#'), 16))
    {
    }

    /// <summary>
    /// Initializes a new instance from an integer 0xRRGGBB.
    /// </summary>
    public RgbColor(int rgb)
      : this((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb)
    {
    }

    /// <summary>
    /// Initializes a new instance from a CIELAB color through CIEXYZ (D65 white, sRGB).
    /// </summary>
    public RgbColor(LabColor lab)
    {
      // Example: L* 50 with a* = b* = 0 gives fy 0.5690, y 0.1842 and a grey of about 119, 119,
      // 119.
      var fy = (lab.L + 16) / 116;
      // 0.95047 and 1.08883 are the D65 reference white X and Z, with Y as 1.
      var x = 0.95047 * LabToXyz(fy + (lab.A / 500));
      var y = LabToXyz(fy);
      var z = 1.08883 * LabToXyz(fy - (lab.B / 200));

      // Linear sRGB from XYZ; results outside the gamut are clamped to 0..255 in ToByte.
      this.Red = ToByte((3.2406 * x) - (1.5372 * y) - (0.4986 * z));
      this.Green = ToByte((-0.9689 * x) + (1.8758 * y) + (0.0415 * z));
      this.Blue = ToByte((0.0557 * x) - (0.2040 * y) + (1.0570 * z));
      this.Alpha = 255;
    }

    #endregion

    #region Properties

    public byte Red { get; }

    public byte Green { get; }

    public byte Blue { get; }

    public byte Alpha { get; }

    #endregion

    #region Methods

    /// <summary>
    /// Gets the 'RRGGBB' hexadecimal string, each component first shifted by <paramref name="brightnessOffset"/>.
    /// </summary>
    public string ToRgbHexString(int brightnessOffset = 0)
    {
      // The offset is added before clamping, e.g. Red 250 with +10 gives FF rather than wrapping
      // around.
      return string.Format(
        CultureInfo.InvariantCulture,
        "{0:X2}{1:X2}{2:X2}",
        Clamp(this.Red + brightnessOffset),
        Clamp(this.Green + brightnessOffset),
        Clamp(this.Blue + brightnessOffset));
    }

    /// <summary>
    /// Gets a brush of the color.
    /// </summary>
    public Brush ToBrush()
    {
      return new SolidColorBrush(Color.FromArgb(this.Alpha, this.Red, this.Green, this.Blue));
    }

    /// <summary>
    /// Gets a black or white brush, whichever reads best on the color.
    /// </summary>
    public Brush ToContrastColor()
    {
      // Rec. 601 luma weights; above 0.5 the color is light, so black reads best on it.
      var luminance = ((0.299 * this.Red) + (0.587 * this.Green) + (0.114 * this.Blue)) / 255;
      return new SolidColorBrush(luminance > 0.5 ? Colors.Black : Colors.White);
    }

    private static double LabToXyz(double f)
    {
      // Inverse of the CIELAB f function: 0.008856 is (6/29)^3 and 7.787 the slope of the linear
      // part near black.
      return f * f * f > 0.008856 ? f * f * f : (f - (16.0 / 116)) / 7.787;
    }

    private static byte ToByte(double linear)
    {
      // sRGB transfer curve: linear below 0.0031308, the 1/2.4 power above it.
      var v = linear > 0.0031308 ? (1.055 * Math.Pow(linear, 1 / 2.4)) - 0.055 : 12.92 * linear;
      return Clamp((int)Math.Round(v * 255));
    }

    private static byte Clamp(int value)
    {
      return (byte)Math.Max(0, Math.Min(255, value));
    }

    #endregion
  }
}
