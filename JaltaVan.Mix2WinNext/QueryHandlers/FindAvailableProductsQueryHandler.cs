/*
 * Builds the list of products a brand offers, narrowed by whatever optional criteria the query
 * carries. The brand's IsOwnColors flag decides the source: the user database, or else the brand
 * database named by its main brand. A base query of that brand's products, with related data
 * loaded eagerly, is narrowed step by step. It runs once, through ToList, before the context is
 * disposed.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Database.Brand.Filters.Products;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;

    using static Common.GeneralExtensions;
    using static Common.CollectionExtensions;

    public partial class FindAvailableProductsQueryHandler :
        BrandQueryHandler<FindAvailableProductsQuery, IList<Product>>
    {
        /// <summary>
        /// Used only when the brand has IsOwnColors set; every other brand is read through the
        /// inherited brand factory.
        /// </summary>
        private readonly IContextFactory<UserDbContext> _userContextFactory;

        public FindAvailableProductsQueryHandler(
            IContextFactory<BrandDbContext> brandDbFactory,
            IContextFactory<UserDbContext> userContextFactory)
            : base(brandDbFactory)
        {
            _userContextFactory = userContextFactory;
        }

        public override IList<Product> Handle(FindAvailableProductsQuery query)
        {
            ThrowArgumentNullIfNull(query, nameof(query));

            using (var context = query.Brand.IsOwnColors ?
                _userContextFactory.Create() :
                DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // Results are untracked, and the Includes load the tinting system units,
                // basepaints, in-shop calc type and remark names. Callers can then read them after
                // the using block disposes the context.
                var products = context.Products
                    .AsNoTracking()
                    .Include(r => r.TintingSystem.Shotsize.Unit)
                    .Include(r => r.TintingSystem.Unit)
                    .Include(p => p.ProductBasepaints)
                    .Include(p => p.InShopCalctype)
                    .Include(p => p.Remarks.Select(r => r.RemarkNames))
                    .Where(p => p.BrandId == query.Brand.Brand.BrandId);

                if (query.TintingSystems != null && query.TintingSystems.IsNullOrEmpty() == false)
                {
                    var tintingIds = query.TintingSystems
                        .Select((CfgTintingSystem ts) => ts.TintingSystemId)
                        .ToList();

                    // The set passed on holds each id and its negation. For example, ids {3, 7}
                    // become {3, 7, -3, -7}, and Union drops repeats, so id 0 appears once.
                    products = ProductFilter.FilterByTintingSystems(
                        products,
                        tintingIds.Union(tintingIds.Select(i => i * -1)));
                }

                if (query.ColorCollection != null)
                {
                    products = ProductFilter.FilterByColorCollection(products, query.ColorCollection);
                }

                if (query.ProductId != null)
                {
                    products = products.Where(p => p.ProductId == query.ProductId.Value);
                }

                if (!string.IsNullOrEmpty(query.ProductSearchName))
                {
                    products = ProductFilter.FilterByName(products, query.ProductSearchName);
                }

                if (query.Color != null)
                {
                    // Applied last and only when a color is given; it passes the brand, the color
                    // collection and the color id together.
                    products = ProductFilter.FilterByRecipeAvailabiltyAndInShopCalculation(
                        products,
                        query.Brand.Brand,
                        query.ColorCollection,
                        query.Color.ColorId);
                }

                // Nothing is sent to the database until here, so all filters above become one
                // query.
                return products.ToList();
            }
        }
    }
}
