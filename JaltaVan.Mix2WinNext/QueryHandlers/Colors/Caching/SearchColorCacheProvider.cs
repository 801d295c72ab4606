/*
 * Reads the search colours of a brand, or of one product of it, from the brand database and keeps
 * them in one cache container per database, brand and pair of ignore flags.
 * GetSearchColorsSourceAsync runs the synchronous lookup on the thread pool. The lookup finds or
 * creates the container, reads from the database only when the container has no colours for the
 * request, and then returns the colours from the container. Each read first loads the user's
 * preferred colour collections for the brand, then runs one raw SQL query and hands the open
 * reader to a callback that fills the container.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers.Colors.Caching
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    /// <inheritdoc />
    internal class SearchColorCacheProvider : ISearchColorCacheProvider
    {
        /// <summary>
        /// Column aliases must match SearchColor property names, because Parse reads each column by
        /// nameof. The LEFT JOIN takes the colour's reflectance with the lowest id, so a colour
        /// with reflectances 7 and 12 gets 7, and a colour with none still appears with null colour
        /// values.
        /// </summary>
        private const string SelectSearchColors = @"SELECT v.BrandColorCollectionBrandId AS BrandId, v.BrandColorCollectionId, v.BrandColorCollectionName,
    v.BrandColorCollectionInShopCalcType, v.ColorCollectionColorId, ccc.ColorCollectionId, ccc.ColorId, ccc.PageNr, ccc.RowNr, ccc.ColumnNr,
    ccc.Barcode, ccc.PageName, ccc.RowName, ccc.ColumnName, ccc.DisplayLocation, v.ColorName, v.ColorNameSearchName, v.ColorNumberOne,
    v.ColorNumberOneSearchName, v.ColorNumberTwo, v.ColorNumberTwoSearchName, v.LanguageId, r.Rgb, r.CieL, r.Ciea, r.Cieb, c.OwnerTypeId
FROM ViewFlattenedColorCollectionColors v
INNER JOIN ColorCollectionColors ccc ON ccc.ColorCollectionColorId = v.ColorCollectionColorId
INNER JOIN Colors c ON c.ColorId = ccc.ColorId
LEFT JOIN Reflectances r ON r.ReflectanceId = (SELECT MIN(cr.ReflectanceId) FROM ColorReflectances cr WHERE cr.ColorId = ccc.ColorId)
WHERE v.BrandColorCollectionBrandId = @brandId";

        /// <summary>
        /// Appended only when a product is given; it keeps just the colours whose colour collection
        /// is linked to that product.
        /// </summary>
        private const string ProductCondition =
            " AND EXISTS (SELECT 1 FROM ProductColorCollections pcc WHERE pcc.ColorCollectionId = ccc.ColorCollectionId AND pcc.ProductId = @productId)";

        private static readonly TimeSpan CacheClearIdlePeriod = TimeSpan.FromMinutes(30);

        /// <summary>
        /// Keyed by database name, brand id and both ignore flags; the product id is not part of
        /// the key, since product colours are kept per product inside the container.
        /// </summary>
        private readonly ConcurrentDictionary<string, SearchColorCacheContainer> _containers = new ConcurrentDictionary<string, SearchColorCacheContainer>();
        private readonly IContextFactory<BrandDbContext> _brandDbContextFactory;
        private readonly IContextFactory<UserDbContext> _userDbContextFactory;

        public SearchColorCacheProvider(IContextFactory<BrandDbContext> brandDbContextFactory, IContextFactory<UserDbContext> userDbContextFactory)
        {
            this._brandDbContextFactory = brandDbContextFactory;
            this._userDbContextFactory = userDbContextFactory;
        }

        public Task<IEnumerable<SearchColor>> GetSearchColorsSourceAsync(string databaseName, int brandId, int? productId = null, bool ignoreColorCollection = false, bool ignoreColorNumberTwo = false)
        {
            return Task.Run(() => this.GetSearchColorsSource(databaseName, brandId, productId, ignoreColorCollection, ignoreColorNumberTwo));
        }

        private IEnumerable<SearchColor> GetSearchColorsSource(string databaseName, int brandId, int? productId, bool ignoreColorCollection, bool ignoreColorNumberTwo)
        {
            // GetOrAdd may run the factory more than once under contention, but only one container
            // is stored and returned for each key.
            var container = this._containers.GetOrAdd($"{databaseName}|{brandId}|{ignoreColorCollection}|{ignoreColorNumberTwo}", key => new SearchColorCacheContainer());

            if (productId.HasValue)
            {
                // Idle clearing runs before the check, so any colours cleared here are read again
                // just below.
                container.ClearIdleProductCache(CacheClearIdlePeriod, productId);
                if (!container.HasProductColors(productId.Value))
                {
                    this.Read(databaseName, brandId, productId, (reader, preferred) => container.AddProductColors(reader, productId.Value, ignoreColorCollection, ignoreColorNumberTwo, preferred));
                }

                return container.GetProductColors(productId.Value);
            }

            if (!container.HasBrandColors())
            {
                this.Read(databaseName, brandId, null, (reader, preferred) => container.AddBrandColors(reader, ignoreColorCollection, ignoreColorNumberTwo, preferred));
            }

            return container.GetBrandColors();
        }

        private void Read(string databaseName, int brandId, int? productId, Action<DbDataReader, IList<BrandColorCollection>> add)
        {
            IList<BrandColorCollection> preferredColorCollections;
            using (var userDb = this._userDbContextFactory.Create())
            {
                // Materialised with ToList before the user context is disposed; only collections
                // that have a display order count as preferred.
                preferredColorCollections = userDb.BrandColorCollections.AsNoTracking().Where(e => e.DisplayOrder != null && e.BrandId == brandId).ToList();
            }

            using (var brandDb = this._brandDbContextFactory.Create(databaseName))
            {
                var connection = brandDb.Database.Connection;
                // The raw command below can run only on an open connection.
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    // Values are passed as parameters and are never written into the SQL text.
                    command.CommandText = productId.HasValue ? SelectSearchColors + ProductCondition : SelectSearchColors;
                    AddParameter(command, "@brandId", brandId);
                    if (productId.HasValue)
                    {
                        AddParameter(command, "@productId", productId.Value);
                    }

                    using (var reader = command.ExecuteReader())
                    {
                        // The callback must read everything now, because the reader, the command
                        // and the context are disposed as soon as it returns.
                        add(reader, preferredColorCollections);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the parameter through the command, so that its type fits the command's provider.
        /// </summary>
        private static void AddParameter(DbCommand command, string name, int value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }
    }
}
