namespace JaltaVan.Mix2WinNext.Common
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;

  /// <summary>
  /// Collection extension methods.
  /// </summary>
  public static class CollectionExtensions
  {
    /// <summary>
    /// Indicates whether the sequence is <c>null</c> or has no elements.
    /// </summary>
    public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
    {
      // Any() starts enumerating, so a lazy or one-shot sequence gets partly consumed.
      return source == null || !source.Any();
    }

    /// <summary>
    /// Creates an observable collection of the sequence.
    /// </summary>
    public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
    {
      return new ObservableCollection<T>(source);
    }

    /// <summary>
    /// Adds the items to the collection.
    /// </summary>
    public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
    {
      // Items are added one at a time, so an ObservableCollection raises one change event per
      // item.
      foreach (var item in items)
      {
        collection.Add(item);
      }
    }

    /// <summary>
    /// Gives the first element of each key, in order.
    /// </summary>
    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
    {
      // Uses the key type's default equality, and a null key counts as one key. The selector runs
      // lazily, only while the result is enumerated.
      var keys = new HashSet<TKey>();
      foreach (var element in source)
      {
        if (keys.Add(keySelector(element)))
        {
          yield return element;
        }
      }
    }
  }
}
