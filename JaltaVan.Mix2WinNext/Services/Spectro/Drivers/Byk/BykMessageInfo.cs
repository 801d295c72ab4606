/*
 * Plain message holder whose Description carries both user instructions and the last error text.
 */
namespace JaltaVan.Mix2WinNext.Services.Spectro.Drivers.Byk
{
    using JaltaVan.Valviza.Devices.Interop.Processing;

    public class BykMessageInfo : IMessageInfo
    {
        public string Description { get; set; }

        public int ID { get; set; }
    }
}
