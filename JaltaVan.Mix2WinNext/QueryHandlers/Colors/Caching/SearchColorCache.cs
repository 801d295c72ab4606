/*
 * A hash set of cached search colors that also records when it was last read, for idle-time
 * eviction.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers.Colors.Caching
{
    using System;
    using System.Collections.Generic;

    internal class SearchColorCache : HashSet<SearchColor>
    {
        public DateTime LastAccessTime { get; set; }

        public SearchColorCache(IEnumerable<SearchColor> collection)
            : base(collection)
        {
            // Creation counts as an access.
            LastAccessTime = DateTime.UtcNow;
        }
    }
}
