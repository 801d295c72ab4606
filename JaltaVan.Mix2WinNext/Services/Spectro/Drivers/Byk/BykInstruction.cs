/*
 * Holds the instruction message, a picture message and the ShowOnly flag, which the Byk driver
 * fills in before it raises its events.
 */
namespace JaltaVan.Mix2WinNext.Services.Spectro.Drivers.Byk
{
    using JaltaVan.Valviza.Devices.Interop.Processing;

    public class BykInstruction : IInstructionInfo
    {
        public IMessageInfo Instruction { get; set; } = new BykMessageInfo();

        public IMessageInfo Picture { get; set; } = new BykMessageInfo();

        public bool ShowOnly { get; set; } = false;
    }
}
