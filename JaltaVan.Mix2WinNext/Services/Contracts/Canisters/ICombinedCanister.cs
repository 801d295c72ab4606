using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Models.Shared.Udcp;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Canisters
{
    /// <summary>
    /// Combined CfgCanisterColorant from DB and the Udcp Canister.
    /// </summary>
    public interface ICombinedCanister
    {
        /// <summary>
        /// Gets the cfg canister colorant.
        /// </summary>
        /// <value>
        /// The cfg canister colorant.
        /// </value>
        CfgCanisterColorant CanisterColorant { get; }

        /// <summary>
        /// Gets the udcp canister.
        /// </summary>
        /// <value>
        /// The udcp canister.
        /// </value>
        IUdcpCanister UdcpCanister { get; }

        /// <summary>
        /// Notification flag for empty canister
        /// </summary>
        bool RefillNotification { get; set; }

        /// <summary>
        /// Unlike CanisterColorant and UdcpCanister, BottleSize and RefillNotification are
        /// settable, so they can change after the pair is combined. No unit is stated for
        /// BottleSize.
        /// </summary>
        double BottleSize { get; set; }
    }
}
