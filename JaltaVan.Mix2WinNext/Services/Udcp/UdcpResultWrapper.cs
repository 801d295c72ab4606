/*
 * Pairs a UDCP result with the input value of type T it came from; both are set only in the
 * constructor.
 */
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class UdcpResultWrapper<T> : IUdcpResultWrapper<T>
    {
        public IUdcpResult UdcpResult { get; }

        public T Input { get; }

        public UdcpResultWrapper(IUdcpResult result, T input)
        {
            UdcpResult = result;
            Input = input;
        }
    }
}
