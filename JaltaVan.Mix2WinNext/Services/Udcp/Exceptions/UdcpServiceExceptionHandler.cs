/*
 * Callback signature that passes a sender and the UdcpServiceException raised.
 */
namespace JaltaVan.Mix2WinNext.Services.Udcp.Exceptions
{
    public delegate void UdcpServiceExceptionHandler(object sender, UdcpServiceException ex);
}
