namespace JaltaVan.Valviza.MixManIII.Calculations.Models
{
    /// <summary>
    /// The size of one shot: an amount in a unit.
    /// </summary>
    public class ShotsizeModel
    {
        /// <summary>
        /// Amount is measured in Unit; ConvertNumberOfShots multiplies shots by it.
        /// </summary>
        public ShotsizeModel(double amount, UnitModel unit)
        {
            Amount = amount;
            Unit = unit;
        }

        public double Amount { get; }
        public UnitModel Unit { get; }
    }
}
