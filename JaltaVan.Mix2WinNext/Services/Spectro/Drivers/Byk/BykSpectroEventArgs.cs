/*
 * Flags sent with each driver event: whether the step succeeded and whether instruction or error
 * text can be read.
 */
namespace JaltaVan.Mix2WinNext.Services.Spectro.Drivers.Byk
{
    using JaltaVan.Valviza.Devices.Interop.Processing;

    public class BykSpectroEventArgs : IDeviceEventArgs
    {
        public bool InstructionsAvailable { get; set; }

        public bool LastErrorAvailable { get; set; }

        public bool Success { get; set; }
    }
}
