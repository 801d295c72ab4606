/*
 * Spectral data as a settable list of Reflection entries, plus read-only geometry, starting
 * offset, entry count and step between entries.
 */
using System.Collections.Generic;
using JaltaVan.Valviza.ColorSpaces.WeightTables;
using JaltaVan.Valviza.ColorCalculationsCore.ColorSpaces;

namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface IReflectionCurve : IColorSpace
    {
        IList<Reflection> Reflections { get; set; }

        Geometry Geometry { get; }

        int Offset { get; }

        int Count { get; }

        int Step { get; }
    }
}
