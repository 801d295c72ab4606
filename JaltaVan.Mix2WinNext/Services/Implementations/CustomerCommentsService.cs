/*
 * Fetches the comment for one color collection color by sending a
 * GetColorCollectionColorCommentQuery through the query handler invoker and returning its result.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    public class CustomerCommentsService : ICustomerCommentsService
    {
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;

        public CustomerCommentsService(IQueryHandlerInvoker queryHandlerInvoker)
        {
            _queryHandlerInvoker = queryHandlerInvoker;
        }

        public async Task<ColorCollectionColorComment> GetColorCollectionColorCommentAsync(int colorCollectionColorId)
        {
            // ConfigureAwait(false) lets the continuation resume on any thread instead of the
            // caller's context.
            return await _queryHandlerInvoker.InvokeAsync(new GetColorCollectionColorCommentQuery(colorCollectionColorId)).ConfigureAwait(false);
        }
    }
}
