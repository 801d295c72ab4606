/*
 * Internal USB handler signature for polling-aborted notifications, taking the sender and base
 * EventArgs.
 */
using System;

namespace JaltaVan.Valviza.Devices.Communications.USB
{
    internal delegate void PollingAbortedEventHandler(object sender, EventArgs e);
}
