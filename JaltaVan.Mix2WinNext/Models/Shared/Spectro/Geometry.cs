/*
 * Describes an evenly spaced wavelength range by its first wavelength, last wavelength and step,
 * as a serializable class.
 */
using System;

namespace JaltaVan.Mix2WinNext.Models.Shared.Spectro
{
    [Serializable]
    public class Geometry
    {
        public int FirstWavelength { get; set; }
        public int LastWavelength { get; set; }
        public int WavelengthInterval { get; set; }

        public Geometry()
        {
        }

        public Geometry(int startWavelength, int wavelengthInterval, int wavelengthCount)
        {
            FirstWavelength = startWavelength;
            // The last wavelength is the first plus (count - 1) steps. For example, start 400,
            // interval 20 and count 16 give 400 + 15 * 20 = 700.
            LastWavelength = startWavelength + (wavelengthCount - 1) * wavelengthInterval;
            WavelengthInterval = wavelengthInterval;
        }
    }
}
