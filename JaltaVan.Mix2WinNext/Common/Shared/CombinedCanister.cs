/*
 * Pairs a configured canister colorant with its IUdcpCanister counterpart as an ICombinedCanister
 * value holder. Both members of the pair are fixed at construction. The refill-notification flag
 * and bottle size stay settable afterwards, and the first constructor leaves BottleSize at 0.
 */
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Models.Shared.Udcp;
using JaltaVan.Mix2WinNext.Services.Contracts.Canisters;

namespace JaltaVan.Mix2WinNext.Common.Shared
{
    public class CombinedCanister : ICombinedCanister
    {
        public CombinedCanister(CfgCanisterColorant can1, IUdcpCanister can2, bool refillNotification = false)
        {
            CanisterColorant = can1;
            UdcpCanister = can2;
            RefillNotification = refillNotification;
        }
        public CombinedCanister(CfgCanisterColorant can1, IUdcpCanister can2, double bottleSize, bool refillNotification = false)
        {
            CanisterColorant = can1;
            UdcpCanister = can2;
            RefillNotification = refillNotification;
            BottleSize = bottleSize;
        }
        public CfgCanisterColorant CanisterColorant { get; }
        public IUdcpCanister UdcpCanister { get; }
        public bool RefillNotification { get; set;}
        public double BottleSize { get; set; }
    }
}
