using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using System;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    /// <summary>
    /// Base class for query handlers. Handles access to brand contexts only
    /// </summary>
    [Obsolete("Use AsyncBrandQueryHandler instead")]
    public abstract class BrandQueryHandler<TInput, TOutput> : IQueryHandler<TInput, TOutput>
        where TInput : IQuery<TOutput>
    {
        /// <summary>
        /// The database context factory
        /// </summary>
        protected readonly IContextFactory<BrandDbContext> DbContextFactory;

        /// <summary>
        /// Executes the specified input query.
        /// </summary>
        /// <param name="query">The input query.</param>
        /// <returns>The output result</returns>
        public abstract TOutput Handle(TInput query);

        /// <summary>
        /// Initializes a new instance of the <see cref="BrandQueryHandler{TInput, TOutput}"/> class.
        /// </summary>
        /// <param name="dbContextFactory">The database context factory.</param>
        protected BrandQueryHandler(IContextFactory<BrandDbContext> dbContextFactory)
        {
            // The factory is stored as given, without a null check. Derived handlers create their
            // own contexts from it and are responsible for disposing them. The obsolete marking
            // points new code to AsyncBrandQueryHandler.
            DbContextFactory = dbContextFactory;
        }
    }
}
