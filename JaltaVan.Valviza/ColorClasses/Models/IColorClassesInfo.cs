/*
 * A read-only view of a classification result that exposes its family and sensation outside the
 * assembly.
 */
using JaltaVan.Valviza.ColorClasses.Models;

namespace JaltaVan.Valviza.ColorClasses.Models
{
    public interface IColorClassesInfo
    {
        ColorFamily ColorFamily { get; }        
        ColorSensation ColorSensation { get; }
    }
}
