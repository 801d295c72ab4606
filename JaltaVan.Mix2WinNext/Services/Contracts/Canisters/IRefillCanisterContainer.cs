/*
 * A refill request made up of the combined canister, an integer volume, an add flag and a settable
 * code string.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Canisters
{
    public interface IRefillCanisterContainer
    {
        ICombinedCanister CombinedCanister { get; }

        int Volume { get; }

        bool Add { get; }

        string AntiCounterfitCode { get; set; }
    }
}
