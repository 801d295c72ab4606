/*
 * Links a tinting system to a spectro type with an optional DisplayOrder, so one system can offer
 * several spectro types.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    
    public partial class TintingSystemSpectroType
    {
        public int TintingSystemId { get; set; }
        public int SpectroTypeId { get; set; }
        public Nullable<int> DisplayOrder { get; set; }

        public virtual SpectroType SpectroType { get; set; }
        public virtual TintingSystem TintingSystem { get; set; }
    }
}
