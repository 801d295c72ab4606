/*
 * Uses default struct equality, which compares each field by its Equals. Geometry's value equality
 * therefore applies, and separately built keys with the same values match in the cache.
 */
namespace JaltaVan.Valviza.ColorSpaces.WeightTables
{
    /// <summary>
    /// Identifies a weight table: illuminant, observer and geometry.
    /// </summary>
    public struct WeightTableKey
    {
        /// <summary>
        /// Builds a new Geometry for each key; note that this overload takes the illuminant first,
        /// while the other takes the geometry first.
        /// </summary>
        public WeightTableKey(EnumTypes.Illuminants illuminant, EnumTypes.Observers observer, int offset, int step, int count)
            : this(new Geometry(offset, step, count), illuminant, observer)
        {
        }

        public WeightTableKey(Geometry geometry, EnumTypes.Illuminants illuminant, EnumTypes.Observers observer)
        {
            Geometry = geometry;
            Illuminant = illuminant;
            Observer = observer;
        }

        public Geometry Geometry { get; }
        public EnumTypes.Illuminants Illuminant { get; }
        public EnumTypes.Observers Observer { get; }
    }
}
