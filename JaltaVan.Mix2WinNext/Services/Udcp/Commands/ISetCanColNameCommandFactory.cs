/*
 * Builds an ISetCanColNameCommand from a can id and a colorant name.
 */
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands;

namespace JaltaVan.Mix2WinNext.Services.Udcp.Commands
{
    public interface ISetCanColNameCommandFactory
    {
        ISetCanColNameCommand Create(int canId, string colorantName);
    }
}
