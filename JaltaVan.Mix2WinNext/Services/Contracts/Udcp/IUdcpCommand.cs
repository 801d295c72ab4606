/*
 * A UDCP command exposes the command block that collects its keys.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    public interface IUdcpCommand
    {
        IUdcpCommandBlock CommandBlock { get; }
    }
}
