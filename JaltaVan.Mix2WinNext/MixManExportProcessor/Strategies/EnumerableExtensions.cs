namespace JaltaVan.Mix2WinNext.MixManExportProcessor.Strategies
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Enumerable extensions of the import strategies.
    /// </summary>
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// Keeps the first item of every set of items that share the values of the given properties.
        /// </summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="source">The items.</param>
        /// <param name="propertyNames">The names of the key properties.</param>
        /// <returns>The items, distinct by their key properties.</returns>
        public static IEnumerable<T> DistinctBy<T>(this IEnumerable<T> source, IEnumerable<string> propertyNames)
        {
            // Each name is looked up once per call, so reflection cost does not grow with the
            // number of items.
            var properties = propertyNames.Select(n => typeof(T).GetProperty(n)).ToList();
            // The key joins the property values with tabs, so Id 5 and Code "A" give "5\tA".
            // Groups keep source order, so the earliest item of each key wins.
            return source
                .GroupBy(item => string.Join("\t", properties.Select(p => p.GetValue(item, null))))
                .Select(g => g.First());
        }
    }
}
