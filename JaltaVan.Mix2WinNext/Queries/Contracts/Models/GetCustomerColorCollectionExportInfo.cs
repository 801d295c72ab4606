namespace JaltaVan.Mix2WinNext.Queries.Contracts.Models
{
    using System.Collections.Generic;

    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Model class for customer color collection export information.
    /// </summary>
    public class GetCustomerColorCollectionExportInfo
    {
        /// <summary>
        /// Gets or sets the customer.
        /// </summary>
        /// <value>The customer.</value>
        public Customer Customer { get; set; }

        /// <summary>
        /// Gets or sets the color collection color.
        /// </summary>
        /// <value>The color collection color.</value>
        public ColorCollectionColor ColorCollectionColor { get; set; }

        /// <summary>
        /// Gets or sets the product.
        /// </summary>
        /// <value>The product.</value>
        public Product Product { get; set; }

        /// <summary>
        /// Gets or sets the color collection.
        /// </summary>
        /// <value>The color collection.</value>
        public ColorCollection ColorCollection { get; set; }

        /// <summary>
        /// Gets or sets the color collection color names.
        /// </summary>
        /// <value>The color collection color names.</value>
        public ICollection<ColorCollectionColorName> ColorCollectionColorNames { get; set; }
    }
}
