/*
 * Searches a brand's flattened color collection colors and returns the matches as FoundColor rows
 * sorted by color name, then number one, then number two. The filters build up one deferred query
 * in this order: customer scope, color collections, free-text search, product and calculation
 * type, then de-duplication by the ignore options. The final ToList runs the search. A record
 * limit caps the rows, while a search without a limit gets a longer command timeout instead.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Linq;
    using Mix2WinNext.Common;
    using Mix2WinNext.Database.Brand;
    using Mix2WinNext.Database.Brand.Filters.FlattenedColorCollectionColors;
    using Mix2WinNext.DataAccessLayer.UserDb;
    using Mix2WinNext.Factories.Contracts;
    using Mix2WinNext.Models.Shared.Colors;
    using Queries.Contracts;
    using QueryHandlers.Colors;

    public class FindOwnColorsQueryHandler : QueryHandler<UserDbContext, FindOwnColorsQuery, IList<FoundColor>>
    {
        public FindOwnColorsQueryHandler(IContextFactory<UserDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        protected override IList<FoundColor> HandleInternal(UserDbContext context, FindOwnColorsQuery input)
        {
            // The view is read without change tracking, because its rows are only projected here.
            var flattenedColorCollectionColors = ((BrandDbContext)context).ViewFlattenedColorCollectionColors.AsNoTracking().AsQueryable();

            if (input.CustomerId.HasValue)
            {
                // The customer's ids are loaded into memory first, so the filter below sends them
                // as a fixed list.
                var customerColorCollectionColors = context.CustomerColorCollectionColors.Where(cccc => cccc.CustomerId == input.CustomerId.Value).Select(cccc => cccc.ColorCollectionColorId).ToList();
                flattenedColorCollectionColors = flattenedColorCollectionColors.Where(e => customerColorCollectionColors.Contains(e.ColorCollectionColorId));
            }
            else
            {
                // With no customer, ids not linked to any active customer are collected and
                // excluded. Only colors held by at least one active customer remain.
                var deletedColorCollectionColorIds = flattenedColorCollectionColors.Select(fccc => fccc.ColorCollectionColorId).Except(context.CustomerColorCollectionColors.Where(cccc => cccc.Customer.Active).Select(cccc => cccc.ColorCollectionColorId)).ToList();
                flattenedColorCollectionColors = flattenedColorCollectionColors.Where(x => !deletedColorCollectionColorIds.Contains(x.ColorCollectionColorId));
            }

            if (input.ColorCollectionIds.Any())
            {
                flattenedColorCollectionColors = flattenedColorCollectionColors.Where(e => input.ColorCollectionIds.Contains(e.BrandColorCollectionId));
            }

            var strippedSearch = input.Search.RemovePunctuationMarks().ToUpper();
            // If the search is blank or whitespace after stripping, no text filter is applied.
            if (!string.IsNullOrWhiteSpace(strippedSearch))
            {
                // Color numbers are compared with the raw uppercased search, punctuation kept.
                // Names and search names are compared with the stripped text.
                flattenedColorCollectionColors = flattenedColorCollectionColors.Where(fccc => fccc.ColorName.ToUpper().Contains(strippedSearch) ||
                    fccc.ColorNameSearchName.ToUpper().Contains(strippedSearch) ||
                    fccc.ColorNumberOne.ToUpper().Contains(input.Search.ToUpper()) ||
                    fccc.ColorNumberOneSearchName.ToUpper().Contains(strippedSearch) ||
                    fccc.ColorNumberTwo.ToUpper().Contains(input.Search.ToUpper()) ||
                    fccc.ColorNumberTwoSearchName.ToUpper().Contains(strippedSearch));
            }

            // A missing product becomes an empty list for the product filter.
            var products = input.Product == null ? Enumerable.Empty<Mix2WinNext.Database.Brand.Entities.Product>() : new List<Mix2WinNext.Database.Brand.Entities.Product>() { input.Product };
            flattenedColorCollectionColors = FlattenedColorCollectionColorFilter.FilterByProducts(flattenedColorCollectionColors, input.Brand.Brand.InShopCalctypeId, products.ToList());
            flattenedColorCollectionColors = FlattenedColorCollectionColorFilter.DistinctBy(flattenedColorCollectionColors, input.ColorCollectionColorIgnoreOptions.IgnoreColorCollection, input.ColorCollectionColorIgnoreOptions.IgnoreColorNumberTwo);

            var result = flattenedColorCollectionColors.ProjectAsSearchColorDto();

            if (input.RecordLimit.HasValue)
            {
                // Ordering before Take makes the limit keep the first rows by name and numbers.
                result = result.OrderBy(ccc => ccc.ColorName).ThenBy(ccc => ccc.ColorNumberOne).ThenBy(ccc => ccc.ColorNumberTwo).Take(input.RecordLimit.Value);
            }
            else
            {
                ((IObjectContextAdapter)context).ObjectContext.CommandTimeout = 600;
            }

            // This sort orders the rows when there is no limit and keeps the same order when there
            // is one.
            return result.OrderBy(ccc => ccc.ColorName).ThenBy(ccc => ccc.ColorNumberOne).ThenBy(ccc => ccc.ColorNumberTwo).ToList();
        }
    }
}
