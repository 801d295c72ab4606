/*
 * Lookup row for in-shop calculation settings, shared by brands, brand color collections and
 * products, that turns its ShortName code into an InShopCalculationType value.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System.Collections.Generic;
    
    public partial class InShopCalctype
    {
        public int InShopCalctypeId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }

        public virtual ICollection<BrandColorCollection> BrandColorCollections { get; set; }
        public virtual ICollection<Brand> Brands { get; set; }
        public virtual ICollection<Product> Products { get; set; }

        /// <summary>
        /// Compares ShortName by exact, case-sensitive match, so "YENF" gives YesExceptNotFeasible.
        /// The codes "yenf", null, or any unknown code fall through to No, the same as "N".
        /// </summary>
        public InShopCalculationType GetCalculationType()
        {
            if (ShortName == "N")
            {
                return InShopCalculationType.No;
            }
            if (ShortName == "Y")
            {
                return InShopCalculationType.Yes;
            }
            if (ShortName == "YENF")
            {
                return InShopCalculationType.YesExceptNotFeasible;
            }
            if (ShortName == "YURE")
            {
                return InShopCalculationType.YesUnlessRecipeExists;
            }

            return InShopCalculationType.No;
        }
    }
}
