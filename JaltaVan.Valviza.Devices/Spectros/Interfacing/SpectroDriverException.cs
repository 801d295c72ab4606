using System;

namespace JaltaVan.Valviza.Devices.Spectros.Interfacing
{
    /// <summary>
    /// Thrown by a spectro driver when it is asked for something it cannot do, e.g. an unsupported connection class.
    /// </summary>
    [Serializable]
    public class SpectroDriverException : Exception
    {
        /// <summary>
        /// Only a message constructor exists, so no inner exception can be attached.
        /// </summary>
        public SpectroDriverException(string message)
            : base(message)
        {
        }
    }
}
