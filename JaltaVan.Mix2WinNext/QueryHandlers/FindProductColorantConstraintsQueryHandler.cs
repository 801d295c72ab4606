using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    ///     Find a product's colorant constraints
    /// </summary>
    public class FindProductColorantConstraintsQueryHandler :
        AsyncContextQueryHandler<BrandDbContext, FindProductColorantConstraintsQuery, List<ProductColorantConstraint>>
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="FindProductColorantConstraintsQueryHandler"/> class.
        /// </summary>
        /// <param name="brandDbFactory">The brand database factory.</param>
        public FindProductColorantConstraintsQueryHandler(
            IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        /// <summary>
        /// Handles the input query and async
        /// </summary>
        /// <param name="context">The brand database context.</param>
        /// <param name="query">The input query.</param>
        /// <returns>
        /// The output result.
        /// </returns>
        protected override async Task<List<ProductColorantConstraint>> HandleInternalAsync(
            BrandDbContext context,
            FindProductColorantConstraintsQuery query)
        {
            // The base HandleAsync already rejects null. This check also covers direct calls from
            // derived handlers.
            query.ThrowArgumentNullIfNull(nameof(query));
            // When the product has no constraints the result is an empty list, never null. Rows
            // are untracked because the context is disposed right after this returns.
            return await context.ProductColorantConstraints.AsNoTracking()
                                .Where(e => e.ProductId == query.ProductId).ToListAsync().ConfigureAwait(false);
        }
    }
}
