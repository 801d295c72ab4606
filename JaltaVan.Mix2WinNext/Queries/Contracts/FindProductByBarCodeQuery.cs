namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to find a product can size by its barcode.
    /// </summary>
    public class FindProductByBarCodeQuery : IQuery<ProductBasepaintCansize>
    {
        /// <summary>
        /// The barcode is stored as given, without trimming or format checks. The result is a
        /// single can size.
        /// </summary>
        public FindProductByBarCodeQuery(ExtendedBrand brand, string barcode)
        {
            this.Brand = brand;
            this.Barcode = barcode;
        }

        public ExtendedBrand Brand { get; }

        public string Barcode { get; }
    }
}
