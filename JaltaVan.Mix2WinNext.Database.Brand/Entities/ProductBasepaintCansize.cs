/*
 * Offers a base paint in one can size, with a barcode, a punch flag, optional height, alternative
 * height and weight, and an article id.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;

    public partial class ProductBasepaintCansize
    {
        public int ProductBasepaintId { get; set; }
        public int CansizeId { get; set; }
        public string Barcode { get; set; }
        public bool Punch { get; set; }
        public Nullable<int> Height { get; set; }
        public Nullable<int> AlternativeHeight { get; set; }
        public Nullable<double> Weight { get; set; }
        public string SapArticleId { get; set; }

        public virtual Cansize Cansize { get; set; }
        public virtual ProductBasepaint ProductBasepaint { get; set; }
        /// <summary>
        /// Needs Cansize and Cansize.Unit loaded; Contents 5 with a unit short name of "L" formats
        /// as "5 L".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1}", Cansize.Contents, Cansize.Unit.ShortName);
        }
    }
}
