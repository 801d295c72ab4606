/*
 * Holds one color entry as loaded into the color search cache: brand and color-collection ids, the
 * page, row and column where the color sits, its names and numbers each with a separate
 * search-name form, RGB and CIE values, a group and ordering data. It overrides neither Equals nor
 * GetHashCode, so a HashSet of these treats two instances with identical values as distinct
 * entries.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers.Colors.Caching
{
    using System.Diagnostics;

    /// <summary>
    /// The debugger labels each instance by CombinedColorNames, which shows as null when nothing
    /// has set it.
    /// </summary>
    [DebuggerDisplay("SearchColor {CombinedColorNames}")]
    internal class SearchColor
    {
        public int BrandId { get; set; }

        public int? ComponentId { get; set; }

        public int BrandColorCollectionId { get; set; }

        public string BrandColorCollectionName { get; set; }

        public int? BrandColorCollectionInShopCalcType { get; set; }

        public int ColorCollectionColorId { get; set; }

        public int ColorCollectionId { get; set; }

        public int ColorId { get; set; }

        public int? PageNr { get; set; }

        public int? RowNr { get; set; }

        public int? ColumnNr { get; set; }

        public string Barcode { get; set; }

        public string PageName { get; set; }

        public string RowName { get; set; }

        public string ColumnName { get; set; }

        public string DisplayLocation { get; set; }

        public string ColorName { get; set; }

        public string ColorNameSearchName { get; set; }

        public string ColorNumberOne { get; set; }

        public string ColorNumberOneSearchName { get; set; }

        public string ColorNumberTwo { get; set; }

        public string ColorNumberTwoSearchName { get; set; }

        public string CombinedColorNames { get; set; }

        public int LanguageId { get; set; }

        public string Rgb { get; set; }

        /// <summary>
        /// The CIE values are nullable, so a color may carry no CIE coordinates at all.
        /// </summary>
        public double? CieL { get; set; }

        public double? Ciea { get; set; }

        public double? Cieb { get; set; }

        public SearchColorGroupDefinition Group { get; set; }

        public int? DisplayOrder { get; set; }

        public int? OwnerTypeId { get; set; }
    }
}
