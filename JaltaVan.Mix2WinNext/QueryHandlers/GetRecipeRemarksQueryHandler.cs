/*
 * Loads the remarks linked to one recipe and base paint from the main brand's database as
 * untracked entities, with each remark's names included, ordered by the link rows' display order.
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

    public class GetRecipeRemarksQueryHandler : BrandQueryHandler<GetRecipeRemarksQuery, IList<Remark>>
    {
        public GetRecipeRemarksQueryHandler(IContextFactory<BrandDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        public override IList<Remark> Handle(GetRecipeRemarksQuery query)
        {
            query.ThrowArgumentNullIfNull(nameof(query));

            using var dbContext = this.DbContextFactory.Create(query.Brand.MainBrand.DatabaseName);

            // Filtering and ordering run in SQL on the link rows; the first ToList brings those
            // rows into memory, so the Select to Remark keeps the included RemarkNames and the
            // display order. An empty match yields an empty list.
            var recipeRemarks = dbContext
                .RecipeRemarks
                .AsNoTracking()
                .Include(rr => rr.Remark.RemarkNames)
                .Where(rr => rr.RecipeId == query.RecipeId
                          && rr.ProductBasepaintId == query.ProductBasepaintId)
                .OrderBy(cccr => cccr.DisplayOrder)
                .ToList()
                .Select(rr => rr.Remark).ToList();

            return recipeRemarks;
        }
    }
}
