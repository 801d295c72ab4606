/*
 * Builds a MachineState snapshot from the morning-clean service and the dispenser service. Each
 * call builds a new state object, so a caller sees the values as they were at that moment and no
 * state is kept between calls.
 */
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Models;
using JaltaVan.Mix2WinNext.Services.Contracts.MorningClean;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;
using JaltaVan.Mix2WinNext.Services.Udcp;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class MachineStatusService : IMachineStatusService
    {
        private readonly IMorningCleanService _morningCleanService;
        private readonly IDispenserService _dispenserService;

        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "Reviewed. Suppression is OK here.")]
        public MachineStatusService(IMorningCleanService morningCleanService,
                                    IDispenserService dispenserService)
        {
            _morningCleanService = morningCleanService;
            _dispenserService = dispenserService;
        }

        public async Task<MachineState> GetMachineStateAsync()
        {
            var state = new MachineState();
            // The morning-clean check is awaited before the UDCP properties are read.
            // ConfigureAwait(false) lets the rest of the method continue off the caller's
            // synchronization context.
            state.MorningCleanCompleted = !await _morningCleanService.MorningCleanNeededAsync().ConfigureAwait(false);
            // The dispenser service is cast to IUdcpService to read its refill flag and status. An
            // explicit cast like this throws InvalidCastException if the injected dispenser does
            // not implement that interface.
            state.AllCanistersFilled = !((IUdcpService)_dispenserService).CanisterRefillNeeded;
            state.UdcpInitialized = ((IUdcpService)_dispenserService).Status == UdcpServiceStatus.Initialized;
            return state;
        }
    }
}
