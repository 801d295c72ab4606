/*
 * Holds a can size's Contents value together with the Unit it refers to, plus navigation
 * collections to the brand, tinting system and product base paint records that use it.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class Cansize
    {
        public int CansizeId { get; set; }
        public double Contents { get; set; }
        public int UnitId { get; set; }

        public virtual ICollection<ProductBasepaintCansize> ProductBasepaintCansizes { get; set; }
        public virtual ICollection<TintingSystemCansize> TintingSystemCansizes { get; set; }
        public virtual ICollection<BrandCansize> BrandCansizes { get; set; }
        public virtual Unit Unit { get; set; }
    }
}
