/*
 * Contract for the mapping between dispenser canisters and colorants. It offers reads, single and
 * bulk writes, a check for missing colorants and a query for colorant usage.
 */
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    public interface ICanisterColorantService
    {
        IList<CfgCanisterColorant> GetCanisterColorants();
        /// <summary>
        /// Returns a list, so one colorant id may map to several canisters, while a canister number
        /// yields a single entry.
        /// </summary>
        IList<CfgCanisterColorant> GetCanisterColorantsByColorantId(int id);
        CfgCanisterColorant GetCanisterColorantByCanisterId(int nr);
        void UpdateCanisterColorant(CfgCanisterColorant canisterColorant);
        void AddOrUpdateCanisterColorantMapping(IList<CfgCanisterColorant> canisterColorants);
        /// <summary>
        /// Reduces the given colorants to the ones reported as missing and returns them as a list.
        /// </summary>
        IList<DispenseColorant> GetMissingColorants(IEnumerable<DispenseColorant> colorants);
        IList<ColorantUsage> FindCanisterColorants(FindCanisterColorantsQuery findCanisterColorantsQuery);
    }
}
