using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Setup.UI
{
    public static class ListExtensions
    {
        /// <summary>
        /// Gets the item that follows the given item in the list, or the default when it is the last one (or absent).
        /// </summary>
        public static T NextOf<T>(this IList<T> list, T item)
        {
            var index = list.IndexOf(item);
            // For [a, b, c]: NextOf(a) is b, NextOf(c) is default. With duplicates the first match
            // decides; a null list throws.
            return index >= 0 && index < list.Count - 1 ? list[index + 1] : default(T);
        }
    }
}
