/*
 * Creates a reset command, which is soft by default and hard when hardReset is true.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands
{
    public interface IResetCommandFactory
    {
        IResetCommand Create(bool hardReset = false);
    }
}
