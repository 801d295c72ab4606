/*
 * Checks a code string against a colorant id and decides whether a refill canister container may
 * be filled.
 */
using JaltaVan.Mix2WinNext.Services.Contracts.Canisters;

namespace JaltaVan.Mix2WinNext.Services.Contracts.AntiCounterfit
{
    public interface IAntiColorantCounterfitValidator
    {
        bool IsValidAntiCounterfitCode(int colorantId, string antiCounterfitCode);

        bool AllowedToFill(IRefillCanisterContainer canister);
    }
}
