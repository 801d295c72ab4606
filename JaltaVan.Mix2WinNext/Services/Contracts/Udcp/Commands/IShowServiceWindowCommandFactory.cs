/*
 * Creates a command that shows the service window, given a password.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Commands
{
    public interface IShowServiceWindowCommandFactory
    {
        IShowServiceWindowCommand Create(string password);
    }
}
