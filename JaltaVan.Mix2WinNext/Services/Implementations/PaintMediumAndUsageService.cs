/*
 * Passes paint-medium and paint-usage lookups to two injected synchronous query handlers. The
 * lists come back unchanged, and this class does no filtering or caching and keeps no state of its
 * own.
 */
using JaltaVan.Mix2WinNext.Models.Shared.Products;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class PaintMediumAndUsageService : IPaintMediumAndUsageService
    {
        private readonly IQueryHandler<FindProductSpecificationQuery, List<PaintMedium>> _findPaintMediumsQueryHandler;
        private readonly IQueryHandler<FindPaintUsageQuery, List<PaintUse>> _findPaintUsageQueryHandler;

        public PaintMediumAndUsageService(IQueryHandler<FindProductSpecificationQuery, List<PaintMedium>> findPaintMediumsQueryHandler,
                                          IQueryHandler<FindPaintUsageQuery, List<PaintUse>> findPaintUsageQueryHandler)
        {
            _findPaintMediumsQueryHandler = findPaintMediumsQueryHandler;
            _findPaintUsageQueryHandler = findPaintUsageQueryHandler;
        }

        /// <summary>
        /// Paint mediums are found with a FindProductSpecificationQuery. The handler alone decides
        /// what the list contains, including whether it is empty.
        /// </summary>
        public List<PaintMedium> FindPaintMediums(FindProductSpecificationQuery query)
        {
            return _findPaintMediumsQueryHandler.Handle(query);
        }

        public List<PaintUse> FindPaintUsage(FindPaintUsageQuery query)
        {
            return _findPaintUsageQueryHandler.Handle(query);
        }
    }
}
