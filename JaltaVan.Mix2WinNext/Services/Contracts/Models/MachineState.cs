/*
 * Three settable flags: canisters filled, morning clean done and UDCP initialised.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Models
{
    public class MachineState
    {
        public bool AllCanistersFilled { get; set; }
        public bool MorningCleanCompleted { get; set; }
        public bool UdcpInitialized { get; set; }
    }
}
