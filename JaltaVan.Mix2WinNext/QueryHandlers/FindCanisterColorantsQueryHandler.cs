/*
 * Lists a dispenser's canister colorants from the main database, each with its CfgColorant loaded
 * and read without tracking. Canister id, colorant id and exact colorant name narrow the list when
 * given. When both a brand database name and a product id are supplied, that brand database
 * supplies the product's colorant ids. The list then keeps only canisters holding one of them.
 * Those ids are fetched into memory first, so each database is queried separately.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Data.Entity;

    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using System.Linq;
    using System.Collections.Generic;

    public class FindCanisterColorantQueryHandler :
        QueryHandler<MainDbContext, FindCanisterColorantsQuery, IList<CfgCanisterColorant>>
    {
        /// <summary>
        /// Used only for the product colorant filter, opening the brand database named in the
        /// query.
        /// </summary>
        private readonly IContextFactory<BrandDbContext> _brandDbContextFactory;

        public FindCanisterColorantQueryHandler(
            IContextFactory<MainDbContext> mainDbContextFactory,
            IContextFactory<BrandDbContext> brandDbContextFactory)
            : base(mainDbContextFactory)
        {
            _brandDbContextFactory = brandDbContextFactory;
        }

        protected override IList<CfgCanisterColorant> HandleInternal(
            MainDbContext context, FindCanisterColorantsQuery query)
        {
            // The dispenser id is always applied; the other criteria only narrow this set further.
            var cfgCanisterColorants = context.CfgCanisterColorants
                .AsNoTracking()
                .Include(cc => cc.CfgColorant)
                .Where(cc => cc.DispenserId == query.DispenserId);

            if (query.CanisterId != null)
            {
                cfgCanisterColorants = cfgCanisterColorants.Where(cc => cc.CanisterId == query.CanisterId.Value);
            }

            if (query.ColorantId != null)
            {
                cfgCanisterColorants = cfgCanisterColorants.Where(cc => cc.ColorantId == query.ColorantId.Value);
            }

            // Null, empty or whitespace-only names skip this filter; otherwise the name must match
            // exactly.
            if (!string.IsNullOrWhiteSpace(query.ColorantName))
            {
                cfgCanisterColorants = cfgCanisterColorants.Where(
                    cc => cc.CfgColorant.ColorantName == query.ColorantName);
            }

            // A brand database name without a product id leaves the list unchanged.
            if (!string.IsNullOrWhiteSpace(query.BrandDatabaseName))
            {
                if (query.ProductId != null)
                {
                    using (var brandContext = _brandDbContextFactory.Create(query.BrandDatabaseName))
                    {
                        // ToList runs the brand query before its context is disposed and yields a
                        // plain id list for the main-database query to use.
                        var productColorantsIds = brandContext.ProductColorants
                            .Where(pc => pc.ProductId == query.ProductId.Value)
                            .Select(pc => pc.ColorantId)
                            .ToList();

                        // If the product has no colorants in the brand database, the list is empty
                        // and so is the result.
                        cfgCanisterColorants = cfgCanisterColorants.Where(
                            cc => productColorantsIds.Contains(cc.ColorantId));
                    }
                }
            }

            // The main-database query runs here with every filter chosen above.
            return cfgCanisterColorants.ToList();
        }
    }
}
