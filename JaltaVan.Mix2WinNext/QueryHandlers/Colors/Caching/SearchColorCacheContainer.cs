/*
 * Keeps one brand-wide color set and one color set per product id, fills them from a database
 * reader and hands out array copies. Every public member takes the same lock, so loading, reading
 * and eviction never interleave. Reads stamp a set's last access time, the two idle sweeps drop
 * sets whose stamp is older than the given period, and ClearCache drops everything.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers.Colors.Caching
{
    using System;
    using System.Collections.Generic;
    using SqlDataReader = System.Data.Common.DbDataReader;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    internal class SearchColorCacheContainer
    {
        /// <summary>
        /// Product color sets keyed by product id; each id holds at most one set.
        /// </summary>
        private readonly Dictionary<int, SearchColorCache> _productCache = new Dictionary<int, SearchColorCache>();
        private readonly object _lockObject = new object();
        /// <summary>
        /// Null until brand colors are loaded, and null again after a clear or an idle sweep
        /// removes it.
        /// </summary>
        private SearchColorCache _brandCache;

        /// <summary>
        /// Replaces any existing brand set; the reader is read to its end while the lock is held.
        /// </summary>
        public void AddBrandColors(SqlDataReader reader, bool ignoreColorCollection, bool ignoreColorNumberTwo, IList<BrandColorCollection> preferredColorCollections)
        {
            lock (this._lockObject)
            {
                var searchColors = this.GetSearchColors(reader, ignoreColorCollection, ignoreColorNumberTwo, preferredColorCollections);
                this._brandCache = new SearchColorCache(searchColors);
            }
        }

        public void AddProductColors(SqlDataReader reader, int productId, bool ignoreColorCollection, bool ignoreColorNumberTwo, IList<BrandColorCollection> preferredColorCollections)
        {
            lock (this._lockObject)
            {
                // The old entry is removed first because Dictionary.Add throws on a duplicate key.
                // HasProductColors re-enters the lock, which Monitor allows on the same thread.
                if (this.HasProductColors(productId))
                {
                    this._productCache.Remove(productId);
                }

                var searchColorCache = this.GetSearchColors(reader, ignoreColorCollection, ignoreColorNumberTwo, preferredColorCollections);
                this._productCache.Add(productId, new SearchColorCache(searchColorCache));
            }
        }

        public bool HasBrandColors()
        {
            lock (this._lockObject)
            {
                return this._brandCache != null;
            }
        }

        public bool HasProductColors(int productId)
        {
            lock (this._lockObject)
            {
                return this._productCache.ContainsKey(productId);
            }
        }

        public IEnumerable<SearchColor> GetBrandColors()
        {
            lock (this._lockObject)
            {
                // Reading resets this set's idle timer, and the array copy lets callers enumerate
                // after the lock is released. The brand set must already be loaded here.
                this._brandCache.LastAccessTime = DateTime.UtcNow;
                return this._brandCache.ToArray();
            }
        }

        public IEnumerable<SearchColor> GetProductColors(int productId)
        {
            lock (this._lockObject)
            {
                // An unknown product yields an empty sequence rather than an error.
                if (!this._productCache.ContainsKey(productId))
                {
                    return Enumerable.Empty<SearchColor>();
                }

                var cache = this._productCache[productId];
                cache.LastAccessTime = DateTime.UtcNow;
                return cache.ToArray();
            }
        }

        /// <summary>
        /// This is a lazy iterator: nothing is read until the SearchColorCache constructor
        /// enumerates it. The reader is therefore consumed inside the caller's lock, one parsed row
        /// per Read.
        /// </summary>
        private IEnumerable<SearchColor> GetSearchColors(SqlDataReader reader, bool ignoreColorCollection, bool ignoreColorNumberTwo, IList<BrandColorCollection> preferredColorCollections)
        {
            while (reader.Read())
            {
                yield return reader.Parse(ignoreColorCollection, ignoreColorNumberTwo, preferredColorCollections);
            }
        }

        public void ClearCache()
        {
            lock (this._lockObject)
            {
                // The keys are copied first because removing entries while enumerating the live
                // key collection throws.
                foreach (var productId in this._productCache.Keys.ToArray())
                {
                    this._productCache[productId].Clear();
                    this._productCache.Remove(productId);
                }

                if (this._brandCache != null)
                {
                    this._brandCache.Clear();
                    this._brandCache = null;
                }
            }
        }

        /// <summary>
        /// Returns how many sets remain after the sweep, brand set included. Example: with three
        /// product sets, one of them idle past the period, and a recently read brand set, the
        /// result is 3.
        /// </summary>
        public int ClearIdleCache(TimeSpan cacheClearIdlePeriod)
        {
            lock (this._lockObject)
            {
                var now = DateTime.UtcNow;
                var holdingCount = 0;

                foreach (var productId in this._productCache.Keys.ToArray())
                {
                    var cache = this._productCache[productId];
                    // The comparison is strictly greater, so a set idle for exactly the period is
                    // kept.
                    if (now - cache.LastAccessTime > cacheClearIdlePeriod)
                    {
                        cache.Clear();
                        this._productCache.Remove(productId);
                    }
                    else
                    {
                        holdingCount++;
                    }
                }

                if (this._brandCache != null)
                {
                    if (now - this._brandCache.LastAccessTime > cacheClearIdlePeriod)
                    {
                        this._brandCache.Clear();
                        this._brandCache = null;
                    }
                    else
                    {
                        holdingCount++;
                    }
                }

                return holdingCount;
            }
        }

        /// <summary>
        /// Sweeps only product sets, never the brand set. The product given as ignoreProductId
        /// stays in place however long it has been idle.
        /// </summary>
        public void ClearIdleProductCache(TimeSpan cacheClearIdlePeriod, int? ignoreProductId = null)
        {
            lock (this._lockObject)
            {
                var now = DateTime.UtcNow;

                var productIds = ignoreProductId.HasValue
                    ? this._productCache.Keys.Where(key => key != ignoreProductId.Value).ToArray()
                    : this._productCache.Keys.ToArray();

                foreach (var productId in productIds)
                {
                    var cache = this._productCache[productId];
                    if (now - cache.LastAccessTime > cacheClearIdlePeriod)
                    {
                        cache.Clear();
                        this._productCache.Remove(productId);
                    }
                }
            }
        }
    }
}
