/*
 * Creates a machine info command for one MachineInfoOption.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands
{
    using Enums;

    public interface IMachineInfoCommandFactory
    {
        IMachineInfoCommand Create(MachineInfoOption option);
    }
}
