/*
 * Color values with CIE L, a and b as required doubles, an Rgb string, optional gloss values and a
 * raw Data string, linked from ColorReflectance rows and from Substrate.
 */
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    using System;
    using System.Collections.Generic;
    
    public partial class Reflectance
    {
        public int ReflectanceId { get; set; }
        public string Acc { get; set; }
        public double CieL { get; set; }
        public double Ciea { get; set; }
        public double Cieb { get; set; }
        public string Rgb { get; set; }
        public Nullable<double> GlossDataColor { get; set; }
        public Nullable<double> Gloss2014 { get; set; }
        public string Data { get; set; }

        public virtual ICollection<ColorReflectance> ColorReflectances { get; set; }
    }
}
