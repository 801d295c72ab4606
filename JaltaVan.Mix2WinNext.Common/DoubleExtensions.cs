namespace JaltaVan.Mix2WinNext.Common
{
  using System;

  /// <summary>
  /// Extension methods for doubles.
  /// </summary>
  public static class DoubleExtensions
  {
    private const double DefaultTolerance = 1E-6;

    /// <summary>
    /// Indicates whether two values differ by no more than the tolerance.
    /// </summary>
    public static bool ApproximatelyEquals(this double value, double other, double tolerance = DefaultTolerance)
    {
      // The tolerance is absolute, not relative to the values. NaN compares unequal to everything,
      // itself included.
      return Math.Abs(value - other) <= tolerance;
    }

    /// <summary>
    /// Indicates whether two optional values are both absent or differ by no more than the tolerance.
    /// </summary>
    public static bool ApproximatelyEquals(this double? value, double? other, double tolerance = DefaultTolerance)
    {
      // Two nulls count as equal; a null and a value never do.
      return value.HasValue && other.HasValue ? value.Value.ApproximatelyEquals(other.Value, tolerance) : value.HasValue == other.HasValue;
    }

    /// <summary>
    /// Rounds a number of shots to the nearest multiple of <see cref="AppSettings.ShotRoundingFraction"/>.
    /// </summary>
    public static double RoundToShotFraction(this double shots)
    {
      var fraction = AppSettings.ShotRoundingFraction;
      // The outer Round removes noise left by the multiply. With 0.25: 1.13 / 0.25 = 4.52, rounded
      // to 5, gives 1.25. With 0.01, 3 * 0.1 gives 0.30000000000000004, which becomes 0.3.
      return Math.Round(Math.Round(shots / fraction, MidpointRounding.AwayFromZero) * fraction, AppSettings.ShotNumberOfDigits);
    }
  }
}
