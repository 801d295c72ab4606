namespace JaltaVan.Valviza.Devices.Interop.Processing
{
    /// <summary>
    /// Event data for a device state change, giving the state as text and as an id.
    /// </summary>
    public interface IStateChangedEventArgs
    {
        ///<summary>Gets the current state of the device</summary>
        /// <value>The current state.</value>
        string CurrentState { get;}
	    /// <summary>Gets the current state identification of the device</summary>
	    /// <value>The current state id.</value>
	    int CurrentStateID { get;}				
    }

}
