/*
 * Reports the current machine state through a single asynchronous call that returns a
 * MachineState.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Services.Contracts.Models;
    using CSharpFunctionalExtensions;

    public interface IMachineStatusService
    {
        Task<MachineState> GetMachineStateAsync();
    }
}
