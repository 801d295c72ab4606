/*
 * Three event-argument classes, one each for pin-change, error and received-data serial events.
 * Each wraps a single value of its own enum type, given to the constructor and exposed read-only
 * through EventType.
 */
using System;

namespace JaltaVan.Valviza.Devices.Communications.RS232v2.OpenPort
{
    /// <summary>Arguments of <see cref="SerialPinChangedEventHandler"/>.</summary>
    public class SerialPinChangedEventArgs : EventArgs
    {
        public SerialPinChangedEventArgs(SerialPinChanges eventType)
        {
            this.EventType = eventType;
        }

        /// <summary>
        /// Get-only auto-property: it can be assigned only in the constructor, so a handler cannot
        /// change the event type it was given.
        /// </summary>
        public SerialPinChanges EventType { get; }
    }

    /// <summary>Arguments of <see cref="SerialErrorEventHandler"/>.</summary>
    public class SerialErrorEventArgs : EventArgs
    {
        public SerialErrorEventArgs(SerialErrors eventType)
        {
            this.EventType = eventType;
        }

        public SerialErrors EventType { get; }
    }

    /// <summary>Arguments of <see cref="SerialReceivedEventHandler"/>.</summary>
    public class SerialReceivedEventArgs : EventArgs
    {
        public SerialReceivedEventArgs(SerialReceived eventType)
        {
            this.EventType = eventType;
        }

        public SerialReceived EventType { get; }
    }
}
