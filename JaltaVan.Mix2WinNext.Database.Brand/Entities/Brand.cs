/*
 * Describes a brand row with its key, names, unit id and in-shop calculation type id, plus virtual
 * navigation members to can sizes, colorants, color collections, languages, products and remarks.
 * BrandTagline is not stored: it is computed from Remarks each time it is read.
 */
using System.Linq;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public class Brand
    {
        public int BrandId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public int UnitId { get; set; }
        public int InShopCalctypeId { get; set; }
        public string BrandTagline
        {
            get
            {
                // Appends the Name of the first RemarkNames entry of every remark, with no
                // separator; a null remark, a null RemarkNames or an empty RemarkNames adds
                // nothing.
                string remarkst = string.Empty;
                if (this.Remarks != null)
                {
                    foreach (var remark in this.Remarks)
                    {
                        remarkst += remark?.RemarkNames?.FirstOrDefault()?.Name;
                    }
                }
                // If no remark added any text, a generic sentence built from Name is returned; for
                // example, Name Aqua gives Aqua interior and exterior paints will help bring your
                // decorating ideas to life.
                if (string.IsNullOrEmpty(remarkst))
                {
                    remarkst = this.Name + " interior and exterior paints will help bring your decorating ideas to life.";
                }

                return remarkst;
            }
        }

        public BitmapImage BrandBitmapImage { get; set; }

        public virtual ICollection<BrandCansize> BrandCansizes { get; set; }
        public virtual ICollection<BrandColorant> BrandColorants { get; set; }

        public virtual ICollection<BrandColorCollection> BrandColorCollections { get; set; }
        public virtual ICollection<BrandLanguage> BrandLanguages { get; set; }
        public virtual InShopCalctype InShopCalctype { get; set; }
        public virtual Unit Unit { get; set; }
        public virtual ICollection<Product> Products { get; set; }
        public virtual ICollection<Remark> Remarks { get; set; }
    }
}
