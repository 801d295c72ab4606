/*
 * Lookup of specification kinds with a name, short name and display order, and the specifications
 * of each kind.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System.Collections.Generic;
    
    public partial class ProductSpecificationType
    {
        public int ProductSpecificationTypeId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public int DisplayOrder { get; set; }

        public virtual ICollection<ProductSpecification> ProductSpecifications { get; set; }
    }
}
