/*
 * A typed specification shared by any number of products through its Products collection, with its
 * display names kept per language in ProductSpecificationName rows.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System.Collections.Generic;
    
    public partial class ProductSpecification
    {
        public int ProductSpecificationId { get; set; }
        public int ProductSpecificationTypeId { get; set; }

        public virtual ICollection<ProductSpecificationName> ProductSpecificationNames { get; set; }
        public virtual ProductSpecificationType ProductSpecificationType { get; set; }
        public virtual ICollection<Product> Products { get; set; }
    }
}
