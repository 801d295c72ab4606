/*
 * Creates a dispense command for a job, with a flag to dispense by colorant name.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands
{
    using Entities.Dispense;

    public interface IDispenseCommandFactory
    {
        IDispenseCommand Create(IUdcpDispenseJob dispenseJob, bool dispenseByColorantName);
    }
}
