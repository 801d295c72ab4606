using System;

namespace JaltaVan.Mix2WinNext.Services.Udcp.Exceptions
{
    /// <summary>
    /// Raised when the UDCP service cannot talk to the dispenser driver.
    /// </summary>
    public class UdcpServiceException : Exception
    {
        /// <summary>
        /// The inner exception is optional. Without one, the message alone describes the failure.
        /// </summary>
        public UdcpServiceException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
