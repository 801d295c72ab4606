/*
 * Holds a reflection spectrum as Reflection points on an even wavelength grid, described by
 * Offset, Step and Count. It can be built from values plus a grid, from an Ordinals array whose
 * length picks the grid, or from Reflection objects that are sorted and checked. Setting Geometry
 * to a different grid resamples the curve through ReflectionCurveConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Valviza.ColorCalculationsCore.ColorSpaces;
using JaltaVan.Valviza.ColorSpaces.Converters;
using JaltaVan.Valviza.ColorSpaces.Interfaces;
using JaltaVan.Valviza.ColorSpaces.WeightTables;

namespace JaltaVan.Valviza.ColorSpaces
{
    public class ReflectionCurve : Ordinal<double>, IReflectionCurve
    {
        /// <summary>
        /// Maps a point count to a start wavelength and step; for example, 31 points start at 400
        /// with step 10 and end at 700. The Reflections and Ordinals setters accept only these five
        /// counts.
        /// </summary>
        private static readonly IDictionary<int, (int Offset, int Step)> SupportedGeometeries =
                new Dictionary<int, (int Offset, int Step)>
                {
                    {16, (400, 20)},
                    {31, (400, 10)},
                    {36, (380, 10)},
                    {40, (360, 10)},
                    {81, (380, 5)},
                };


        #region private fields
        private List<Reflection> _reflections;
        #endregion

        #region methods
        public ReflectionCurve() : base()
        {

        }

        public ReflectionCurve(IEnumerable<double> reflections, int offset, int step)
        {
            InitFromArray(reflections, offset, step);
        }

        public ReflectionCurve(
            IEnumerable<Reflection> reflections)
        {
            // The Reflections setter sorts the points into a new list, so the caller's list is
            // never kept, even when it is already an IList.
            Reflections = reflections as IList<Reflection> ?? reflections.ToList();
        }
        #endregion

        #region properties

        public IList<Reflection> Reflections
        {
            get => _reflections;
            set
            {
                // Sorting first makes First and Last the ends of the grid whatever the input
                // order.
                _reflections = value.OrderBy(r => r.WaveLength).ToList();

                Count = _reflections.Count;

                // The count check runs before First(), so an empty sequence throws "Geometry not
                // supported!".
                if (!SupportedGeometeries.Select(g => g.Key).Contains(Count))
                {
                    throw new ApplicationException("Geometry not supported!");
                }

                Offset = (int)_reflections.First().WaveLength;
                // This is integer division: 16 points from 400 to 700 give (700 - 400) / 15 = 20.
                Step = (int)((_reflections.Last().WaveLength - Offset) / (Count - 1));

                // This is true when some grid point i * Step + Offset has no reflection within
                // 0.0001 of it. For example, points 400, 420, …, 680, 710 give Step 20 and leave
                // 700 unmatched, so the setter throws.
                var isValid =
                    Enumerable.Range(0, _reflections.Count).
                        Any(i => _reflections.All(r => Math.Abs(r.WaveLength - (i * Step + Offset)) > 0.0001));

                if (isValid)
                {
                    throw new ApplicationException("Incorrect Wavelength!");
                }
            }
        }

        public sealed override double[] Ordinals
        {
            get { return _reflections.Select(r => r.Value).ToArray(); }
            set
            {
                // Array length alone chooses the grid, so 16 values become wavelengths 400, 420,
                // …, 700.
                if (!SupportedGeometeries.TryGetValue(value.Length, out var g))
                {
                    throw new ApplicationException("Geometry not supported!");
                }

                InitFromArray(value, g.Offset, g.Step);
            }
        }

        /// <summary>
        /// Assigns wavelength offset + i * step to each value by index, with no sorting or
        /// validation. Offset, Step and Count are overwritten.
        /// </summary>
        private void InitFromArray(IEnumerable<double> reflections, int offset, int step)
        {
            Offset = offset;
            Step = step;
            _reflections = reflections
                .Select((r, i) => new Reflection { Value = r, WaveLength = offset + i * step })
                .ToList();
            Count = _reflections.Count;

        }

        public int Offset { get; private set; }

        public int Count { get; private set; }

        public int Step { get; private set; }


        public Geometry Geometry
        {
            get
            {
                // The default constructor leaves the reflections null, so this throws until they
                // are set.
                if (Reflections == null)
                {
                    throw new ApplicationException("Reflections not initialized!");
                }

                return new Geometry(Offset, Step, Count);
            }
            set
            {
                // Assigning a geometry that compares equal does nothing. Otherwise the curve is
                // resampled, and Count follows the length of the converted values.
                if (value != Geometry)
                {
                    var o = ReflectionCurveConverter._ConvertGeometry(this, value).Ordinals;
                    InitFromArray(o, value.Offset, value.Step);
                }
            }
        }
        #endregion

    }
}
