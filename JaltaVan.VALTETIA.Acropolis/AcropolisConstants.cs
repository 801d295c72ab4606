/*
 * Holds one internal numeric constant shared across the assembly.
 */
namespace JaltaVan.VALTETIA.Acropolis
{
    internal class AcropolisConstants
    {
        internal const double MLPERSHOT = 0.616125;
    }
}
