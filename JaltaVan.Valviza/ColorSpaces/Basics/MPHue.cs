/*
 * Holds a hue's band index (mp1) and step within it (mp0).
 */
namespace JaltaVan.Valviza.ColorSpaces.Basics
{
    public class MPHue
    {
        public int mp0 { get; set; }
        public int mp1 { get; set; }
    }
}
