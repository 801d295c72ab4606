namespace JaltaVan.Mix2WinNext.QueryHandlers.Colors.Caching
{
    using System;

    /// <summary>
    /// What makes search colours the same colour for a search: the colour and its names, and the colour collection
    /// and second colour number unless the search ignores them.
    /// </summary>
    internal sealed class SearchColorGroupDefinition : IEquatable<SearchColorGroupDefinition>
    {
        public SearchColorGroupDefinition(int colorId, int? brandColorCollectionId, string colorName, string colorNumberOne, string colorNumberTwo)
        {
            this.ColorId = colorId;
            this.BrandColorCollectionId = brandColorCollectionId;
            this.ColorName = colorName;
            this.ColorNumberOne = colorNumberOne;
            this.ColorNumberTwo = colorNumberTwo;
        }

        public int ColorId { get; }

        public int? BrandColorCollectionId { get; }

        public string ColorName { get; }

        public string ColorNumberOne { get; }

        public string ColorNumberTwo { get; }

        /// <summary>
        /// Strings compare ordinally and case-sensitively. A null collection id equals only another
        /// null, which is how ignoreColorCollection merges collections.
        /// </summary>
        public bool Equals(SearchColorGroupDefinition other)
        {
            return other != null && this.ColorId == other.ColorId && this.BrandColorCollectionId == other.BrandColorCollectionId
                && this.ColorName == other.ColorName && this.ColorNumberOne == other.ColorNumberOne && this.ColorNumberTwo == other.ColorNumberTwo;
        }

        public override bool Equals(object obj) => this.Equals(obj as SearchColorGroupDefinition);

        /// <summary>
        /// Hashes the same five fields that Equals compares. Keep both in step, or grouping by this
        /// key splits equal groups.
        /// </summary>
        public override int GetHashCode() => (this.ColorId, this.BrandColorCollectionId, this.ColorName, this.ColorNumberOne, this.ColorNumberTwo).GetHashCode();
    }
}
