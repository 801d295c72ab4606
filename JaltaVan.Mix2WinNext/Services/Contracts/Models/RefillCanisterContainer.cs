/*
 * Concrete refill request. The constructor fills in the canister, volume and add flag, which stay
 * read-only, while the code string can be changed later.
 */
using JaltaVan.Mix2WinNext.Services.Contracts.Canisters;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Models
{
    public class RefillCanisterContainer : IRefillCanisterContainer
    {
        public RefillCanisterContainer(ICombinedCanister combinedCanister, int volume, bool add, string antiCounterfitCode)
        {
            CombinedCanister = combinedCanister;
            Volume = volume;
            Add = add;
            AntiCounterfitCode = antiCounterfitCode;
        }

        public ICombinedCanister CombinedCanister { get; }

        public int Volume { get; }
        public bool Add { get; }

        /// <summary>
        /// The only settable member, as IRefillCanisterContainer declares it.
        /// </summary>
        public string AntiCounterfitCode { get; set; }
    }
}
