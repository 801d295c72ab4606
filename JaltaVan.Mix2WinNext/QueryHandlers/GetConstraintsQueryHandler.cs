/*
 * Builds an IConstraintsHelper for one product base paint from two sets of rules in the brand
 * database. Per-colorant limits from ProductBasepaintConstraints either disable a colorant or give
 * it a percentage range. ProductColorantConstraints are grouped by colorant set and passed on as
 * disabled combinations. The product's tinting system, with its units and shot size, is loaded
 * first because the helper is constructed from it.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts.Constraints;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetConstraintsQueryHandler : AsyncContextQueryHandler<BrandDbContext, FindConstraintsQuery, IConstraintsHelper>
    {
        private readonly IContextFactory<BrandDbContext> _brandDbFactory;

        public GetConstraintsQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
            _brandDbFactory = brandDbFactory;
        }

        protected override async Task<IConstraintsHelper> HandleInternalAsync(BrandDbContext context, FindConstraintsQuery query)
        {
            // Only the query is built here; it runs when the foreach below enumerates it.
            IQueryable<ProductBasepaintConstraint> constraints =
                context.ProductBasepaintConstraints.Include(e => e.ProductBasepaint.Product)
                    .Where(
                        e => e.ProductId == query.ProductBasePaint.ProductId &&
                             e.ProductBasepaintId == query.ProductBasePaint.ProductBasepaintId && e.ProductBasepaint.Product.BrandId == query.Product.BrandId);

            Product product = await context
                .Products
                .Include(e => e.TintingSystem.Shotsize.Unit)
                .Include(e => e.TintingSystem.Unit)
                .FirstOrDefaultAsync(e => e.ProductId == query.ProductBasePaint.ProductId && e.BrandId == query.Product.BrandId)
                .ConfigureAwait(false);

            // The helper also receives the query's MaxColorants limit.
            var result = new ConstraintsHelper(query.ProductBasePaint, product.TintingSystem, query.MaxColorants);

            foreach (ProductBasepaintConstraint productBasepaintConstraint in constraints)
            {
                // A row with neither a minimum nor a maximum means the colorant may not be used at
                // all.
                if (productBasepaintConstraint.MinColorantPercentage == null && productBasepaintConstraint.MaxColorantPercentage == null)
                {
                    result.AddDisabledColorant(productBasepaintConstraint.ColorantId);
                    continue;
                }

                // A missing bound takes its open end: min null and max 40 gives 0 to 40, and min 5
                // with max null gives 5 to 100.
                double minValue = productBasepaintConstraint.MinColorantPercentage.GetValueOrDefault();
                double maxValue = productBasepaintConstraint.MaxColorantPercentage ?? 100.0;

                result.AddColorantLevelContraints(productBasepaintConstraint.ColorantId, minValue, maxValue);
            }

            IQueryable<ProductColorantConstraint> productColorantConstraints =
                context.ProductColorantConstraints.Where(
                    e => e.ProductId == query.ProductBasePaint.ProductId && e.ProductBasepaintId == query.ProductBasePaint.ProductBasepaintId);

            // Rows are grouped by ColorantSetId: rows (set 1, colorant 3), (set 1, colorant 7) and
            // (set 2, colorant 3) give {1: [3, 7], 2: [3]}.
            var combinations = new Dictionary<int, List<int>>();
            foreach (ProductColorantConstraint productColorantConstraint in productColorantConstraints)
            {
                int colorantSetId = productColorantConstraint.ColorantSetId;
                if (!combinations.ContainsKey(colorantSetId))
                {
                    combinations[colorantSetId] = new List<int>();
                }

                combinations[colorantSetId].Add(productColorantConstraint.ColorantId);
            }

            result.DisableColorantCombinations(combinations);

            return result;
        }
    }
}
