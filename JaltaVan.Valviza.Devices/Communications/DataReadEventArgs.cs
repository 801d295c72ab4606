/*
 * Event argument carrying the ASCII text read from an instrument through the interop read-event
 * interface; the string is fixed at construction and is read-only afterwards.
 */
using System;
using System.IO.Ports;
using IComm = JaltaVan.Valviza.Devices.Interop.Communications;
namespace JaltaVan.Valviza.Devices.Communications
{
    internal class DataReadEventArgs : EventArgs, IComm.IDataReadEventArgs
    {
        private string _bytes;

        internal DataReadEventArgs(string bytes)
        {
            _bytes = bytes;
        }
            
        /// <summary>
        /// The ASCII string that was returned by the instrument.
        /// </summary>
        public string Bytes
        {
            get
            {
                return _bytes;
            }
        }
    }
}
