using System.Collections;
using System.Threading;
using JaltaVan.Valviza.Devices.Interop.Communications.Logging;
using JaltaVan.Valviza.Devices.Interop.Logging;
using Valviza.Interop;

namespace JaltaVan.Valviza.Devices.Interop.Communications
{
    /// <summary>
    /// Contract for a connection that a driver talks through. Connect, Disconnect and GetLineStatus
    /// return status codes described by CommStatusInfo rather than a plain success flag, so callers
    /// compare against those codes. Timeout has a setter and no getter, so a caller that needs the
    /// current value must keep its own copy.
    /// </summary>
    public interface IConnectionDevice
    {
        /// <summary>Fetches the communication device class</summary>
        Interop.ParameterEnumerations.ConnectionDeviceClasses DeviceClass { get; }
    
    
        /// <summary>
        /// An AutoResetEvent lets one waiting thread through per Set and then resets itself, so two
        /// waiters need two Set calls. Because the event can be replaced through the setter, a
        /// thread still waiting on the previous instance is not released by calling Set on the new
        /// one.
        /// </summary>
        AutoResetEvent ARE { get; set; }
    
    
        /// <summary>
        /// This method allows the device to abort allowing to close the connection thread
        /// safely.
        /// </summary>
        void Abort();
    
        /// <summary>
        /// Tries to connect using the parameters specified in the corresponding 
        /// specialized driver.
        /// </summary>
        /// <returns>
        /// Wether the connection action succeeded or not, see (CommStatusInfo)
        /// </returns>
        int Connect();
    
        /// <summary>
        /// Ignore all data currently stored in the input buffers.
        /// </summary>
        void Flush();
    
        /// <summary>
        /// Gives the status of the connection.
        /// </summary>
        /// <returns>
        /// True if connected otherwise false.
        /// </returns>
        bool Connected { get; }
    
        /// <summary>
        /// Gives the status of the connection.
        /// </summary>
        /// <returns>
        /// See (CommStatusInfo) for details.
        /// </returns>
        int GetLineStatus();
    
        /// <summary>
        /// Writes data to the device.
        /// </summary>
        /// <param name="data">
        /// Data to be written to the port.
        /// </param>
        /// <returns>
        /// The amount of bytes written.
        /// </returns>
        int WriteData(string data);
    
        /// <summary>
        /// Writes data to the device.
        /// </summary>
        /// <param name="data">
        /// Binary.
        /// </param>
        /// <returns>
        /// Result.
        /// </returns>
        int WriteDataBinary(byte[] data);
    
        /// <summary>
        /// Reads data from the device.
        /// </summary>
        /// <returns>
        /// The data available in a serial port buffer..
        /// </returns>
        string ReadData();
    
        /// <summary>
        /// Reads data from the device.
        /// </summary>
        /// <returns>
        /// Binary.
        /// </returns>
        byte[] ReadDataBinary();
    
        /// <summary>
        /// Due to the nature of the implentation this call will complete on a asynchronous
        /// underground thread using another thread in order to poll from the connection.
        /// </summary>
        void Async_Poll();
    
        /// <summary>
        /// Returns the the amount of data read after the last Async_Poll() call
        /// </summary>
        string DataRead { get; }
    
        /// <summary>
        /// Tries to disconnect using the parameters specified in the corresponding 
        /// specialized driver.
        /// </summary>
        /// <returns>
        /// Wether the connection action succeeded or not, see (CommStatusInfo)
        /// </returns>
        int Disconnect();
    
       /// <summary>
       /// Sets the time-out condition for the connection. Default is 1000ms,
       /// if setting to -1 under the ulc application this will overschrijf the specialized
       /// implementation with the global default which is 4000ms.
       /// </summary>
       /// <param name="timeout">
       /// Timeout in Ms.
       /// </param>
        int Timeout { set; }

        /// <summary>
        /// Gets/Sets the parameters the preferences of the derived device.
        /// </summary>
        /// <returns>
        /// Returns the Windows like Hashtable class. For retrieval of the current settings 
        /// that are used in the corresponding specialized driver.
        /// </returns>
        SortedList ConnectionParameters { get; set; }


        /// <summary>
        /// Sets the Logger object which allows the device to record what is happening
        /// when the Communication Device is communicating to the external device.
        /// </summary>
        /// <param name="logger">The logger instance</param>
        void SetLogging(IDeviceLogger logger);

        /// <summary>
        /// Get the list of ports that are available on the system
        /// </summary>
        /// <returns>A list of port names that are available</returns>
        string[] GetPortNames();
    }

    /// <summary>
    /// Class that provides the necessities to pass to a call to the DataRead() event.
    /// </summary>
    public interface IDataReadEventArgs
    { 

	    /// <summary>
	    /// Returns the number of bytes of a connection object when reading asynchronously.
	    /// </summary>
	    /// <returns>
	    /// The bytes.
	    /// </returns>
	    string Bytes { get;}
    }
}
