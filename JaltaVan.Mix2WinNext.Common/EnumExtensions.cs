namespace JaltaVan.Mix2WinNext.Common
{
  using System;
  using System.ComponentModel;
  using System.Linq;
  using System.Reflection;

  /// <summary>
  /// Enum extension methods.
  /// </summary>
  public static class EnumExtensions
  {
    /// <summary>
    /// Gets the enum value whose <see cref="DescriptionAttribute"/> (or else name) equals the text, ignoring case.
    /// </summary>
    /// <returns>The value, or <c>null</c> when none matches.</returns>
    public static T? AsEnumByDescription<T>(this string description)
      where T : struct, Enum
    {
      // A member's name is tried only when it has no Description, so a member with a Description
      // cannot be found by its name.
      foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
      {
        var text = field.GetCustomAttribute<DescriptionAttribute>()?.Description ?? field.Name;
        if (string.Equals(text, description, StringComparison.OrdinalIgnoreCase))
        {
          // Aliases share one value, so matching either name returns the same value.
          return (T)field.GetValue(null);
        }
      }

      return null;
    }

    /// <summary>
    /// Gets the attribute of the type on the enum value's field.
    /// </summary>
    public static TAttribute GetAttribute<TAttribute>(this Enum value)
      where TAttribute : Attribute
    {
      // ToString of a combined flags value or an undefined value names no field, so the result is
      // null.
      return value.GetType().GetField(value.ToString())?.GetCustomAttributes(typeof(TAttribute), false).Cast<TAttribute>().FirstOrDefault();
    }
  }
}
