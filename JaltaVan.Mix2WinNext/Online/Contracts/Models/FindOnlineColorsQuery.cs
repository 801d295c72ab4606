/*
 * Carries the parameters of a color search whose result is a list of found colors; every value is
 * set once in the constructor and exposed read-only.
 */
namespace JaltaVan.Mix2WinNext.Online.Contracts.Models
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class FindOnlineColorsQuery : IQuery<IList<FoundColor>>
    {
        public int BrandId { get; }

        public string ColorName { get; }

        public int MaximumResults { get; }

        public bool IgnoreColorCollection { get; }

        public bool IgnoreColorNumberTwo { get; }

        public IList<int> ColorIds { get; }

        public IList<int> ColorCollectionIds { get; }

        public FindOnlineColorsQuery(
            int brandId,
            string colorName,
            int maximumResults,
            bool ignoreColorCollection,
            bool ignoreColorNumberTwo,
            IList<int> colorIds = null,
            IList<int> colorCollectionIds = null)
        {
            this.BrandId = brandId;
            this.ColorName = colorName;
            this.MaximumResults = maximumResults;
            this.IgnoreColorCollection = ignoreColorCollection;
            this.IgnoreColorNumberTwo = ignoreColorNumberTwo;
            // A null argument becomes a new empty list, so ColorIds and ColorCollectionIds are
            // never null and can be enumerated without checks; a list that is passed in is stored
            // by reference, not copied.
            this.ColorIds = colorIds ?? new List<int>();
            this.ColorCollectionIds = colorCollectionIds ?? new List<int>();
        }
    }
}
