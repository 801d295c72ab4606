/*
 * Event data carrying the new busy flag, fixed at construction.
 */
using System;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.EventArgs
{
    public class UdcpBusyChangedEventArgs : System.EventArgs
    {
        public bool Busy { get; }

        public UdcpBusyChangedEventArgs(bool busy)
        {
            Busy = busy;
        }
    }
}
