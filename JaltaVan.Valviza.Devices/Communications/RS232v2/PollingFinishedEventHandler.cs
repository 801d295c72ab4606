/*
 * Internal RS232v2 handler signature for polling-finished notifications, taking a concrete
 * DataReadEventArgs, not the interface.
 */
namespace JaltaVan.Valviza.Devices.Communications.RS232v2
{
    internal delegate void PollingFinishedEventHandler(object sender, DataReadEventArgs e);
}
