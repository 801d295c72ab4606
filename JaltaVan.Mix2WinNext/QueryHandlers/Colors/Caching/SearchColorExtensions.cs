/*
 * Turns rows of the search colour query into SearchColor objects, and SearchColor objects into
 * found colours. Parse reads every column by property name through Get and then fills three
 * derived values: the combined search text, the display order of a preferred colour collection,
 * and the group key that decides which colours count as the same.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers.Colors.Caching
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Models.Shared.Colors;

    /// <summary>
    /// Reads search colours from the brand database and turns them into found colours.
    /// </summary>
    internal static class SearchColorExtensions
    {
        /// <summary>
        /// CollectionId takes the brand colour collection id, not the colour collection id; the
        /// search names, location fields and display order are not carried over.
        /// </summary>
        public static FoundColor AsSearchColorDTO(this SearchColor searchColor)
        {
            return new SearchColorDTO
            {
                ColorCollectionColorId = searchColor.ColorCollectionColorId,
                CollectionId = searchColor.BrandColorCollectionId,
                ColorCollectionName = searchColor.BrandColorCollectionName,
                ColorId = searchColor.ColorId,
                ColorName = searchColor.ColorName,
                ColorNumberOne = searchColor.ColorNumberOne,
                ColorNumberTwo = searchColor.ColorNumberTwo,
                Rgb = searchColor.Rgb,
                CieL = searchColor.CieL,
                Ciea = searchColor.Ciea,
                Cieb = searchColor.Cieb,
                OwnerTypeId = searchColor.OwnerTypeId
            };
        }

        public static SearchColor Parse(this IDataRecord record, bool ignoreColorCollection, bool ignoreColorNumberTwo, IList<BrandColorCollection> preferredColorCollections)
        {
            var searchColor = new SearchColor
            {
                BrandId = Get<int>(record, nameof(SearchColor.BrandId)),
                BrandColorCollectionId = Get<int>(record, nameof(SearchColor.BrandColorCollectionId)),
                BrandColorCollectionName = Get<string>(record, nameof(SearchColor.BrandColorCollectionName)),
                BrandColorCollectionInShopCalcType = Get<int?>(record, nameof(SearchColor.BrandColorCollectionInShopCalcType)),
                ColorCollectionColorId = Get<int>(record, nameof(SearchColor.ColorCollectionColorId)),
                ColorCollectionId = Get<int>(record, nameof(SearchColor.ColorCollectionId)),
                ColorId = Get<int>(record, nameof(SearchColor.ColorId)),
                PageNr = Get<int?>(record, nameof(SearchColor.PageNr)),
                RowNr = Get<int?>(record, nameof(SearchColor.RowNr)),
                ColumnNr = Get<int?>(record, nameof(SearchColor.ColumnNr)),
                Barcode = Get<string>(record, nameof(SearchColor.Barcode)),
                PageName = Get<string>(record, nameof(SearchColor.PageName)),
                RowName = Get<string>(record, nameof(SearchColor.RowName)),
                ColumnName = Get<string>(record, nameof(SearchColor.ColumnName)),
                DisplayLocation = Get<string>(record, nameof(SearchColor.DisplayLocation)),
                ColorName = Get<string>(record, nameof(SearchColor.ColorName)),
                ColorNameSearchName = Get<string>(record, nameof(SearchColor.ColorNameSearchName)),
                ColorNumberOne = Get<string>(record, nameof(SearchColor.ColorNumberOne)),
                ColorNumberOneSearchName = Get<string>(record, nameof(SearchColor.ColorNumberOneSearchName)),
                ColorNumberTwo = Get<string>(record, nameof(SearchColor.ColorNumberTwo)),
                ColorNumberTwoSearchName = Get<string>(record, nameof(SearchColor.ColorNumberTwoSearchName)),
                LanguageId = Get<int>(record, nameof(SearchColor.LanguageId)),
                Rgb = Get<string>(record, nameof(SearchColor.Rgb)),
                CieL = Get<double?>(record, nameof(SearchColor.CieL)),
                Ciea = Get<double?>(record, nameof(SearchColor.Ciea)),
                Cieb = Get<double?>(record, nameof(SearchColor.Cieb)),
                OwnerTypeId = Get<int?>(record, nameof(SearchColor.OwnerTypeId))
            };

            // For each of the colour name, the first number and the second number, the search name
            // wins over the shown one, and empty parts are left out: ColorName Sky,
            // ColorNumberOneSearchName A12 and no second number give Sky A12.
            searchColor.CombinedColorNames = string.Join(" ", new[] { searchColor.ColorNameSearchName ?? searchColor.ColorName, searchColor.ColorNumberOneSearchName ?? searchColor.ColorNumberOne, searchColor.ColorNumberTwoSearchName ?? searchColor.ColorNumberTwo }.Where(n => !string.IsNullOrEmpty(n)));
            // Matched by brand id and collection name; the first match wins, and no match leaves
            // the display order null.
            searchColor.DisplayOrder = preferredColorCollections
                .FirstOrDefault(bcc => bcc.BrandId == searchColor.BrandId && bcc.Name == searchColor.BrandColorCollectionName)?.DisplayOrder;
            // An ignore flag sets its part of the key to null, so colours that differ only in
            // collection or in second number fall into the same group.
            searchColor.Group = new SearchColorGroupDefinition(
                searchColor.ColorId,
                ignoreColorCollection ? (int?)null : searchColor.BrandColorCollectionId,
                searchColor.ColorName,
                searchColor.ColorNumberOne,
                ignoreColorNumberTwo ? null : searchColor.ColorNumberTwo);

            return searchColor;
        }

        private static T Get<T>(IDataRecord record, string name)
        {
            // GetOrdinal fails for a column that is not in the query, so every name read here must
            // be a column alias of that query.
            var value = record.GetValue(record.GetOrdinal(name));
            // DBNull gives default(T): null for nullable and string types but 0 for int, so a null
            // LanguageId reads as 0. Nullable targets are converted to their underlying type
            // because Convert.ChangeType cannot produce a Nullable; an int? of 5 is converted to
            // int and then unboxed as int?.
            return value == DBNull.Value ? default(T) : (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
        }
    }
}
