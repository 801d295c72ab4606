namespace JaltaVan.Valviza.Devices.Interop.Processing
{
    /// <summary>Interface describing the instruction that can be given by the device when it needs help from Lab.
    /// Dependent on the complexity of the device the Instruction shouldn't always be present.</summary>
    public interface IInstructionInfo
    {
        /// <summary>Gets the instruction.</summary>
        /// <value>The instruction.</value>
        IMessageInfo Instruction { get;}
        /// <summary>Gets the picture.</summary>
        /// <value>The picture.</value>
        IMessageInfo Picture { get;}
        /// <summary>Gets a value indicating whether this instruction is show only, and requires no response.</summary>
        /// <value><c>true</c> if [show only]; otherwise, <c>false</c>.</value>
        bool ShowOnly { get;}
    }
}
