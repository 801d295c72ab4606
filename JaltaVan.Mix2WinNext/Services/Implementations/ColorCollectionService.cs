/*
 * Exposes colour-collection lookups and a preferred-state change as tasks, with no state beyond
 * the injected handlers. Each read method passes its query to exactly one handler and runs that
 * handler's synchronous Handle on a thread-pool task through Task.Run, so the caller's thread is
 * not blocked. The change method works differently: inside one background task it first awaits the
 * own-colours sync for the command's brand, and only then runs the preferred-state command
 * handler.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;    
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts.Models;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.OwnColors;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class ColorCollectionService : IColorCollectionService
    {
        private readonly IQueryHandler<FindColorCollectionsQuery, IList<BrandColorCollection>> _findColorCollectionsQueryHandler;   
        private readonly IQueryHandler<FindOwnColorCollectionsQuery, IList<BrandColorCollection>> _findOwnColorCollectionsQueryHandler;
        private readonly IQueryHandler<GetCustomerColorCollectionColorQuery, CustomerColorCollectionColor> _findCustomerColorQuery;
        private readonly IQueryHandler<GetCustomerColorCollectionExportInfoQuery, IList<GetCustomerColorCollectionExportInfo>> _findCustomerColorCollectionExportInfoQuery;
        private readonly ICommandHandler<SetColorCollectionPreferredStateCommand> _setPreferredColorCollectionCommandHandler;
        private readonly IOwnColorsService _ownColorService;

        /// <summary>
        /// The constructor only stores the dependencies and does not check them. A null handler
        /// would therefore surface as an exception inside the returned task the first time its
        /// method is called.
        /// </summary>
        public ColorCollectionService(
            IQueryHandler<FindColorCollectionsQuery, IList<BrandColorCollection>> findColorCollectionsQueryHandler,
            IQueryHandler<FindOwnColorCollectionsQuery, IList<BrandColorCollection>> findOwnColorCollectionsQueryHandler,
            IQueryHandler<GetCustomerColorCollectionColorQuery, CustomerColorCollectionColor> findCustomerColorQuery,
            IQueryHandler<GetCustomerColorCollectionExportInfoQuery, IList<GetCustomerColorCollectionExportInfo>> findCustomerColorCollectionExportInfoQuery,
            ICommandHandler<SetColorCollectionPreferredStateCommand> setPreferredColorCollectionCommandHandler,
            IOwnColorsService ownColorService)
        {
            _findColorCollectionsQueryHandler = findColorCollectionsQueryHandler;
            _findOwnColorCollectionsQueryHandler = findOwnColorCollectionsQueryHandler;
            _findCustomerColorQuery = findCustomerColorQuery;
            _findCustomerColorCollectionExportInfoQuery = findCustomerColorCollectionExportInfoQuery;
            _setPreferredColorCollectionCommandHandler = setPreferredColorCollectionCommandHandler;
            _ownColorService = ownColorService;
        }

        /// <summary>
        /// Two overloads share this name and are told apart only by the query type. The compiler
        /// picks one at the call site, so a FindColorCollectionsQuery always reaches the general
        /// collection handler.
        /// </summary>
        public Task<IList<BrandColorCollection>> GetColorCollectionsAsync(FindColorCollectionsQuery query)
        {
            return Task.Run(() => _findColorCollectionsQueryHandler.Handle(query));
        }

        /// <summary>
        /// A FindOwnColorCollectionsQuery reaches the own-collections handler. Both overloads
        /// return the same result type, so callers switch behaviour just by passing the other query
        /// class.
        /// </summary>
        public Task<IList<BrandColorCollection>> GetColorCollectionsAsync(FindOwnColorCollectionsQuery query)
        {
            return Task.Run(() => _findOwnColorCollectionsQueryHandler.Handle(query));
        }

        public Task<CustomerColorCollectionColor> GetCustomerColorCollectionColorAsync(GetCustomerColorCollectionColorQuery query)
        {
            return Task.Run(() => _findCustomerColorQuery.Handle(query));
        }

        /// <summary>
        /// The handler returns the whole export-info list at once. This method adds nothing but the
        /// thread-pool hop.
        /// </summary>
        public Task<IList<GetCustomerColorCollectionExportInfo>> GetCustomerColorCollectionExportInfoAsync(GetCustomerColorCollectionExportInfoQuery query)
        {
            return Task.Run(() => _findCustomerColorCollectionExportInfoQuery.Handle(query));
        }

        public Task ChangePreferredStateAsync(SetColorCollectionPreferredStateCommand query)
        {
            // The async lambda makes Task.Run return a task that ends only when both steps are
            // done. If SyncAsync throws, the command handler is never reached and the returned
            // task faults with that exception. The parameter is a command object even though it is
            // named query.
            return Task.Run(async () =>
            {
                await _ownColorService.SyncAsync(query.Brand).ConfigureAwait(false); // does the sync operation even if the new state matches the old
                // The command handler runs after the sync has finished, on a pool thread because
                // of ConfigureAwait(false). Swapping these two lines would change the order in
                // which the two stores are written.
                _setPreferredColorCollectionCommandHandler.Handle(query);
            });
        }
    }
}
