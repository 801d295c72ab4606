namespace JaltaVan.Valviza.Devices.Interop.Processing
{
    /// <summary>Interface for representing messages sent by the device</summary>
    public interface IMessageInfo
    {
        /// <summary>Gets the description.</summary>
        /// <value>The description.</value>
        string Description {get;}
        /// <summary>Gets the id.</summary>
        /// <value>The id.</value>
        int ID {get;}
    }
}
