/*
 * Extends RGB with an Opacity byte. It can be built from bytes, an existing IRGB, a four-byte
 * array or a hex string, and Hex prints all four channels back out.
 */
using System;
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorSpaces
{
    public class ARGB : RGB, IARGB
    {
        public ARGB()
        { }

        public ARGB(byte red, byte green, byte blue, byte opacity = 255) : base(red, green, blue)
        {
            Opacity = opacity;
        }

        public ARGB(IRGB rgb, byte opacity = 255) : base(rgb.Red, rgb.Green, rgb.Blue)
        {
            Opacity = opacity;
        }

        public ARGB(byte[] ordinals)
        {
            Ordinals = ordinals;
        }

        /// <summary>
        /// One leading '#' is stripped first. Six digits are read as RGB with Opacity 255, and
        /// eight digits as opacity followed by RGB: for "#80FF0000", Opacity becomes 128 and
        /// "FF0000" goes to InitFromHexString. Any other length throws ArgumentException.
        /// </summary>
        public ARGB(string rgbHex)
        {
            if (String.IsNullOrWhiteSpace(rgbHex))
                throw new ArgumentNullException("rgbHex", "Parameter rgbHex may not be null or empty.");

            if (rgbHex.StartsWith("#"))
                rgbHex = rgbHex.Substring(1);

            if (rgbHex.Length == 6)
            {
                InitFromHexString(rgbHex);
                Opacity = 255;
            }
            else if (rgbHex.Length == 8)
            {
                byte opacity;
                byte.TryParse(rgbHex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out opacity);
                Opacity = opacity;
                InitFromHexString(rgbHex.Substring(2));
            }
            else
                throw new ArgumentException("rgbHex not valid", "rgbHex");
        }

        /// <summary>
        /// Opacity comes first, ahead of Red, Green and Blue, in the same order as the eight-digit
        /// hex form.
        /// </summary>
        public sealed override byte[] Ordinals
        {
            get { return new byte[] { Opacity, Red, Green, Blue }; }
            set
            {
                Opacity = value[0];
                Red = value[1];
                Green = value[2];
                Blue = value[3];
            }
        }

        public byte Opacity { get; set; }

        public String Hex
        {
            // Each byte is formatted as two uppercase digits with no '#'. For example, Opacity
            // 255, Red 16, Green 0 and Blue 171 give "FF1000AB".
            get { return Opacity.ToString("X2") + Red.ToString("X2") + Green.ToString("X2") + Blue.ToString("X2"); }
        }
    }
}
