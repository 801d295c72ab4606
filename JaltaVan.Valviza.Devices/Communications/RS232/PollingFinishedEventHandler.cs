/*
 * Public handler signature for polling-finished notifications, passing the sender and an
 * IDataReadEventArgs.
 */
using JaltaVan.Valviza.Devices.Interop.Communications;

namespace JaltaVan.Valviza.Devices.Communications.RS232
{
    public delegate void PollingFinishedEventHandler(object sender, IDataReadEventArgs e);
}
