/*
 * Internal USB handler signature for polling-finished notifications, taking the sender and a
 * DataReadEventArgs.
 */
namespace JaltaVan.Valviza.Devices.Communications.USB
{
    internal delegate void PollingFinishedEventHandler(object sender, DataReadEventArgs e);
}
