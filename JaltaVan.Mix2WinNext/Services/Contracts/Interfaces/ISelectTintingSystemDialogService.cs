/*
 * Shows a selection dialog and asynchronously returns a configured tinting system.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Threading.Tasks;
    using Entities.Main;

    public interface ISelectTintingSystemDialogService
    {
        Task<CfgTintingSystem> ShowSelectTintingSystemAsync();
    }
}
