/*
 * Lists the machine's serial ports as name and number pairs. Each read of SerialPorts.Ports
 * queries the current port names and wraps each one in a SerialPortDescription, whose constructor
 * derives the number from the digits in the name.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace JaltaVan.Valviza.Devices.Communications
{
    public class SerialPortDescription
    {
        public SerialPortDescription(string name)
        {
            this.Name = name;

            // retrieve port number from name
            string temp = string.Empty;

            // Concatenates every digit anywhere in the name, so "COM12" gives "12" and then 12. A
            // name with no digits leaves an empty string, which int.Parse rejects with a
            // FormatException.
            for (int i = 0; i < name.Length; i++)
            {
                if (Char.IsDigit(name[i]))
                {
                    temp += name[i].ToString();
                }
            }

            this.Number = int.Parse(temp);
        }

        public string Name { get; set; }
        public int Number { get; set; }
    }

    internal static class SerialPorts
    {
        internal static List<SerialPortDescription> Ports
        {
            get
            {
                // A new list is built on every get, so it reflects only the ports present at that
                // moment.
                List<SerialPortDescription> ports = new List<SerialPortDescription>();
                foreach (var port in SerialPort.GetPortNames())
                {
                    ports.Add(new SerialPortDescription(port));
                }

                return ports;
            }
        }
    }
}
