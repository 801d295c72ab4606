using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    /// Query handler to find the most recently dispensed colors on the base of specific criteria
    /// </summary>
    public class FindMostRecentDispensedColorsQueryHandler : QueryHandler<UserDbContext, FindMostRecentDispensedColorsQuery, IList<Delivery>>
    {
       
        /// <summary>
        /// The brand database context factory
        /// </summary>
        private readonly IContextFactory<BrandDbContext> _brandDbfactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="FindMostRecentDispensedColorsQueryHandler"/> class.
        /// </summary>
        /// <param name="userDbContextFactory">The user database context factory.</param>
        /// <param name="brandDbfactory">The brand database context factory</param>
        public FindMostRecentDispensedColorsQueryHandler(IContextFactory<UserDbContext> userDbContextFactory, IContextFactory<BrandDbContext> brandDbfactory)
            : base(userDbContextFactory)
        {
            this._brandDbfactory = brandDbfactory;
        }

        /// <summary>
        /// Implements the business logic of the message handler.
        /// </summary>
        /// <param name="userDbContext">The context used for searching.</param>
        /// <param name="query">The FindMostRecentDispensedColorsQuery query containing the parameters to identify the data to be retrieved.</param>
        /// <returns>
        /// The entity that has been retrieved by the query.
        /// </returns>
        protected override IList<Delivery> HandleInternal(UserDbContext userDbContext, FindMostRecentDispensedColorsQuery query)
        {
            // TruncateTime drops the time part, so a delivery at any time on StartDate counts.
            // Only deliveries with a positive ColorId are considered.
            var userDbQuery = userDbContext.Deliveries.AsNoTracking()
                .Where(d => d.BrandId == query.ExtendedBrand.Brand.BrandId && d.DeliveryDate != null && DbFunctions.TruncateTime(d.DeliveryDate.Value) >= query.StartDate && d.ColorId > 0);
            // One entry per distinct color identity. DeliveryId becomes the group's highest id,
            // while the other fields are copied from whichever row FirstOrDefault returns. Those
            // fields may therefore come from a different delivery than that id.
            var retValList = userDbQuery
                .GroupBy(d => new
                {
                    d.ColorId,
                    d.ColorCollectionId,
                    d.ColorName,
                    d.ColorNumber1,
                    d.ColorNumber2
                })
                .Select(d => new
                {
                    MaxDeliveryId = d.Max(x => x.DeliveryId),
                    Delivery = d.FirstOrDefault()
                })
                .ToList()
                .Select(d => new Delivery
                {
                    DeliveryId = d.MaxDeliveryId,
                    ColorId = d.Delivery.ColorId,
                    ColorCollectionId = d.Delivery.ColorCollectionId,
                    ColorName = d.Delivery.ColorName,
                    ColorNumber1 = d.Delivery.ColorNumber1,
                    ColorNumber2 = d.Delivery.ColorNumber2,
                    ProductId = d.Delivery.ProductId,
                    DeliveryDate = d.Delivery.DeliveryDate
                }).ToList();

            using (var brandDbContext = this._brandDbfactory.Create(query.ExtendedBrand.MainBrand.DatabaseName, false))
            {
                // The product lookup runs only when a paint use or medium is given. With both
                // given, a product must carry both specification names.
                if (query.PaintUse != null || query.PaintMedium != null)
                {
                    IQueryable<Product> productQuery = brandDbContext.Products.AsQueryable();
                    if (query.PaintMedium != null)
                    {
                        productQuery = productQuery.Where(p => p.ProductSpecifications.Any(
                            ps => ps.ProductSpecificationNames.Any(psn => psn.Name == query.PaintMedium.Name)));
                    }

                    if (query.PaintUse != null)
                    {
                        productQuery = productQuery.Where(p => p.ProductSpecifications.Any(
                            ps => ps.ProductSpecificationNames.Any(psn => psn.Name == query.PaintUse.Name)));
                    }

                    // productQuery.Any runs inside an in-memory Where, so it sends one database
                    // query per remaining delivery.
                    retValList = retValList.Where(d => productQuery.Any(p => p.ProductId == d.ProductId)).ToList();
                }

                // Sorted by the group's highest delivery id before the cap. For example, ids 40,
                // 12 and 25 with a limit of 2 return 40 and 25.
                return retValList.OrderByDescending(d => d.DeliveryId).Take(query.MaximumNumberOfResults).ToList();
            }
        }
    }
}
