namespace JaltaVan.Mix2WinNext.Common.Extensions
{
  using System.Linq;

  /// <summary>
  /// Object extension methods.
  /// </summary>
  public static class ObjectExtensions
  {
    /// <summary>
    /// Creates a <typeparamref name="T"/> whose writable properties take the values of the source's readable
    /// properties with the same name and a fitting type.
    /// </summary>
    public static T ConvertTo<T>(this object source)
      where T : new()
    {
      var result = new T();
      foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite))
      {
        // The lookup by name is case-sensitive, and a null source throws NullReferenceException.
        var sourceProperty = source.GetType().GetProperty(property.Name);
        // Only assignable types are copied, with no conversion: an int source property does not
        // fill a long target. Reference-type values are shared, not cloned.
        if (sourceProperty != null && sourceProperty.CanRead && property.PropertyType.IsAssignableFrom(sourceProperty.PropertyType))
        {
          property.SetValue(result, sourceProperty.GetValue(source));
        }
      }

      return result;
    }
  }
}
