namespace JaltaVan.Mix2WinNext.Common
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Reflection;

  /// <summary>
  /// Dictionary extension methods.
  /// </summary>
  public static class DictionaryExtensions
  {
    /// <summary>
    /// Creates an object whose writable properties take the values of the keys with their name (ignoring case).
    /// Text is converted with the invariant culture; a boolean may also be written as a number (0 is false).
    /// </summary>
    /// <exception cref="InvalidOperationException">A value cannot be converted to its property's type.</exception>
    public static T ToObject<T>(this IDictionary<string, object> values)
      where T : new()
    {
      var result = new T();
      foreach (var pair in values)
      {
        // With IgnoreCase, two properties whose names differ only in case make GetProperty throw
        // AmbiguousMatchException, which is not caught here.
        var property = typeof(T).GetProperty(pair.Key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        if (property == null || !property.CanWrite)
        {
          continue;
        }

        var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
        try
        {
          var text = pair.Value as string;
          // For a bool target only string values are tried as numbers: "1" and "2.5" give true,
          // and "0" gives false. "true" and "false" fail the number parse and are handled by
          // Convert, and a nonzero int also gives true there.
          var value = type == typeof(bool) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)
            ? number != 0
            : pair.Value == null && Nullable.GetUnderlyingType(property.PropertyType) != null
              ? null
              : Convert.ChangeType(pair.Value, type, CultureInfo.InvariantCulture);
          property.SetValue(result, value);
        }
        catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
        {
          // A null value for a non-nullable value type reaches this point as InvalidCastException.
          throw new InvalidOperationException($"Value '{pair.Value}' of '{pair.Key}' cannot be converted to {type.Name}.", ex);
        }
      }

      return result;
    }
  }
}
