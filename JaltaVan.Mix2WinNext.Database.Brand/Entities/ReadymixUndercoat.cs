/*
 * An undercoat identified only by its id, referenced by recipes through their optional
 * ReadymixUndercoatId.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System.Collections.Generic;
    
    public partial class ReadymixUndercoat
    {
        public int ReadymixUndercoatId { get; set; }

        public virtual ICollection<Recipe> Recipes { get; set; }
    }
}
