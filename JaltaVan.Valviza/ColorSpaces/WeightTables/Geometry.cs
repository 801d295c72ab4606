/*
 * Compares by value: two geometries are equal when offset, step and count all match, and the hash
 * code combines the same three values. This lets separate instances act as the same key.
 */
namespace JaltaVan.Valviza.ColorSpaces.WeightTables
{
    /// <summary>
    /// Wavelength geometry of a reflection curve or weight table: first wavelength, interval and number of wavelengths.
    /// </summary>
    public class Geometry
    {
        public Geometry(int offset, int step, int count)
        {
            Offset = offset;
            Step = step;
            Count = count;
        }

        public int Offset { get; }
        public int Step { get; }
        public int Count { get; }

        public override bool Equals(object obj)
        {
            return obj is Geometry other && other.Offset == Offset && other.Step == Step && other.Count == Count;
        }

        public override int GetHashCode()
        {
            // Overflow wraps in the default unchecked context, e.g. (400, 10, 31) gives ((400*397
            // ^ 10) * 397) ^ 31 = 63047565.
            return (Offset * 397 ^ Step) * 397 ^ Count;
        }

        public static bool operator ==(Geometry left, Geometry right)
        {
            // The static object.Equals treats two nulls as equal and a single null as unequal
            // before it calls the override.
            return Equals(left, right);
        }

        public static bool operator !=(Geometry left, Geometry right)
        {
            return !Equals(left, right);
        }
    }
}
