namespace JaltaVan.Mix2WinNext.Common
{
  using System;

  /// <summary>
  /// General extension methods.
  /// </summary>
  public static class GeneralExtensions
  {
    /// <summary>
    /// Throws an <see cref="ArgumentNullException"/> when the value is <c>null</c>.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    public static void ThrowArgumentNullIfNull<T>(this T value, string parameterName)
    {
      // For a non-nullable value type T this comparison is always false, so the method never
      // throws.
      if (value == null)
      {
        throw new ArgumentNullException(parameterName);
      }
    }

    /// <summary>
    /// Throws an <see cref="ArgumentNullException"/> when the value is <c>null</c> (the form callers import with
    /// <c>using static</c>, which does not bring extension methods in scope as plain methods).
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    public static void ThrowArgumentNullIfNull(object value, string parameterName)
    {
      // Both forms throw the same exception with the given parameter name.
      value.ThrowArgumentNullIfNull<object>(parameterName);
    }
  }
}
