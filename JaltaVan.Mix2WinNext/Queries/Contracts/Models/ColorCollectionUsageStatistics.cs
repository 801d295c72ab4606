namespace JaltaVan.Mix2WinNext.Queries.Contracts.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Model class for color collection usage statistics.
    /// </summary>
    public class ColorCollectionUsageStatistics
    {
        /// <summary>
        /// Gets or sets the collections.
        /// </summary>
        /// <value>The collections.</value>
        public List<ColorCollectionUsage> Collections { get; set; } = new List<ColorCollectionUsage>();

        /// <summary>
        /// Collection usage.
        /// </summary>
        public class ColorCollectionUsage
        {
            /// <summary>
            /// Gets or sets the brand.
            /// </summary>
            /// <value>The brand.</value>
            public string Brand { get; set; }

            /// <summary>
            /// Gets or sets the product.
            /// </summary>
            /// <value>The product.</value>
            public string Product { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name of the collection.</value>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the no of deliveries.
            /// </summary>
            /// <value>The no of deliveries.</value>
            public long NoOfDeliveries { get; set; }

            /// <summary>
            /// Gets or sets the total volume.
            /// </summary>
            /// <value>The total volume.</value>
            public double TotalVolume { get; set; }
        }
    }
}
