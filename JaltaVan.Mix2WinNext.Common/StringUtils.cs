namespace JaltaVan.Mix2WinNext.Common
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Linq;

  /// <summary>
  /// String extension methods.
  /// </summary>
  public static class StringUtils
  {
    /// <summary>
    /// Throws an <see cref="ArgumentNullException"/> when the value is <c>null</c>, an <see cref="ArgumentException"/> when it is empty.
    /// </summary>
    public static void ThrowArgumentNullIfNullOrArgumentIfEmpty(this string value, string parameterName)
    {
      // Must stay before the Length check, which cannot run on a null value.
      value.ThrowArgumentNullIfNull(parameterName);
      if (value.Length == 0)
      {
        throw new ArgumentException("Value cannot be empty.", parameterName);
      }
    }

    /// <summary>
    /// Gives the characters of the string in reverse order.
    /// </summary>
    public static string Reverse(string value)
    {
      // Reverses UTF-16 chars, so a surrogate pair comes out in reversed order; null throws.
      var characters = value.ToCharArray();
      Array.Reverse(characters);
      return new string(characters);
    }

    /// <summary>
    /// Gives <c>null</c> for a string that is <c>null</c>, empty or white space, else the string.
    /// </summary>
    public static string WhiteSpaceToNull(string value)
    {
      return string.IsNullOrWhiteSpace(value) ? null : value;
    }

    /// <summary>
    /// Removes the punctuation marks (a search name); <c>null</c> gives an empty string.
    /// </summary>
    public static string RemovePunctuationMarks(this string value)
    {
      // Only char.IsPunctuation is removed: "St. John's" gives "St Johns", while symbols such as
      // '+' or '$' stay.
      return new string((value ?? string.Empty).Where(c => !char.IsPunctuation(c)).ToArray());
    }

    /// <summary>
    /// Removes every character that is not a letter, a digit or white space; <c>null</c> gives an empty string.
    /// </summary>
    public static string RemoveSpecialCharacters(this string value)
    {
      return new string((value ?? string.Empty).Where(c => char.IsLetterOrDigit(c) || char.IsWhiteSpace(c)).ToArray());
    }

    /// <summary>
    /// Case-insensitive contains that is <c>false</c> for <c>null</c>.
    /// </summary>
    public static bool SafeContains(this string value, string part)
    {
      // Ordinal and case-insensitive; an empty part gives true for any non-null value.
      return value != null && part != null && value.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    /// <summary>
    /// Case-insensitive contains of a string in a list that is <c>false</c> for <c>null</c>.
    /// </summary>
    public static bool SafeContains(this IEnumerable<string> values, string value)
    {
      // A null value matches a null item, since string.Equals(null, null) is true.
      return values != null && values.Any(v => string.Equals(v, value, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Case-insensitive equals that is <c>false</c> for <c>null</c>.
    /// </summary>
    public static bool SafeEquals(this string value, string other)
    {
      // Unlike string.Equals, two nulls give false here.
      return value != null && string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Case-insensitive ends with.
    /// </summary>
    public static bool EndsWithIgnoreCase(this string value, string end)
    {
      // Throws on a null value, unlike the Safe* methods.
      return value.EndsWith(end, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Cuts the string to at most <paramref name="length"/> characters.
    /// </summary>
    public static string Truncate(this string value, int length)
    {
      // For a non-null value, a negative length makes Substring throw.
      return value == null || value.Length <= length ? value : value.Substring(0, length);
    }

    /// <summary>
    /// Parses an invariant integer.
    /// </summary>
    public static int ParseAsInt(this string value)
    {
      // Throws on null, non-numeric text and overflow; ToNullableInt is the variant without
      // exceptions.
      return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Parses an integer, or <c>null</c> when the string is no integer.
    /// </summary>
    public static int? ToNullableInt(this string value)
    {
      // Leading and trailing white space and a sign are allowed; group separators are not.
      return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : (int?)null;
    }

    /// <summary>
    /// Parses a double written with either a decimal point or a decimal comma.
    /// </summary>
    public static bool TryParseAsDouble(this string value, out double result)
    {
      // Every comma becomes a point: "1,5" and "1.5" both give 1.5, while "1,000.5" fails with two
      // points.
      return double.TryParse(value?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
    }

    /// <summary>
    /// Gives the brand database name of a brand output file path or a brand database name: the file name without
    /// extension, keeping letters, digits and underscores.
    /// </summary>
    public static string SanitizeBrandDatabaseName(this string value)
    {
      // Example: @"C:\out\My-Brand 2.db" gives "MyBrand2"; a null value gives a null name and the
      // Where throws.
      var name = Path.GetFileNameWithoutExtension(value);
      return new string(name.Where(c => char.IsLetterOrDigit(c) || c == '_').ToArray());
    }
  }
}
