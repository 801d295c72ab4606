/*
 * Shows the fill dialog for one combined canister and returns the view model result
 * asynchronously.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Services.Contracts.Canisters;
    using JaltaVan.Mix2WinNext.Services.Contracts.Models;

    public interface IFillColorantDialogService
    {
        Task<FillColorantViewModelResult> ShowFillCanisterAsync(ICombinedCanister combinedCanister);
    }
}
