/*
 * Pairs a UDCP message with an input of type T, and is covariant in T.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    public interface IUdcpMessageWrapper<out T>
    {
        IUdcpMessage UdcpMessage { get; }
        T Input { get; }
    }
}
