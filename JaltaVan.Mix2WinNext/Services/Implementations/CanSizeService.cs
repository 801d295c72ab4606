/*
 * Hands each can size lookup to the query handler injected for that query type and returns the
 * handler's result unchanged. The three GetCanSizes overloads are chosen at compile time by the
 * type of query passed in. A new lookup therefore needs a handler field, a constructor parameter
 * and an overload added together.
 */
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Models.Shared.Basepaints;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts.Cansizes;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class CanSizeService : ICanSizeService
    {
        private readonly IQueryHandler<FindCansizeByIdQuery, Cansize> _findCansizeByIdQueryHandler;
        private readonly IQueryHandler<FindCansizesQuery, IList<ProductBasepaintCansize>> _findCansizesQueryHandler;
        private readonly IQueryHandler<FindOwnColorsCansizesQuery, IList<ProductBasepaintCansize>> _findOwnColorsCansizesQueryHandler;
        private readonly IQueryHandler<FindCansizesWithBasepaintsQuery, IList<CansizeWithBasePaints>> _findCansizesWithBasepaintsQueryHandler;

        /// <summary>
        /// Parameters come in a different order than the fields, so each argument must be matched
        /// to its field by type; keep those pairings if the parameter list is reordered.
        /// </summary>
        public CanSizeService(IQueryHandler<FindCansizesQuery, IList<ProductBasepaintCansize>> findCansizesQueryHandler, IQueryHandler<FindCansizesWithBasepaintsQuery, IList<CansizeWithBasePaints>> findCansizesWithBasepaintsQueryHandler, IQueryHandler<FindOwnColorsCansizesQuery, IList<ProductBasepaintCansize>> findOwnColorsCansizesQueryHandler, IQueryHandler<FindCansizeByIdQuery, Cansize> findCansizeByIdQueryHandler)
        {
            _findCansizesQueryHandler = findCansizesQueryHandler;
            _findOwnColorsCansizesQueryHandler = findOwnColorsCansizesQueryHandler;
            _findCansizeByIdQueryHandler = findCansizeByIdQueryHandler;
            _findCansizesWithBasepaintsQueryHandler = findCansizesWithBasepaintsQueryHandler;
        }

        public Cansize GetCansizeById(FindCansizeByIdQuery query)
        {
            // There is no null check or caching here, so null handling is left to the handler.
            var cansize = _findCansizeByIdQueryHandler.Handle(query);
            return cansize;
        }

        public IList<ProductBasepaintCansize> GetCanSizes(FindCansizesQuery query)
        {
            var cansizes = _findCansizesQueryHandler.Handle(query);
            return cansizes;
        }

        public IList<CansizeWithBasePaints> GetCanSizes(FindCansizesWithBasepaintsQuery query)
        {
            var cansizes = _findCansizesWithBasepaintsQueryHandler.Handle(query);
            return cansizes;
        }

        /// <summary>
        /// Own-colors sizes come from a separate handler but share the ProductBasepaintCansize
        /// result type with FindCansizesQuery.
        /// </summary>
        public IList<ProductBasepaintCansize> GetCanSizes(FindOwnColorsCansizesQuery query)
        {
            var cansizes = _findOwnColorsCansizesQueryHandler.Handle(query);
            return cansizes;
        }
    }
}
