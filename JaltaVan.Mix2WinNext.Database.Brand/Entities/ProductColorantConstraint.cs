/*
 * Assigns a product colorant to a colorant set within one base paint; unlike
 * ProductBasepaintConstraint, it carries no percentages, only ColorantSetId.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public partial class ProductColorantConstraint
    {
        public int ProductBasepaintId { get; set; }
        public int ProductId { get; set; }
        public int TintingSystemId { get; set; }
        public int ColorantId { get; set; }
        public int ColorantSetId { get; set; }

        public virtual ProductBasepaint ProductBasepaint { get; set; }
        public virtual ProductColorant ProductColorant { get; set; }
    }
}
