namespace JaltaVan.Mix2WinNext.Common
{
  using System;
  using System.Data;

  /// <summary>
  /// Typed getters such as GetInt32 cannot return DBNull, so every helper here tests IsDBNull first
  /// and maps a null column to a fallback.
  /// </summary>
  public static class IDataRecordExtensions
  {
    /// <summary>
    /// Gets the int value.
    /// </summary>
    /// <param name="record">The record.</param>
    /// <param name="ordinal">The ordinal.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <returns>Value of the int</returns>
    public static int GetIntValue(this IDataRecord record, int ordinal, int defaultValue)
    {
      // A null column yields defaultValue, so a stored null cannot be told apart from a stored
      // value equal to defaultValue.
      return record.IsDBNull(ordinal) ? defaultValue : record.GetInt32(ordinal);
    }

    /// <summary>
    /// Gets the nullable int value.
    /// </summary>
    /// <param name="record">The record.</param>
    /// <param name="ordinal">The ordinal.</param>
    /// <returns>Value of the int</returns>
    public static Nullable<int> GetNullableIntValue(this IDataRecord record, int ordinal)
    {
      return record.IsDBNull(ordinal) ? null : new Nullable<int>(record.GetInt32(ordinal));
    }

    /// <summary>
    /// Gets the nullable double value.
    /// </summary>
    /// <param name="record">The record.</param>
    /// <param name="ordinal">The ordinal.</param>
    /// <returns>Value of the double</returns>
    public static Nullable<double> GetNullableDoubleValue(this IDataRecord record, int ordinal)
    {
      return record.IsDBNull(ordinal) ? null : new Nullable<double>(record.GetDouble(ordinal));
    }

    /// <summary>
    /// Gets the string value.
    /// </summary>
    /// <param name="record">The record.</param>
    /// <param name="ordinal">The ordinal.</param>
    /// <returns>The value</returns>
    public static string GetStringValue(this IDataRecord record, int ordinal)
    {
      // A DBNull column gives null, not an empty string.
      return record.IsDBNull(ordinal) ? null : record.GetString(ordinal);
    }
  }
}
