namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    /// <summary>
    /// Which parts of a colour collection colour a colour search ignores when it merges colours.
    /// </summary>
    public class ColorCollectionColorIgnoreOptions
    {
        /// <summary>
        /// Both flags are set once and have no setters. That lets one instance be shared between
        /// queries without either changing it.
        /// </summary>
        public ColorCollectionColorIgnoreOptions(bool ignoreColorCollection, bool ignoreColorNumberTwo)
        {
            this.IgnoreColorCollection = ignoreColorCollection;
            this.IgnoreColorNumberTwo = ignoreColorNumberTwo;
        }

        public bool IgnoreColorCollection { get; }

        public bool IgnoreColorNumberTwo { get; }
    }
}
