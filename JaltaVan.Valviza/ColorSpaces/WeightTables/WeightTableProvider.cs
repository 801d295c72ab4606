/*
 * Caches weight tables per key in a concurrent dictionary. The first lookup of a key loads its X,
 * Y and Z weights and white point from the calculator's provider and wraps them; later lookups
 * return the stored table.
 */
using System.Collections.Concurrent;
using System.Linq;

namespace JaltaVan.Valviza.ColorSpaces.WeightTables
{
    /// <summary>
    /// Gives the weight tables by key; they are read once from the weight-table data of the colour calculations.
    /// </summary>
    public static class WeightTableProvider
    {
        public static WeightTableCache WeightTables { get; } = new WeightTableCache();

        public sealed class WeightTableCache
        {
            private readonly ConcurrentDictionary<WeightTableKey, WeightTable> _weightTables = new ConcurrentDictionary<WeightTableKey, WeightTable>();

            internal WeightTableCache()
            {
            }

            /// <summary>
            /// Under a concurrent first lookup, GetOrAdd may run Load more than once for the same
            /// key, but only one of the results is stored and returned.
            /// </summary>
            public WeightTable this[WeightTableKey key] => _weightTables.GetOrAdd(key, Load);

            private static WeightTable Load(WeightTableKey key)
            {
                double[] x = null, y = null, z = null;
                double x0 = 0, y0 = 0, z0 = 0;
                var g = key.Geometry;
                // The illuminant and observer are passed by their enum names.
                ColorCalculations.WeightTables.WeightTableProvider.GetWeightTables(
                    key.Illuminant.ToString(), key.Observer.ToString(), g.Offset, g.Step, g.Count,
                    ref x, ref y, ref z, ref x0, ref y0, ref z0);
                // Reads Count entries from each array, so an array shorter than Count throws here.
                var weights = Enumerable.Range(0, g.Count).Select(i => new Weight(x[i], y[i], z[i])).ToList();
                return new WeightTable(g, new WhitePoint(x0, y0, z0), weights);
            }
        }
    }
}
