/*
 * Holds an 8-bit RGB colour whose red, green and blue channels also serve as the base type's
 * ordinal array. Hex writes each channel as two uppercase hex digits, and InitFromHexString reads
 * the same six-digit layout back.
 */
using System.Globalization;
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces
{
    public class RGB : Ordinal<byte>, IRGB
    {
        public RGB()
            : base()
        {
        }

        public RGB(byte red, byte green, byte blue)
            : base()
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public RGB(byte[] ordinals)
            : base()
        {
            Ordinals = ordinals;
        }


        public override byte[] Ordinals
        {
            // A new array is built on each read, so changing the returned array does not change
            // the colour.
            get { return new byte[] { Red, Green, Blue }; }
            // Only the first three entries are read; a shorter array throws
            // IndexOutOfRangeException and extra entries are ignored.
            set
            {
                Red = value[0];
                Green = value[1];
                Blue = value[2];
            }
        }

        /// <summary>
        /// Reads red, green and blue from a six digit hex string ("RRGGBB").
        /// </summary>
        protected void InitFromHexString(string rgbHex)
        {
            // For example, "FF8000" gives 255, 128, 0. The string must begin with the digits: a
            // leading '#' makes parsing fail, and fewer than six characters throws.
            Red = byte.Parse(rgbHex.Substring(0, 2), NumberStyles.HexNumber);
            Green = byte.Parse(rgbHex.Substring(2, 2), NumberStyles.HexNumber);
            Blue = byte.Parse(rgbHex.Substring(4, 2), NumberStyles.HexNumber);
        }

        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }

        public string Hex
        {
            // X2 pads and uppercases each channel, so (10, 128, 255) gives "0A80FF", which
            // InitFromHexString reads back to the same values.
            get { return Red.ToString("X2") + Green.ToString("X2") + Blue.ToString("X2"); }
        }
    }
}
