/*
 * Event data wrapping one received IUdcpResult, read-only after construction.
 */
using System;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.EventArgs
{
    public class UdcpResultReceivedEventArgs : System.EventArgs
    {
        public IUdcpResult Result { get; }

        public UdcpResultReceivedEventArgs(IUdcpResult result)
        {
            Result = result;
        }
    }
}
