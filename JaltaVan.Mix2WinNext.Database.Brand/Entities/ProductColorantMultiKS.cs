/*
 * The colorant counterpart of ProductBasepaintMultiKS: K/S data for one product colorant in one
 * base paint, kept as a Data string and distinguished by spectro type and ReflectionType, without
 * a criteria set.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public partial class ProductColorantMultiKS
    {
        public int ProductId { get; set; }
        public int TintingSystemId { get; set; }
        public int ColorantId { get; set; }
        public int ProductBasepaintId { get; set; }
        public int SpectroTypeId { get; set; }
        public int ReflectionType { get; set; }
        public string Data { get; set; }

        public virtual ProductBasepaint ProductBasepaint { get; set; }
        public virtual ProductColorant ProductColorant { get; set; }
        public virtual SpectroType SpectroType { get; set; }
    }
}
