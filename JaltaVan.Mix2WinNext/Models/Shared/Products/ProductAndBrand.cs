/*
 * Pairs one product with an extended brand record; both properties are settable and start null.
 */
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Models.Shared.Products
{
    public class ProductAndBrand
    {
        public ExtendedBrand Brand { get; set; }

        public Product Product { get; set; }
    }
}
