/*
 * RGB color that adds a byte opacity channel.
 */
using System;

namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface IARGB : IRGB, IColorSpace
    {
        Byte Opacity { get; set; }
    }
}
