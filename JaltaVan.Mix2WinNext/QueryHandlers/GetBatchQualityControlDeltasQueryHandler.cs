using System.Data.Entity;
using System.Linq;

using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Query handler that will retrieve the batch QC Deltas
    /// </summary>
    public class GetBatchQualityControlDeltasQueryHandler : QueryHandler<MainDbContext, BatchQualityControlDeltas>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetBatchQualityControlDeltasQueryHandler" /> class.
        /// </summary>
        /// <param name="mainDbContextFactory">The main database context factory.</param>
        public GetBatchQualityControlDeltasQueryHandler(IContextFactory<MainDbContext> mainDbContextFactory)
            : base(mainDbContextFactory)
        {
        }

        /// <summary>
        /// Handles the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// A <see cref="BatchQualityControlDeltas" /> instance.
        /// </returns>
        protected override BatchQualityControlDeltas HandleInternal(MainDbContext context) => context.BatchQualityControlDeltas.FirstOrDefault();
    }
}
