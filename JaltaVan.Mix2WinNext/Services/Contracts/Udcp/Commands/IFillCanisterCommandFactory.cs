/*
 * Creates a fill canister command for an option and a canister; the amount defaults to 0.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands
{
    using Enums;

    public interface IFillCanisterCommandFactory
    {
        IFillCanisterCommand Create(FillCanisterOption option, int canister, int amount = 0);
    }
}
