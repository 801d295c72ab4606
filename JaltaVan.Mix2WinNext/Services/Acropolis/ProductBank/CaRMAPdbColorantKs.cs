/*
 * An immutable holder that pairs a product base paint ID with K and S arrays; the arrays are
 * stored as given, so the caller and this object share them.
 */
namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    internal class CaRMAPdbColorantKs
    {
        public CaRMAPdbColorantKs(int productBasepaintId, double[] kValues, double[] sValues)
        {
            ProductBasepaintId = productBasepaintId;
            KValues = kValues;
            SValues = sValues;
        }

        public int ProductBasepaintId { get; }

        public double[] KValues { get; }

        public double[] SValues { get; }
    }
}
