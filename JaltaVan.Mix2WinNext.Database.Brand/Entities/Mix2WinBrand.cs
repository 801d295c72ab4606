/*
 * Describes a released brand with a global id, the integer BOVersion and PUVersion numbers and a
 * release date; the Table attribute maps it to the Mix2WinBrands table.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    
    [Table("Mix2WinBrands")]
    public partial class Mix2WinBrand
    {
        public int Mix2WinBrandId { get; set; }
        public int GlobalId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Description { get; set; }
        public int BOVersion { get; set; }
        public int PUVersion { get; set; }
        public DateTime ReleaseDate { get; set; }
    }
}
