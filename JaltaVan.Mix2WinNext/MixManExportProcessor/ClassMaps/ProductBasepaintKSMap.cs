/*
 * Maps a wide CSV row, keyed by basepaint and criteria set IDs, onto the entity with one property
 * per column, 88 in all. Besides the two ID columns, it reads three Saunderson values, three gloss
 * and film columns, and five series of sixteen columns each, named K, S, Light, Dark and AbsS
 * followed by 400 to 700 in steps of 20. The series columns and the three Saunderson columns
 * default to 0.0 when the field is empty, while the ID, gloss and film columns have none. Because
 * binding is by name, column order in the file is free.
 */
namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    using CsvHelper.Configuration;
    using Database.Brand.Entities;

    /// <summary>
    /// Product Basepaint KS Mapping.
    /// </summary>
    public sealed class ProductBasepaintKSMap : ClassMap<ProductBasepaintKS>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductBasepaintKSMap" /> class.
        /// </summary>
        public ProductBasepaintKSMap()
        {
            // The two ID columns have no default, so an empty value goes through normal conversion
            // for the property's type rather than falling back to a fixed number.
            this.Map(m => m.ProductBasepaintId).Name("[ProductBasepaintID]");
            this.Map(m => m.CriteriaSetId).Name("[CriteriaSetID]");
            // The three Saunderson columns default to 0.0, so after reading, an empty field and an
            // explicit 0 give the same value.
            this.Map(m => m.SaundersonK1).Name("[SaundersonK1]").Default(0.0);
            this.Map(m => m.SaundersonK2).Name("[SaundersonK2]").Default(0.0);
            this.Map(m => m.SaundersonAlpha).Name("[SaundersonAlpha]").Default(0.0);
            // Unlike the columns around them, GlossCorrection, Gloss2014Units and WetFilmThickness
            // carry no default, so empty fields in these three columns are left to the property
            // type's converter.
            this.Map(m => m.GlossCorrection).Name("[GlossCorrection]");
            this.Map(m => m.Gloss2014Units).Name("[Gloss2014Units]");
            this.Map(m => m.WetFilmThickness).Name("[WetFilmThickness]");
            // The K series has sixteen columns, K400 to K700 in steps of 20, since (700 - 400) /
            // 20 + 1 = 16, and each defaults to 0.0. The S, Light, Dark and AbsS series below
            // repeat exactly this suffix set, so adding a suffix means adding a line to each of
            // the five series.
            this.Map(m => m.K400).Name("[K400]").Default(0.0);
            this.Map(m => m.K420).Name("[K420]").Default(0.0);
            this.Map(m => m.K440).Name("[K440]").Default(0.0);
            this.Map(m => m.K460).Name("[K460]").Default(0.0);
            this.Map(m => m.K480).Name("[K480]").Default(0.0);
            this.Map(m => m.K500).Name("[K500]").Default(0.0);
            this.Map(m => m.K520).Name("[K520]").Default(0.0);
            this.Map(m => m.K540).Name("[K540]").Default(0.0);
            this.Map(m => m.K560).Name("[K560]").Default(0.0);
            this.Map(m => m.K580).Name("[K580]").Default(0.0);
            this.Map(m => m.K600).Name("[K600]").Default(0.0);
            this.Map(m => m.K620).Name("[K620]").Default(0.0);
            this.Map(m => m.K640).Name("[K640]").Default(0.0);
            this.Map(m => m.K660).Name("[K660]").Default(0.0);
            this.Map(m => m.K680).Name("[K680]").Default(0.0);
            this.Map(m => m.K700).Name("[K700]").Default(0.0);
            // The S series uses the same sixteen suffixes as K, with header text equal to the
            // property name in brackets.
            this.Map(m => m.S400).Name("[S400]").Default(0.0);
            this.Map(m => m.S420).Name("[S420]").Default(0.0);
            this.Map(m => m.S440).Name("[S440]").Default(0.0);
            this.Map(m => m.S460).Name("[S460]").Default(0.0);
            this.Map(m => m.S480).Name("[S480]").Default(0.0);
            this.Map(m => m.S500).Name("[S500]").Default(0.0);
            this.Map(m => m.S520).Name("[S520]").Default(0.0);
            this.Map(m => m.S540).Name("[S540]").Default(0.0);
            this.Map(m => m.S560).Name("[S560]").Default(0.0);
            this.Map(m => m.S580).Name("[S580]").Default(0.0);
            this.Map(m => m.S600).Name("[S600]").Default(0.0);
            this.Map(m => m.S620).Name("[S620]").Default(0.0);
            this.Map(m => m.S640).Name("[S640]").Default(0.0);
            this.Map(m => m.S660).Name("[S660]").Default(0.0);
            this.Map(m => m.S680).Name("[S680]").Default(0.0);
            this.Map(m => m.S700).Name("[S700]").Default(0.0);
            // The Light series has sixteen columns with the same suffixes and the 0.0 default; for
            // each Light and Dark column, the property and header names match apart from the
            // brackets.
            this.Map(m => m.Light400).Name("[Light400]").Default(0.0);
            this.Map(m => m.Light420).Name("[Light420]").Default(0.0);
            this.Map(m => m.Light440).Name("[Light440]").Default(0.0);
            this.Map(m => m.Light460).Name("[Light460]").Default(0.0);
            this.Map(m => m.Light480).Name("[Light480]").Default(0.0);
            this.Map(m => m.Light500).Name("[Light500]").Default(0.0);
            this.Map(m => m.Light520).Name("[Light520]").Default(0.0);
            this.Map(m => m.Light540).Name("[Light540]").Default(0.0);
            this.Map(m => m.Light560).Name("[Light560]").Default(0.0);
            this.Map(m => m.Light580).Name("[Light580]").Default(0.0);
            this.Map(m => m.Light600).Name("[Light600]").Default(0.0);
            this.Map(m => m.Light620).Name("[Light620]").Default(0.0);
            this.Map(m => m.Light640).Name("[Light640]").Default(0.0);
            this.Map(m => m.Light660).Name("[Light660]").Default(0.0);
            this.Map(m => m.Light680).Name("[Light680]").Default(0.0);
            this.Map(m => m.Light700).Name("[Light700]").Default(0.0);
            // The Dark series mirrors Light column for column.
            this.Map(m => m.Dark400).Name("[Dark400]").Default(0.0);
            this.Map(m => m.Dark420).Name("[Dark420]").Default(0.0);
            this.Map(m => m.Dark440).Name("[Dark440]").Default(0.0);
            this.Map(m => m.Dark460).Name("[Dark460]").Default(0.0);
            this.Map(m => m.Dark480).Name("[Dark480]").Default(0.0);
            this.Map(m => m.Dark500).Name("[Dark500]").Default(0.0);
            this.Map(m => m.Dark520).Name("[Dark520]").Default(0.0);
            this.Map(m => m.Dark540).Name("[Dark540]").Default(0.0);
            this.Map(m => m.Dark560).Name("[Dark560]").Default(0.0);
            this.Map(m => m.Dark580).Name("[Dark580]").Default(0.0);
            this.Map(m => m.Dark600).Name("[Dark600]").Default(0.0);
            this.Map(m => m.Dark620).Name("[Dark620]").Default(0.0);
            this.Map(m => m.Dark640).Name("[Dark640]").Default(0.0);
            this.Map(m => m.Dark660).Name("[Dark660]").Default(0.0);
            this.Map(m => m.Dark680).Name("[Dark680]").Default(0.0);
            this.Map(m => m.Dark700).Name("[Dark700]").Default(0.0);
            // AbsS is the last group of sixteen. Together the five series give 5 × 16 = 80
            // columns, and with the three Saunderson columns that makes 83 defaulted columns out
            // of 88 mapped.
            this.Map(m => m.AbsS400).Name("[AbsS400]").Default(0.0);
            this.Map(m => m.AbsS420).Name("[AbsS420]").Default(0.0);
            this.Map(m => m.AbsS440).Name("[AbsS440]").Default(0.0);
            this.Map(m => m.AbsS460).Name("[AbsS460]").Default(0.0);
            this.Map(m => m.AbsS480).Name("[AbsS480]").Default(0.0);
            this.Map(m => m.AbsS500).Name("[AbsS500]").Default(0.0);
            this.Map(m => m.AbsS520).Name("[AbsS520]").Default(0.0);
            this.Map(m => m.AbsS540).Name("[AbsS540]").Default(0.0);
            this.Map(m => m.AbsS560).Name("[AbsS560]").Default(0.0);
            this.Map(m => m.AbsS580).Name("[AbsS580]").Default(0.0);
            this.Map(m => m.AbsS600).Name("[AbsS600]").Default(0.0);
            this.Map(m => m.AbsS620).Name("[AbsS620]").Default(0.0);
            this.Map(m => m.AbsS640).Name("[AbsS640]").Default(0.0);
            this.Map(m => m.AbsS660).Name("[AbsS660]").Default(0.0);
            this.Map(m => m.AbsS680).Name("[AbsS680]").Default(0.0);
            this.Map(m => m.AbsS700).Name("[AbsS700]").Default(0.0);
        }
    }
}
