/*
 * Groups products under a sheen value; Products starts null until assigned.
 */
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Models.Shared.Products
{
    public class ProductSheenGroup
    {
        public string Sheen { get; set; }

        public List<Product> Products { get; set; }
    }
}
