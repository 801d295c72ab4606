/*
 * Builds export rows for customer color collections. Each stored customer-color link becomes one
 * GetCustomerColorCollectionExportInfo carrying its collection, color, color names, product and
 * customer.
 */
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts.Models;
using System.Data.Entity;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetCustomerColorCollectionExportInfoQueryHandler : QueryHandler<UserDbContext, GetCustomerColorCollectionExportInfoQuery, IList<GetCustomerColorCollectionExportInfo>>
    {        
        public GetCustomerColorCollectionExportInfoQueryHandler(IContextFactory<UserDbContext> dbContextFactory) : base(dbContextFactory)
        {            
        }
       
        /// <summary>
        /// No filter is applied, so every row in CustomerColorCollectionColors yields one result.
        /// For example, a color linked to three customers gives three results that share the same
        /// ColorCollectionColor. The Select projection is translated into the database query and
        /// materialises the navigations it names when ToList runs.
        /// </summary>
        protected override IList<GetCustomerColorCollectionExportInfo> HandleInternal(UserDbContext context, GetCustomerColorCollectionExportInfoQuery query)
        {
            return context.CustomerColorCollectionColors
                .Include(x => x.ColorCollectionColor)
                .Include(x => x.ColorCollectionColor.ColorCollectionColorNames)
                .Select(x => new GetCustomerColorCollectionExportInfo
                {                        
                    ColorCollection = x.ColorCollectionColor.ColorCollection,
                    ColorCollectionColorNames = x.ColorCollectionColor.ColorCollectionColorNames,
                    Product = x.Product,
                    Customer = x.Customer,
                    ColorCollectionColor = x.ColorCollectionColor
                }).ToList();
        }
    }
}
