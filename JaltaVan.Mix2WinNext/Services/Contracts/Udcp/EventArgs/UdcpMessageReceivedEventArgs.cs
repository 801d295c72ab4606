/*
 * Event data wrapping one received IUdcpMessage, read-only after construction.
 */
using System;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.EventArgs
{
    public class UdcpMessageReceivedEventArgs : System.EventArgs
    {
        public IUdcpMessage Message { get; }

        public UdcpMessageReceivedEventArgs(IUdcpMessage message)
        {
            Message = message;
        }
    }
}
