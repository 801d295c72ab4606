/*
 * Fetches the language list by delegating to the injected query invoker, naming only the result
 * type `List<Language>` and passing no query arguments; the invoker's task is returned unawaited.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class LanguageService : ILanguageService
    {
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;

        public LanguageService(IQueryHandlerInvoker queryHandlerInvoker)
        {
            _queryHandlerInvoker = queryHandlerInvoker;
        }

        public Task<List<Language>> GetLanguagesAsync()
        {
            return _queryHandlerInvoker.InvokeAsync<List<Language>>();
        }
    }
}
