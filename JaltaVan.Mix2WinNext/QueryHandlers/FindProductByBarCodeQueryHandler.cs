namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Data.Entity;
    using System.Linq;

    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    /// <summary>
    /// Query handler which retrieves a specific product by the barcode of its basepaint 
    /// which in turn is included as a cansize connected to a product
    /// </summary>
    public class FindProductByBarCodeQueryHandler : BrandQueryHandler<FindProductByBarCodeQuery, ProductBasepaintCansize>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FindProductByBarCodeQueryHandler"/> class.
        /// </summary>
        /// <param name="brandDbFactory">
        /// The brand Db Factory.
        /// </param>
        public FindProductByBarCodeQueryHandler(IContextFactory<BrandDbContext> brandDbFactory)
            : base(brandDbFactory)
        {
        }

        /// <summary>
        /// Gets the information defined in the query.
        /// </summary>
        /// <param name="query">
        /// The query request.
        /// </param>
        /// <returns>
        /// The result of the <see cref="FindProductByBarCodeQuery"/> query.
        /// </returns>
        public override ProductBasepaintCansize Handle(FindProductByBarCodeQuery query)
        {
            query.ThrowArgumentNullIfNull("query");

            // Navigations used by callers are Included here because the context is disposed on
            // return.
            using (BrandDbContext context = this.DbContextFactory.Create(query.Brand.MainBrand.DatabaseName))
            {
                // Returns null when no cansize has this barcode. If several share it, which one
                // comes back is not fixed, since there is no ordering.
                return context.ProductBasepaintCansizes
                              .Include(pbc => pbc.ProductBasepaint.Product.TintingSystem.Shotsize.Unit)
                              .Include(pbc => pbc.Cansize.Unit)
                              .Include(pbc => pbc.Cansize.BrandCansizes)
                              .FirstOrDefault(e => e.Barcode == query.Barcode);
            }
        }
    }
}
