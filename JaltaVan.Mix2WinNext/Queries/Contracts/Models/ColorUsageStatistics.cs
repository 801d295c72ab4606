namespace JaltaVan.Mix2WinNext.Queries.Contracts.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Model class for color usage statistics.
    /// </summary>
    public class ColorUsageStatistics
    {
        /// <summary>
        /// Gets or sets the colors.
        /// </summary>
        /// <value>The colors.</value>
        public List<ColorUsage> Colors { get; set; } = new List<ColorUsage>();

        /// <summary>
        /// Color usage.
        /// </summary>
        public class ColorUsage
        {
            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name of the color.</value>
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

            /// <summary>
            /// Gets or sets the total cans.
            /// </summary>
            /// <value>The total cans.</value>
            public long TotalCans { get; set; }
        }
    }
}
