/*
 * Ranks colors by total dispensed liters for one brand within a date range, optionally narrowed to
 * products carrying given paint use or medium specification names. Deliveries come from the user
 * database into memory, then the brand database supplies the product filter and the can sizes. Can
 * sizes are stored in a field that AmountInLiters reads, so they must be loaded before grouping
 * begins.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts.Models.Deliveries;
using System.Data.Entity;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class FindMostDispensedColorsQueryHandler : QueryHandler<UserDbContext, FindMostDispensedColorsQuery, IList<DeliveryWithAmount>>
    {
        private readonly IContextFactory<BrandDbContext> _brandDbfactory;
        /// <summary>
        /// Set in HandleInternal and read by AmountInLiters during the same call.
        /// </summary>
        private IList<Cansize> _cansizesForBrand;

        public FindMostDispensedColorsQueryHandler(IContextFactory<UserDbContext> userDbContextFactory,
            IContextFactory<BrandDbContext> brandDbfactory) : base(userDbContextFactory)
        {
            _brandDbfactory = brandDbfactory;
        }

        protected override IList<DeliveryWithAmount> HandleInternal(UserDbContext userDbContext, FindMostDispensedColorsQuery query)
        {
            // TruncateTime compares only the date part, so deliveries at any time on EndDate are
            // included. ColorId > 0 drops deliveries without a color. The list is materialized
            // here because later filtering and summing run in memory.
            var deliveries = userDbContext.Deliveries.AsNoTracking().Where(d =>
                d.BrandId == query.ExtendedBrand.Brand.BrandId && d.DeliveryDate != null &&
                DbFunctions.TruncateTime(d.DeliveryDate.Value) >= query.StartDate &&
                DbFunctions.TruncateTime(d.DeliveryDate.Value) <= query.EndDate && d.ColorId > 0).Select(d =>
                new
                {
                    DeliveryId = d.DeliveryId,
                    ColorId = d.ColorId,
                    ColorCollectionId = d.ColorCollectionId,
                    ColorName = d.ColorName,
                    ColorNumber1 = d.ColorNumber1,
                    ColorNumber2 = d.ColorNumber2,
                    CansizeId = d.CansizeId,
                    NumberOfCans = d.NumberOfCans,
                    ProductId = d.ProductId
                }).ToList();

            using (var brandDbContext = _brandDbfactory.Create(query.ExtendedBrand.MainBrand.DatabaseName))
            {
                // Each filter adds its own Where, so with both set a product must carry both
                // specification names.
                if (query.PaintUse != null || query.PaintMedium != null)
                {
                    var productQuery = brandDbContext.Products.AsQueryable();

                    if (query.PaintMedium != null)
                    {
                        productQuery = productQuery.Where(p => p.ProductSpecifications.Any(ps =>
                            ps.ProductSpecificationNames.Any(psn => psn.Name == query.PaintMedium.Name)));
                    }

                    if (query.PaintUse != null)
                    {
                        productQuery = productQuery.Where(p => p.ProductSpecifications.Any(ps =>
                            ps.ProductSpecificationNames.Any(psn => psn.Name == query.PaintUse.Name)));
                    }

                    // Each delivery evaluates productQuery.Any separately against the brand
                    // database.
                    deliveries = deliveries.Where(d => productQuery.Any(p => p.ProductId == d.ProductId)).ToList();
                }

                // Unit is included because AmountInLiters multiplies by its ConversionFactor.
                _cansizesForBrand = brandDbContext.Cansizes.AsNoTracking().Include(c => c.Unit).ToList();

                // Rows sharing color id, collection, name and both numbers form one group. Sum
                // skips deliveries whose can size is unknown. For example, 3 cans of 2.5 with
                // factor 1 plus 2 cans of 1 give 9.5. Only the top MaximumNumberOfResults are
                // returned.
                return deliveries.GroupBy(d => new {d.ColorId, d.ColorCollectionId, d.ColorName, d.ColorNumber1, d.ColorNumber2})
                        .Select(ed => new
                            {colorGroup = ed.FirstOrDefault(), AmountInLiters = ed.Sum(d => AmountInLiters(d.CansizeId, d.NumberOfCans))})
                        .Where(edwa => edwa.AmountInLiters.HasValue).OrderByDescending(d => d.AmountInLiters.Value)
                        .Select(edwa => new DeliveryWithAmount(edwa.colorGroup.ColorId, edwa.colorGroup.ColorCollectionId, edwa.colorGroup.ColorName,
                            edwa.colorGroup.ColorNumber1, edwa.colorGroup.ColorNumber2, edwa.AmountInLiters.Value)).Take(query.MaximumNumberOfResults).ToList();
            }
        }

        /// <summary>
        /// Computes contents × conversion factor × cans, for example 500 × 0.001 × 4 = 2.0. It
        /// returns null when no can size matches, including a null id, and SingleOrDefault throws
        /// if two can sizes share the id.
        /// </summary>
        private double? AmountInLiters(int? cansizeID, int numberOfCans)
        {
            double? amountInLiters = null;

            var cansize =  _cansizesForBrand.SingleOrDefault(c => c.CansizeId == cansizeID);
            if (cansize != null)
            {
                amountInLiters = cansize.Contents * cansize.Unit.ConversionFactor * numberOfCans;
            }

            return amountInLiters;
        }
    }
}
