/*
 * Loads delivery–customer rows from the user database, narrowed by the optional criteria in the
 * query, and returns them newest first with their delivery details, customer, signature,
 * recoverable and leftover data. Filters are stacked onto a single IQueryable before one database
 * round trip. A row cap applies only in one case; every other query runs uncapped with a longer
 * command timeout. Once the rows are loaded, signing users are read from a separate main database
 * context and attached in memory. Each can size's brand list is then trimmed to the delivery's own
 * brand.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts.Queries.Deliveries;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// The base class supplies the UserDbContext for the delivery query; users come from a second,
    /// main database.
    /// </summary>
    public class FindDeliveriesQueryHandler :
        AsyncContextQueryHandler<UserDbContext, FindOrderDeliveriesQuery, List<OrderDeliveryCustomer>>
    {
        /// <summary>
        /// Used only to open a short-lived main database context for the user lookup, disposed
        /// before the method returns.
        /// </summary>
        private readonly IContextFactory<MainDbContext> _mainDbContextFactory;

        public FindDeliveriesQueryHandler(IContextFactory<UserDbContext> userDbContextFactory,
            IContextFactory<MainDbContext> mainDbContextFactory)
            : base(userDbContextFactory)
        {
            _mainDbContextFactory = mainDbContextFactory;
        }

        protected override async Task<List<OrderDeliveryCustomer>> HandleInternalAsync(UserDbContext context, FindOrderDeliveriesQuery parameters)
        {
            // Runs before any property of parameters is read by the filters below.
            parameters.ThrowArgumentNullIfNull(nameof(parameters));

            // Building the query
            var databaseQuery = context.OrderDeliveryCustomers.Include(d => d.Delivery)
                .Include(d => d.Delivery.CanSize)
                .Include(d => d.Delivery.CanSize.Unit)
                .Include(d => d.Delivery.CanSize.BrandCansizes)
                .Include(d => d.Delivery.DeliveredColorants)
                .Include(d => d.Customer)                
                .Include(d => d.Delivery.DeliverySignature)
                .Include(d => d.Delivery.Recoverable)
                .Include(d => d.Delivery.LeftOver);

            // Reflectance both widens the includes and narrows the rows, so deliveries without
            // reflectance are dropped rather than returned with an empty value.
            if (parameters.IncludeReflectance)
            {
                databaseQuery = databaseQuery.Include(d => d.Delivery.DeliveryReflectance).
                    Include(d => d.Delivery.DeliveryReflectance.Reflectance);
                databaseQuery = databaseQuery.Where(d => d.Delivery.DeliveryReflectance != null);
            }

            // Undated deliveries are always excluded. The ordering is set before the later Where
            // calls, which still compose into the same SQL, so Take later keeps the newest rows.
            databaseQuery = databaseQuery.AsNoTracking()
                .Where(x => x.Delivery.DeliveryDate != null)
                .OrderByDescending(odc => odc.Delivery.DeliveryDate);

            if (parameters.From.HasValue)
            {
                var fromDate = parameters.From.Value;
                // Both date bounds are inclusive; with From and To set to the same instant, only
                // deliveries at exactly that time remain.
                databaseQuery = databaseQuery.Where(d => d.Delivery.DeliveryDate >= fromDate);
            }

            if (parameters.To.HasValue)
            {
                var toDate = parameters.To.Value;
                databaseQuery = databaseQuery.Where(d => d.Delivery.DeliveryDate <= toDate);
            }

            if (parameters.FromDeliveryId.HasValue)
            {
                var fromDeliveryId = parameters.FromDeliveryId.Value;
                // Inclusive lower bound on the delivery id; it can be combined with the exact
                // DeliveryId filter below, and both must then hold.
                databaseQuery = databaseQuery.Where(d => d.Delivery.DeliveryId >= fromDeliveryId);
            }

            if (parameters.DeliveryId.HasValue)
            {
                var deliveryId = parameters.DeliveryId.Value;
                // Compares the join row's own DeliveryId, not Delivery.DeliveryId.
                databaseQuery = databaseQuery.Where(d => d.DeliveryId == deliveryId);
            }

            if (!string.IsNullOrWhiteSpace(parameters.CustomerName))
            {
                // Substring match that succeeds when either the customer name or the official name
                // contains the text.
                databaseQuery = databaseQuery.Where(d =>
                    d.Customer.Name.Contains(parameters.CustomerName)
                    || d.Customer.OfficialName.Contains(parameters.CustomerName));
            }

            if (!string.IsNullOrWhiteSpace(parameters.ProductName))
            {
                databaseQuery = databaseQuery.Where(d => d.Delivery.ProductDisplayName.Contains(parameters.ProductName));
            }

            if (!string.IsNullOrWhiteSpace(parameters.ColorName))
            {
                // The color text may match the color name or either color number.
                databaseQuery = databaseQuery.Where(d => d.Delivery.ColorName.Contains(parameters.ColorName) 
                    || d.Delivery.ColorNumber1.Contains(parameters.ColorName) 
                    || d.Delivery.ColorNumber2.Contains(parameters.ColorName));
            }

            // Only Recoverables and LeftOvers add a condition; other filter types leave the query
            // as it is here.
            switch (parameters.DeliveryFilterType)
            {
                case DeliveryFilterType.Recoverables:
                    databaseQuery = databaseQuery.Where(d => d.Delivery.Recoverable != null);
                    break;
                case DeliveryFilterType.LeftOvers:
                    databaseQuery = databaseQuery.Where(d => d.Delivery.LeftOver != null);
                    break;
            }

            List<OrderDeliveryCustomer> resultList;
            // The cap needs both the Deliveries type and a limit; with a limit of 50, the 50
            // newest dated rows are fetched.
            if (parameters.DeliveryFilterType == DeliveryFilterType.Deliveries && parameters.MaxNrOfRecordsLimit.HasValue)
            {
                var numberOfRecords = parameters.MaxNrOfRecordsLimit.Value;
                resultList = await databaseQuery.Take(numberOfRecords).ToListAsync().ConfigureAwait(false);
            }
            else
            {
                ((IObjectContextAdapter)context).ObjectContext.CommandTimeout = 10 * 60;
                // The command timeout on the shared context was raised just above to 600 seconds
                // (10 * 60) for this uncapped fetch.
                resultList = await databaseQuery.ToListAsync().ConfigureAwait(false);
            }

            // Super slow but necessary in order to retrieve the user names.
            var deliveriesWithSignatures = resultList.Where(ds => ds.Delivery.DeliverySignature != null);

            // The main context is disposed right after users are attached, so no main database
            // connection outlives this block.
            using (var mainContext = _mainDbContextFactory.Create())
            {
                // The same user id can appear more than once; Contains becomes a single IN query,
                // so each user is read once.
                var userIds = deliveriesWithSignatures.Select(ds => ds.Delivery.DeliverySignature.UserId).ToList();
                var users = await
                    mainContext.Users.Where(u => userIds.Contains(u.UserId)).ToListAsync().ConfigureAwait(false);

                // A signature gets null as its User when no main database user has its UserId.
                foreach (var delivery in resultList.Where(ds => ds.Delivery.DeliverySignature != null))
                {
                    delivery.Delivery.DeliverySignature.User =
                        users.FirstOrDefault(u => u.UserId == delivery.Delivery.DeliverySignature.UserId);
                }
            }            

            // This is a filter to avoid sending can sizes of all brands. 

            foreach (var delivery in resultList)
            {
                // Replaces the loaded brand can sizes with only those for the delivery's brand.
                // Because of AsNoTracking, this changes only the returned objects.
                delivery.Delivery.CanSize.BrandCansizes = delivery.Delivery.CanSize.BrandCansizes.Where(bc => bc.BrandId == delivery.Delivery.BrandId).ToList();
            }
            // Ordered by delivery date, newest first.
            return resultList;
        }
    }
}
