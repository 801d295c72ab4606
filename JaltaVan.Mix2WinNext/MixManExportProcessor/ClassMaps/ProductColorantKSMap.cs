/*
 * Maps one exported CSV row of K and S values onto a ProductColorantKS entity. The row is keyed by
 * product, tinting system, colorant and, when present, product basepaint. The properties are
 * matched to bracketed headers by name, not by column position, so column order in the file does
 * not matter. A rename on either side needs both the entity property and the header string kept in
 * step.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using CsvHelper.Configuration;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.ClassMaps
{
    public sealed class ProductColorantKSMap : ClassMap<ProductColorantKS>
    {
        public ProductColorantKSMap()
        {
            Map(m => m.ProductId, true).Name("[ProductID]");
            Map(m => m.TintingSystemId, true).Name("[TintingSystemID]");
            Map(m => m.ColorantId, true).Name("[ColorantID]");
            // An empty basepaint cell becomes -1, so a row with no basepaint still loads.
            Map(m => m.ProductBasepaintId, true).Name("[ProductBasepaintID]").Default(-1);
            // The K suffixes run from 400 to 700 in steps of 20, giving sixteen columns. For
            // example, 400, 420, up to 700 is (700 - 400) / 20 + 1 = 16.
            Map(m => m.K400, true).Name("[K400]");
            Map(m => m.K420, true).Name("[K420]");
            Map(m => m.K440, true).Name("[K440]");
            Map(m => m.K460, true).Name("[K460]");
            Map(m => m.K480, true).Name("[K480]");
            Map(m => m.K500, true).Name("[K500]");
            Map(m => m.K520, true).Name("[K520]");
            Map(m => m.K540, true).Name("[K540]");
            Map(m => m.K560, true).Name("[K560]");
            Map(m => m.K580, true).Name("[K580]");
            Map(m => m.K600, true).Name("[K600]");
            Map(m => m.K620, true).Name("[K620]");
            Map(m => m.K640, true).Name("[K640]");
            Map(m => m.K660, true).Name("[K660]");
            Map(m => m.K680, true).Name("[K680]");
            Map(m => m.K700, true).Name("[K700]");
            // The S block repeats the same sixteen suffixes, so each K column has a matching S
            // column.
            Map(m => m.S400, true).Name("[S400]");
            Map(m => m.S420, true).Name("[S420]");
            Map(m => m.S440, true).Name("[S440]");
            Map(m => m.S460, true).Name("[S460]");
            Map(m => m.S480, true).Name("[S480]");
            Map(m => m.S500, true).Name("[S500]");
            Map(m => m.S520, true).Name("[S520]");
            Map(m => m.S540, true).Name("[S540]");
            Map(m => m.S560, true).Name("[S560]");
            Map(m => m.S580, true).Name("[S580]");
            Map(m => m.S600, true).Name("[S600]");
            Map(m => m.S620, true).Name("[S620]");
            Map(m => m.S640, true).Name("[S640]");
            Map(m => m.S660, true).Name("[S660]");
            Map(m => m.S680, true).Name("[S680]");
            Map(m => m.S700, true).Name("[S700]");
        }
    }
}
