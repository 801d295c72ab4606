/*
 * Maps a reflectance array to a new array. The second overload also sets the output length through
 * targetCount.
 */
namespace JaltaVan.Valviza.ColorCalculations.Interop
{
    public interface IReflectionRangeConverter
    {
        double[] Execute(double[] reflections);
        double[] Execute(double[] reflections, int targetCount);
    }
}
