namespace JaltaVan.Mix2WinNext.Queries.Contracts.Models
{
    using System.Collections.Generic;

    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    /// <summary>
    ///   Model class for colorant usage statistics.
    /// </summary>
    public class ColorantUsageStatistics
    {
        /// <summary>
        /// The colorants.
        /// </summary>
        public List<ColorantUsage> Colorants = new List<ColorantUsage>();

        /// <summary>
        /// Colorant usage.
        /// </summary>
        public class ColorantUsage
        {
            /// <summary>
            /// Gets or sets the identifier.
            /// </summary>
            /// <value>The identifier.</value>
            public int Id { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name of the colorant.</value>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the total shots.
            /// </summary>
            /// <value>The total shots.</value>
            public double TotalShots { get; set; }

            /// <summary>
            /// Gets or sets the size of the shot.
            /// </summary>
            /// <value>
            /// The size of the shot.
            /// </value>
            public Shotsize ShotSize { get; set; }
        }
    }
}
