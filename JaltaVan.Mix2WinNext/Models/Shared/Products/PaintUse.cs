using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.General;

namespace JaltaVan.Mix2WinNext.Models.Shared.Products
{
    public class PaintUse
    {
        public string Icon { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is available.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is available; otherwise, <c>false</c>.
        /// </value>
        public bool Available { get; set; } = true;

        public string Name { get; set; }

        /// <summary>
        /// The setter is internal, so only code in this assembly can assign the message.
        /// </summary>
        public string NotAvailableMessage { get; internal set; }

        /// <summary>
        /// Brands starts as an empty list, so items can be added without a null check. Available
        /// likewise defaults to true.
        /// </summary>
        public List<ExtendedBrand> Brands { get; set; } = new List<ExtendedBrand>();

        public ProductSpecification ProductSpecification { get; set; }
    }
}
