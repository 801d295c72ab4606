/*
 * Internal RS232v2 handler signature for polling-aborted notifications, with only sender and base
 * EventArgs.
 */
using System;

namespace JaltaVan.Valviza.Devices.Communications.RS232v2
{
    internal delegate void PollingAbortedEventHandler(object sender, EventArgs e);
}
