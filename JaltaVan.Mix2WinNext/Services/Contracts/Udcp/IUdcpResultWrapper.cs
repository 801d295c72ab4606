namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    /// <summary>
    /// Pairs a UDCP result with an input of type T, and is covariant in T.
    /// </summary>
    public interface IUdcpResultWrapper<out T>
    {
        IUdcpResult UdcpResult { get; }
        T Input { get; }
    }
}
