namespace JaltaVan.Mix2WinNext.Queries.Contracts.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Model class for product usage statistics.
    /// </summary>
    public class ProductUsageStatistics
    {
        /// <summary>
        /// Gets or sets the products.
        /// </summary>
        /// <value>The products.</value>
        public List<ProductUsage> Products { get; set; } = new List<ProductUsage>();

        /// <summary>
        /// Product Usage.
        /// </summary>
        public class ProductUsage
        {
            /// <summary>
            /// Gets or sets the Brand.
            /// </summary>
            /// <value>The Brand name.</value>
            public string Brand { get; set; }

            /// <summary>
            /// Gets or sets the product.
            /// </summary>
            /// <value>The product name.</value>
            public string Product { get; set; }

            /// <summary>
            /// Gets or sets the total volume.
            /// </summary>
            /// <value>The total volume.</value>
            public double TotalVolume { get; set; }
        }
    }
}
