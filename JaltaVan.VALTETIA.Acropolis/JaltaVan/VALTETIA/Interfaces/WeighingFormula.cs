/*
 * Names five weighing formulas valued 0 to 4; the last two names alias earlier members, so they
 * compare equal.
 */
namespace JaltaVan.VALTETIA.Interfaces
{
    public enum WeighingFormula
    {
        Linear,
        Squared,
        MonotizedSquared,
        Logarithmic,
        MonitizedLogarithmic,
        MonotisedSquared = MonotizedSquared,
        LogarithmicPlus = MonitizedLogarithmic
    }
}
