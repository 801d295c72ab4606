using System;

namespace JaltaVan.Valviza.Devices.Communications
{
    /// <summary>
    /// Thrown by a connection device when no data arrives within its time-out.
    /// </summary>
    [Serializable]
    public class CommunicationsTimeOutException : TimeoutException
    {
        /// <summary>
        /// Deriving from TimeoutException lets general time-out handlers catch it.
        /// </summary>
        public CommunicationsTimeOutException(string message)
            : base(message)
        {
        }
    }
}
