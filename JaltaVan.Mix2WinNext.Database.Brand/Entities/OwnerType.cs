using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class OwnerType
    {
        public int OwnerTypeId { get; set; }
        public string Name { get; set; }

        public virtual ICollection<Color> Colors { get; set; }
    }
}
