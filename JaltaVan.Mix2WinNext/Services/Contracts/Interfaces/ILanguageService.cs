/*
 * Loads languages from the main-database entities asynchronously, as a concrete List.
 */
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface ILanguageService
    {
        Task<List<Language>> GetLanguagesAsync();
    }
}
