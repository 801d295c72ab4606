/*
 * Looks up the can sizes offered for one named base paint of a product and returns them as a list.
 * Handle first picks the database. It uses the user context when the query's brand is marked as
 * own colors, and otherwise the brand database named by the main brand. It then loads the matching
 * base paint with its can size links, each can size's unit and its brand can sizes. It returns
 * those links, or an empty list when no base paint matches the product, tinting system and name.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using DataAccessLayer.UserDb;

    /// <summary>
    /// The find canSizes query handler.
    /// </summary>
    public class FindCansizesQueryHandler : BrandQueryHandler<FindCansizesQuery, IList<ProductBasepaintCansize>>
    {
        /// <summary>
        /// The user context factory.
        /// </summary>
        private readonly IContextFactory<UserDbContext> _userContextFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="FindCansizesQueryHandler"/> class.
        /// </summary>
        /// <param name="brandDbFactory">The brand database factory.</param>
        /// <param name="userContextFactory">The user context factory.</param>
        public FindCansizesQueryHandler(
            IContextFactory<BrandDbContext> brandDbFactory,
            IContextFactory<UserDbContext> userContextFactory)
            : base(brandDbFactory)
        {
            // Used only for brands with own colors; all other brands go through the brand database
            // factory held by the base class.
            _userContextFactory = userContextFactory;
        }

        /// <inheritdoc cref="BrandQueryHandler{TQuery,TResult}.Handle"/>
        public override IList<ProductBasepaintCansize> Handle(FindCansizesQuery query)
        {
            query.ThrowArgumentNullIfNull(nameof(query));

            var origBrand = query.Brand.IsOwnColors ? _userContextFactory.Create() : DbContextFactory.Create(query.Brand.MainBrand.DatabaseName);

            using (origBrand)
            {
                // The includes load units and brand can sizes up front, so callers can still read
                // them from the returned links after the using block has disposed the context.
                var basePaint = origBrand.ProductBasepaints.Include(e => e.ProductBasepaintCansizes.Select(pbc => pbc.Cansize.Unit))
                    .Include(e => e.ProductBasepaintCansizes.Select(pbc => pbc.Cansize.BrandCansizes))
                    .Where(e => e.Product.BrandId == query.Product.BrandId && e.Product.ProductId == query.Product.ProductId && e.Product.TintingSystemId == query.Product.TintingSystemId)
                    .FirstOrDefault(e => e.ProductId == query.Product.ProductId && e.Product.TintingSystemId == query.Product.TintingSystemId && e.Name == query.BasePaint);

                if (basePaint == null)
                {
                    return new List<ProductBasepaintCansize>();
                }

                return basePaint.ProductBasepaintCansizes.ToList();
            }
        }
    }
}
