/*
 * Finds the can sizes offered for one base paint of a product, picked by product id and base paint
 * name within that product's brand. When a customer is given, only base paints that appear among
 * that customer's color collection colors qualify. If no base paint matches, an empty list is
 * returned.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Mix2WinNext.Database.Brand.Entities;
    using Mix2WinNext.DataAccessLayer.UserDb;
    using Mix2WinNext.Factories.Contracts;
    using Queries.Contracts;

    public class FindOwnColorsCansizesQueryHandler : QueryHandler<UserDbContext, FindOwnColorsCansizesQuery, IList<ProductBasepaintCansize>>
    {
        public FindOwnColorsCansizesQueryHandler(IContextFactory<UserDbContext> userDbFactory)
            : base(userDbFactory)
        {
        }

        protected override IList<ProductBasepaintCansize> HandleInternal(UserDbContext context, FindOwnColorsCansizesQuery query)
        {
            // This stays a deferred query and is only used as a subquery when CustomerId has a
            // value.
            var availableBasePaints = context.CustomerColorCollectionColors.Where(cccc => cccc.CustomerId == query.CustomerId).Select(cccc => cccc.ProductBasepaintId);
            // Units and brand can sizes are loaded eagerly, so callers can read them from the
            // returned can sizes.
            var availableProductBasePaints = context.ProductBasepaints.Include(pb => pb.ProductBasepaintCansizes.Select(pbc => pbc.Cansize.Unit)).Include(pb => pb.ProductBasepaintCansizes.Select(pbc => pbc.Cansize.BrandCansizes)).AsQueryable();

            availableProductBasePaints = availableProductBasePaints.Where(pb => pb.Product.BrandId == query.Product.BrandId);

            if (query.CustomerId.HasValue)
            {
                availableProductBasePaints = availableProductBasePaints.Where(pb => availableBasePaints.Contains(pb.ProductBasepaintId));
            }

            var productBasepaint = availableProductBasePaints.FirstOrDefault(pb => pb.ProductId == query.Product.ProductId && pb.Name == query.BasePaint);

            return productBasepaint == null ? new List<ProductBasepaintCansize>() : productBasepaint.ProductBasepaintCansizes.ToList();
        }
    }
}
