/*
 * The contract for classifying one color into a family and a sensation, which the calculator
 * implements.
 */
using JaltaVan.Valviza.ColorClasses.Models;
using JaltaVan.Valviza.ColorSpaces.Interfaces;

namespace JaltaVan.Valviza.ColorClasses
{
    public interface IColorClassesCalculator
    {
        IColorClassesInfo DetermineColorClasses(IColor color);
    }
}
