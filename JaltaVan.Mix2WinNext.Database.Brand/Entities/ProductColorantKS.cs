/*
 * Holds the K and S values of one product colorant in one base paint. There are sixteen of each,
 * suffixed 400 to 700 in steps of 20, matching the K and S columns of ProductBasepaintKS.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public partial class ProductColorantKS
    {
        /// <summary>
        /// ProductId, TintingSystemId and ColorantId locate the ProductColorant, and
        /// ProductBasepaintId adds the base paint, so a colorant can hold different values for each
        /// base paint.
        /// </summary>
        public int ProductId { get; set; }
        public int TintingSystemId { get; set; }
        public int ColorantId { get; set; }
        public int ProductBasepaintId { get; set; }
        /// <summary>
        /// All values are required doubles, so an unset column reads as 0; this class has no Light,
        /// Dark or AbsS set.
        /// </summary>
        public double K400 { get; set; }
        public double K420 { get; set; }
        public double K440 { get; set; }
        public double K460 { get; set; }
        public double K480 { get; set; }
        public double K500 { get; set; }
        public double K520 { get; set; }
        public double K540 { get; set; }
        public double K560 { get; set; }
        public double K580 { get; set; }
        public double K600 { get; set; }
        public double K620 { get; set; }
        public double K640 { get; set; }
        public double K660 { get; set; }
        public double K680 { get; set; }
        public double K700 { get; set; }
        public double S400 { get; set; }
        public double S420 { get; set; }
        public double S440 { get; set; }
        public double S460 { get; set; }
        public double S480 { get; set; }
        public double S500 { get; set; }
        public double S520 { get; set; }
        public double S540 { get; set; }
        public double S560 { get; set; }
        public double S580 { get; set; }
        public double S600 { get; set; }
        public double S620 { get; set; }
        public double S640 { get; set; }
        public double S660 { get; set; }
        public double S680 { get; set; }
        public double S700 { get; set; }

        public virtual ProductBasepaint ProductBasepaint { get; set; }
        public virtual ProductColorant ProductColorant { get; set; }
    }
}
