/*
 * Marks the ISetCanColName command among IUdcpCommand types; adds no members.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands
{
    public interface ISetCanColNameCommand : IUdcpCommand
    {
    }
}
