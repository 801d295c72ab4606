/*
 * Carries one search string for a query whose result is a list of UsedAntiCounterfitCode.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Entities.User;

    public class GetUsedAntiCounterfitCodeQuery : IQuery<IList<UsedAntiCounterfitCode>>
    {
        public string Search { get; }

        public GetUsedAntiCounterfitCodeQuery(
            string search)
        {
            // The string is stored as given, including null or empty.
            Search = search;
        }
    }
}
