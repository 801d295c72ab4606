/*
 * An immutable result that pairs a family with a sensation. The calculator creates one per call,
 * and the class is internal, so outside code sees only the interface.
 */
using JaltaVan.Valviza.ColorClasses.Models;

namespace JaltaVan.Valviza.ColorClasses.Models
{
    class ColorClassesInfo : IColorClassesInfo
    {
        public ColorClassesInfo(ColorFamily colorFamily, ColorSensation colorSensation)
        {
            ColorFamily = colorFamily;
            ColorSensation = colorSensation;
        }
        public ColorFamily ColorFamily { get; }
        public ColorSensation ColorSensation { get; }
    }
}
