/*
 * Lists tinting system combinations limited by a maximum number of colorants and a maximum
 * canister id.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Collections.Generic;
    using Entities.Main;

    public interface ITintingSystemCombiService
    {
        IList<TintingSystemCombi> GetTintingSystemCombis(int maxNrOfColorants, int maxCanisterId);
    }
}
