namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class FindProductMultiKSQueryHandler : AsyncContextQueryHandler<BrandDbContext, FindProductMultiKSQuery, ProductBasepaintMultiKS>
    {
        public FindProductMultiKSQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory) { }
    }
}
