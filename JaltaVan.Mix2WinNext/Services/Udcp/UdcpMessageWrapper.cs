/*
 * Pairs a parsed UDCP message with the input value of type T it belongs to, both fixed at
 * construction.
 */
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class UdcpMessageWrapper<T> : IUdcpMessageWrapper<T>
    {
        public IUdcpMessage UdcpMessage { get; }

        public T Input { get; }

        public UdcpMessageWrapper(IUdcpMessage result, T input)
        {
            UdcpMessage = result;
            Input = input;
        }
    }
}
