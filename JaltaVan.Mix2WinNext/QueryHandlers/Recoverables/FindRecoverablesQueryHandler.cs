/*
 * Finds recoverables for one brand whose delivery matches the query's optional product, base
 * paint, can size and colorant conditions. Every filter is added to one IQueryable, so Entity
 * Framework runs it as a single database query. Delivery, its delivered colorants and its can size
 * unit are eagerly loaded, so callers can read them without further queries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts.Queries.Recoverables;

namespace JaltaVan.Mix2WinNext.QueryHandlers.Recoverables
{
    public class FindRecoverablesQueryHandler 
        : AsyncContextQueryHandler<UserDbContext, FindRecoverablesQuery, IReadOnlyCollection<Recoverable>>
    {
        public FindRecoverablesQueryHandler(IContextFactory<UserDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        protected override async Task<IReadOnlyCollection<Recoverable>> HandleInternalAsync(UserDbContext context, FindRecoverablesQuery query)
        {
            var queryable = context.Recoverables.Include(r => r.Delivery)
                                                .Include(r => r.Delivery.DeliveredColorants)
                                                .Include(r => r.Delivery.CanSize.Unit)
                                                .Where(r => r.Delivery.BrandId == query.Brand.BrandId);

            // Each optional filter matches either by id or by name, and either one is enough.
            if (query.Product.HasValue)
            {
                queryable = queryable.Where(r => r.Delivery.ProductId == query.Product.Value.ProductId
                                            || r.Delivery.ProductDisplayName == query.Product.Value.Name);
            }

            if (query.ProductBasePaint.HasValue)
            {
                queryable = queryable.Where(r => r.Delivery.BasepaintId == query.ProductBasePaint.Value.ProductBasepaintId
                                            || r.Delivery.BasepaintName == query.ProductBasePaint.Value.Name);
            }

            if (query.Cansize.HasValue)
            {
                // Contents count as equal within 1e-15, but only together with the same unit.
                queryable = queryable.Where(r => r.Delivery.CansizeId == query.Cansize.Value.CansizeId
                                             || (System.Math.Abs(r.Delivery.CanSize.Contents - query.Cansize.Value.Contents) < 0.000000000000001
                                                && r.Delivery.CanSize.UnitId == query.Cansize.Value.UnitId));                
            }

            // Each colorant adds one more Where, so all of them must hold. A delivery passes a
            // colorant if it lacks it, or if the delivered amount is below the requested shots by
            // more than MinDoseAmount minus 0.00001. It also passes if the amount is within
            // ShotRoundingFraction of the shots. For example, with shots 10 and MinDoseAmount 2,
            // an amount of 7 passes because 3 is greater than 1.99999. With MinDoseAmount 1, an
            // amount of 9.5 passes only if 0.5 is below ShotRoundingFraction.
            queryable = query.Colorants.Aggregate(queryable, (current, colorant) => current.Where(r => r.Delivery.DeliveredColorants.All(dc => dc.ColorantId != colorant.ColorantId) ||
                                                                                                        (r.Delivery.DeliveredColorants.Any(dc => dc.ColorantId == colorant.ColorantId &&
                                                                                                        ((dc.ColorantAmount < colorant.Shots && colorant.Shots - dc.ColorantAmount > query.MinDoseAmount - 0.00001) ||
                                                                                                         (System.Math.Abs(dc.ColorantAmount - colorant.Shots) < query.ShotRoundingFraction))))));
            
            // The materialised list is wrapped read-only, and ConfigureAwait(false) avoids
            // resuming on the caller's context.
            return new ReadOnlyCollection<Recoverable>(await queryable.ToListAsync().ConfigureAwait(false));
        }
    }
}
