/*
 * A named shot size given as an Amount in a Unit, which each tinting system selects through
 * ShotsizeId.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public partial class Shotsize
    {
        public int ShotsizeId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public double Amount { get; set; }
        public int UnitId { get; set; }

        public virtual Unit Unit { get; set; }
    }
}
