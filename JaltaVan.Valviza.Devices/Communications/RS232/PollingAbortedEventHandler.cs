/*
 * Handler signature for polling-aborted notifications, carrying only the sender and base
 * EventArgs.
 */
using System;

namespace JaltaVan.Valviza.Devices.Communications.RS232
{
    public delegate void PollingAbortedEventHandler(object sender, EventArgs e);
}
