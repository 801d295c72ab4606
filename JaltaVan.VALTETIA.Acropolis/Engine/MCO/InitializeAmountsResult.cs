/*
 * Carries the outcome of BoundConstraints.StartingPoint: whether a start was found, whether the
 * caller's guess was kept, and the resulting amounts.
 */
namespace JaltaVan.VALTETIA.Acropolis.Engine.MCO
{
    internal struct InitializeAmountsResult
    {
        internal bool Succeeded;
        internal bool SmartStartSuccesfull;
        internal double[] Amounts;

        internal InitializeAmountsResult(bool succeeded, bool smartStartSuccesfull)
        {
            Succeeded = succeeded;
            SmartStartSuccesfull = smartStartSuccesfull;
            Amounts = null;
        }
    }
} //namespace
