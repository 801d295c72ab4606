/*
 * Asynchronously reads one colour collection colour's name of a given name type, querying
 * ColorCollectionColorNames through the context cast to BrandDbContext. The query's
 * ColorNameTypeId is cast to int for the comparison. SingleOrDefaultAsync returns null when
 * nothing matches and throws when more than one row matches.
 */
using System.Data.Entity;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetColorCollectionColorNameQueryHandler : AsyncContextQueryHandler<UserDbContext, GetColorCollectionColorNameQuery, ColorCollectionColorName>
    {
        public GetColorCollectionColorNameQueryHandler(IContextFactory<UserDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        protected override Task<ColorCollectionColorName> HandleInternalAsync(UserDbContext context, GetColorCollectionColorNameQuery query)
        {
            return ((BrandDbContext)context).ColorCollectionColorNames.SingleOrDefaultAsync(cccn => cccn.ColorCollectionColorId == query.ColorCollectionColorId && cccn.ColorNameTypeId == (int)query.ColorNameTypeId);
        }
    }
}
