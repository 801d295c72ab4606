/*
 * Writes a text dump of one product database object to a StringBuilder, reading it through two
 * interfaces: IProductDatabase for base paints, pastes, K/S data, backgrounds, Saunderson values
 * and product details, and IRecipeDatabase for pricing and the constraint flag. The caller passes
 * ID and name lists for base paints and colorants, and these drive the per-item lookups in both
 * directions. Several sections read only the first ID returned by GetBasePaintIDs. DUMP_AsPdb and
 * DUMP_AsRd each set their interface field before calling their section writers, so those writers
 * work only when called through them. Sequences are flattened into comma-separated text by
 * Stringify.
 */
using JaltaVan.VALTETIA.Acropolis.Databases;
using System;
using System.Collections.Generic;
using System.Text;
using Productbank = JaltaVan.VALTETIA.Acropolis.Databases.Productbank;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    class ProductDataDBDCE_DUMPER
    {
        /// <summary>
        /// The source object; it is assigned to both _Ipdb and _Ird, so it implements both
        /// interfaces.
        /// </summary>
        private ProductDataDBDCE _pdb;
        /// <summary>
        /// Caller-supplied base paint IDs and names, looked up ID-to-name and name-to-ID;
        /// _colorantIds and _colorantNames do the same for pastes.
        /// </summary>
        private List<int> _bpIds;
        private List<string> _bpNames;
        private List<int> _colorantIds;
        private List<string> _colorantNames;

        /// <summary>
        /// Null until DUMP_AsPdb runs; _Ird is likewise null until DUMP_AsRd runs.
        /// </summary>
        private IProductDatabase _Ipdb;
        private IRecipeDatabase _Ird;


        internal ProductDataDBDCE_DUMPER(ProductDataDBDCE pdb, List<int> bpIds, List<string> bpNames, List<int> colorantIds, List<string> colorantNames)
        {
            _pdb = pdb;
            _bpIds = bpIds;
            _bpNames = bpNames;
            _colorantIds = colorantIds;
            _colorantNames = colorantNames;
        }

        public void DUMP()
        {
        }

        /// <summary>
        /// Points _Ipdb at the source before any section runs, then appends each section in the
        /// fixed order below.
        /// </summary>
        private void DUMP_AsPdb(StringBuilder sb)
        {
            _Ipdb = _pdb;

            DUMPPDB_Backgrounds(sb);
            DUMPPDB_BasepaintID(sb);
            DUMPPDB_BasepaintIDs(sb);
            DUMPPDB_BasepaintName(sb);
            DUMPPDB_BP_PConstraints(sb);
            DUMPPDB_BrandId(sb);
            DUMPPDB_DisableConstraints(sb);
            DUMPPDB_DriverAssembly(sb);
            DUMPPDB_FilmThickness(sb);
            DUMPPDB_GetDarkBackground(sb);
            DUMPPDB_GetKS(sb);
            DUMPPDB_GetLightBackground(sb);
            DUMPPDB_GlossCorrection(sb);
            DUMPPDB_GlossCorrectionNotReset(sb);
            DUMPPDB_PasteID(sb);
            DUMPPDB_PasteIds(sb);
            DUMPPDB_PasteName(sb);
            DUMPPDB_ProductId(sb);
            DUMPPDB_ProductInfoComplete(sb);
            DUMPPDB_ProductInfo(sb);
            DUMPPDB_SaundersonAlpha(sb);
            DUMPPDB_SaundersonK1(sb);
            DUMPPDB_SaundersonK2(sb);
            DUMPPDB_VersionInfo(sb);
        }

        /// <summary>
        /// Expects GetBasePaintIDs to return at least one ID and GetBackGrounds to return at least
        /// two entries; otherwise the indexing throws. Element 0 is labeled light and element 1
        /// dark.
        /// </summary>
        private void DUMPPDB_Backgrounds(StringBuilder sb)
        {
            int[] IDS = _Ipdb.GetBasePaintIDs();
            // In every format in this class, argument {0} is Environment.NewLine, placed at the
            // end, so each value starts at {1} and each call writes one line.
            sb.AppendFormat("BackgroundLight: {1}{0}", Environment.NewLine, Stringify(_Ipdb.GetBackGrounds(IDS[0])[0].Reflection));
            sb.AppendFormat("BackgroundDark: {1}{0}", Environment.NewLine, Stringify(_Ipdb.GetBackGrounds(IDS[0])[1].Reflection));
        }

        /// <summary>
        /// Writes one line per caller-supplied name, showing the ID the database gives for it;
        /// DUMPPDB_BasepaintName does the reverse lookup for the ID list.
        /// </summary>
        private void DUMPPDB_BasepaintID(StringBuilder sb)
        {
            foreach (var name in _bpNames)
            {
                sb.AppendFormat("BasepaintName<{1}> --> Id<{2}>{0}", Environment.NewLine, name, _Ipdb.GetBasePaintID(name));
            }
        }

        private void DUMPPDB_BasepaintIDs(StringBuilder sb)
        {
            sb.AppendFormat("BasepaintIDs {1}{0}", Environment.NewLine, Stringify(_Ipdb.GetBasePaintIDs()));
        }

        private void DUMPPDB_BasepaintName(StringBuilder sb)
        {
            foreach (var id in _bpIds)
            {
                sb.AppendFormat("BasepaintId<{1}> --> Name<{2}>{0}", Environment.NewLine, id, _Ipdb.GetBasePaintName(id));
            }
        }

        private void DUMPPDB_BP_PConstraints(StringBuilder sb)
        {
        }

        private void DUMPPDB_BrandId(StringBuilder sb)
        {
            sb.AppendFormat("BrandId<{1}>{0}", Environment.NewLine, _Ipdb.BrandId);
        }

        private void DUMPPDB_DisableConstraints(StringBuilder sb)
        {
            sb.AppendFormat("DisableConstraints {1}{0}", Environment.NewLine, _Ipdb.ShouldDisableConstraints);
        }

        private void DUMPPDB_DriverAssembly(StringBuilder sb)
        {
            sb.AppendFormat("DriverAssembly {1}{0}", Environment.NewLine, _Ipdb.DriverAssembly);
        }

        /// <summary>
        /// Like the background, gloss and Saunderson sections, this reads its value only for the
        /// first base paint ID.
        /// </summary>
        private void DUMPPDB_FilmThickness(StringBuilder sb)
        {
            int[] IDS = _Ipdb.GetBasePaintIDs();

            sb.AppendFormat("FilmThickness {1}{0}", Environment.NewLine, _Ipdb.GetFilmThickness(IDS[0]));
        }

        private void DUMPPDB_GetDarkBackground(StringBuilder sb)
        {
            int[] IDS = _Ipdb.GetBasePaintIDs();

            sb.AppendFormat("GetDarkBackground: {1}{0}", Environment.NewLine, Stringify(_Ipdb.GetDarkBackground(IDS[0])));
        }

        /// <summary>
        /// For each caller-supplied base paint, walks the K/S data three levels deep (type,
        /// ingredient ID, K/S kind) and writes one line per leaf sequence.
        /// </summary>
        private void DUMPPDB_GetKS(StringBuilder sb)
        {
            foreach (int basepaintId in _bpIds)
            {
                var ksdata = _Ipdb.GetKS(basepaintId);

                foreach (var type in ksdata.Keys)
                {
                    foreach (var ingredientId in ksdata[type].Keys)
                    {
                        foreach (var ksType in ksdata[type][ingredientId].Keys)
                        {
                            sb.AppendFormat("Basepaint {1}: {2}:{3}:{4}:{5}{0}"
                                            , Environment.NewLine
                                            , basepaintId
                                            , type.ToString()
                                            , ingredientId
                                            , ksType.ToString()
                                            , Stringify(ksdata[type][ingredientId][ksType]));
                        }
                    }
                }
            }
        }

        private void DUMPPDB_GetLightBackground(StringBuilder sb)
        {
            int[] IDS = _Ipdb.GetBasePaintIDs();

            sb.AppendFormat("GetLightBackground: {1}{0}", Environment.NewLine, Stringify(_Ipdb.GetLightBackground(IDS[0])));
        }

        private void DUMPPDB_GlossCorrection(StringBuilder sb)
        {
            int[] IDS = _Ipdb.GetBasePaintIDs();

            sb.AppendFormat("GlossCorrection: {1}{0}", Environment.NewLine, _Ipdb.GetGlossCorrection(IDS[0]));
        }

        private void DUMPPDB_GlossCorrectionNotReset(StringBuilder sb)
        {
            int[] IDS = _Ipdb.GetBasePaintIDs();

            sb.AppendFormat("GlossCorrectionNotReset: {1}{0}", Environment.NewLine, _Ipdb.GetGlossCorrectionNotReset(IDS[0]));
        }

        /// <summary>
        /// Paste lookups mirror the base paint ones: names give IDs here, and DUMPPDB_PasteName
        /// turns the colorant IDs into names.
        /// </summary>
        private void DUMPPDB_PasteID(StringBuilder sb)
        {
            foreach (var colorantName in _colorantNames)
            {
                sb.AppendFormat("PasteName<{1}> --> Id<{2}>{0}", Environment.NewLine, colorantName, _Ipdb.GetPasteID(colorantName));
            }
        }

        private void DUMPPDB_PasteIds(StringBuilder sb)
        {
            sb.AppendFormat("PasteIds {1}{0}", Environment.NewLine, Stringify(_Ipdb.GetPasteIds()));
        }

        private void DUMPPDB_PasteName(StringBuilder sb)
        {
            foreach (var colorantId in _colorantIds)
            {
                sb.AppendFormat("PasteId<{1}> --> Name<{2}>{0}", Environment.NewLine, colorantId, _Ipdb.GetPasteName(colorantId));
            }
        }

        private void DUMPPDB_ProductId(StringBuilder sb)
        {
            sb.AppendFormat("ProductId<{1}>{0}", Environment.NewLine, _Ipdb.ProductId);
        }

        /// <summary>
        /// Loads the product for the database's own brand and product ID, then writes its colorants
        /// and each physical model with that model's colorants.
        /// </summary>
        private void DUMPPDB_ProductInfo(StringBuilder sb)
        {
            var product = _Ipdb.GetProduct(_Ipdb.BrandId, _Ipdb.ProductId);

            sb.AppendFormat("ProductName<{1}>{0}", Environment.NewLine, product.Name);

            DUMPPDB_ProductColorants(sb, product.Colorants);
            DUMPPDB_ProductPhysicalModels(sb, product.PhysicalModels);
        }

        /// <summary>
        /// One line per product colorant with its ID, name, type and full K and S sequences.
        /// </summary>
        private void DUMPPDB_ProductColorants(StringBuilder sb, Productbank.ColorantCollection colorants)
        {
            foreach (var colorant in colorants.Values)
            {
                sb.AppendFormat("productcolorant:<{1}> name:<{2}> type:<{3}> K:{4} S:{5}{0}"
                                , Environment.NewLine
                                , colorant.ID
                                , colorant.Name
                                , colorant.Type
                                , Stringify(colorant.KValues)
                                , Stringify(colorant.SValues));
            }
        }

        /// <summary>
        /// For each physical model, writes its name, base paint data and Saunderson values, then
        /// lists base colorants before paste colorants using the same helper.
        /// </summary>
        private void DUMPPDB_ProductPhysicalModels(StringBuilder sb, Productbank.PhysicalModelCollection ppms)
        {
            foreach (var ppm in ppms.Values)
            {
                sb.AppendFormat("PhysicalModelName<{1}>{0}", Environment.NewLine, ppm.Name);
                sb.AppendFormat("BasepaintID:<{1}> name:<{2}> amount_ml:{3}{0}"
                                , Environment.NewLine
                                , ppm.BasePaintID
                                , ppm.BaseColorantName
                                , ppm.BaseAmount_mls);
                sb.AppendFormat("SaundersonAlpha: {1}{0}", Environment.NewLine, ppm.SaundersonAlphas);
                sb.AppendFormat("SaundersonK1: {1}{0}", Environment.NewLine, ppm.SaundersonK1s);
                sb.AppendFormat("SaundersonK2: {1}{0}", Environment.NewLine, ppm.SaundersonK2s);

                DUMPPDB_ProductPhysicalModelColorants(sb, ppm.BaseColorants);
                DUMPPDB_ProductPhysicalModelColorants(sb, ppm.PasteColorants);
            }
        }

        /// <summary>
        /// Writes three parts per colorant: its bounds and amounts, its K/S and Saunderson values,
        /// and the product-level colorant it refers to.
        /// </summary>
        private void DUMPPDB_ProductPhysicalModelColorants(StringBuilder sb, Productbank.PhysicalColerantCollection colorants)
        {
            foreach (var subcolorant in colorants.Values)
            {
                // This format has no {0}, so the bounds line and the K/S line below end up on one
                // output line.
                sb.AppendFormat("colorantId<{1}> name:<2> low:{3} up:{4} base:{5} min:{6} max:{7}"
                                , Environment.NewLine
                                , subcolorant.ID
                                , subcolorant.Name
                                , subcolorant.LowerBound
                                , subcolorant.UpperBound
                                , subcolorant.BaseAmount_ml
                                , subcolorant.Minpaste_ml
                                , subcolorant.Maxpaste_ml);
                sb.AppendFormat("K:<{1}> S:<{2}> alpha:<{3}> K1:{4} K2:{5}{0}"
                                , Environment.NewLine
                                , Stringify(subcolorant.KValues)
                                , Stringify(subcolorant.SValues)
                                , subcolorant.SaundersonAlpha
                                , subcolorant.SaundersonK1
                                , subcolorant.SaundersonK2);

                // Reads subcolorant.Colorant, which must not be null for each entry.
                sb.AppendFormat("ppm.productcolorant:<{1}> name:<{2}> type:<{3}> K:{4} S:{5}{0}"
                                , Environment.NewLine
                                , subcolorant.Colorant.ID
                                , subcolorant.Colorant.Name
                                , subcolorant.Colorant.Type
                                , Stringify(subcolorant.Colorant.KValues)
                                , Stringify(subcolorant.Colorant.SValues));
            }
        }

        /// <summary>
        /// Asks whether the product for the database's own brand and product ID is complete.
        /// </summary>
        private void DUMPPDB_ProductInfoComplete(StringBuilder sb)
        {
            sb.AppendFormat("ProductInfoComplete: {1}{0}", Environment.NewLine, _Ipdb.IsProductComplete(_Ipdb.BrandId, _Ipdb.ProductId));
        }

        private void DUMPPDB_SaundersonAlpha(StringBuilder sb)
        {
            int[] IDS = _Ipdb.GetBasePaintIDs();

            sb.AppendFormat("SaundersonAlpha: {1}{0}", Environment.NewLine, _Ipdb.GetSaundersonAlpha(IDS[0]));
        }

        private void DUMPPDB_SaundersonK1(StringBuilder sb)
        {
            int[] IDS = _Ipdb.GetBasePaintIDs();

            sb.AppendFormat("SaundersonK1: {1}{0}", Environment.NewLine, _Ipdb.GetSaundersonK1(IDS[0]));
        }

        private void DUMPPDB_SaundersonK2(StringBuilder sb)
        {
            int[] IDS = _Ipdb.GetBasePaintIDs();

            sb.AppendFormat("SaundersonK2: {1}{0}", Environment.NewLine, _Ipdb.GetSaundersonK2(IDS[0]));
        }

        private void DUMPPDB_VersionInfo(StringBuilder sb)
        {
            sb.AppendFormat("VersionInfo: {1}{0}", Environment.NewLine, _Ipdb.GetVersionInfo());
        }




        /// <summary>
        /// Points _Ird at the same source, then adds a blank line to separate the recipe-database
        /// section from anything already in the builder.
        /// </summary>
        private void DUMP_AsRd(StringBuilder sb)
        {
            _Ird = _pdb;

            sb.AppendLine();

            DUMPRDB_BasepaintPrice(sb);
            DUMPRDB_PastePrice(sb);
            DUMPRDB_DisableConstraints(sb);
        }

        private void DUMPRDB_BasepaintPrice(StringBuilder sb)
        {
        }

        /// <summary>
        /// One line per pricing entry, showing the key and its stored value.
        /// </summary>
        private void DUMPRDB_PastePrice(StringBuilder sb)
        {
            var PricingData = _Ird.PricingData;
            foreach (var ID in PricingData.Keys)
            {
                sb.AppendFormat("PastePrice {1} = {2}{0}", Environment.NewLine, ID, PricingData[ID]);
            }
        }

        private void DUMPRDB_DisableConstraints(StringBuilder sb)
        {
            sb.AppendFormat("DisableConstraints {1}{0}", Environment.NewLine, _Ird.DisableConstraints);
        }




        /// <summary>
        /// Joins the items with ", ", and an empty sequence gives an empty string. Doubles are
        /// formatted with eight decimals, so {1.5, 2.0} gives "1.50000000, 2.00000000"; other items
        /// use their default string form.
        /// </summary>
        private string Stringify<T>(IEnumerable<T> data)
        {
            string prefix = string.Empty;
            StringBuilder sb = new StringBuilder();

            foreach (var item in data)
            {
                // The type test works on each item, so a sequence typed as object still gets the
                // fixed-decimal format for its double elements.
                if (item is double)
#pragma warning disable AvoidSpecifiedCultureInfo
                    sb.AppendFormat("{0}{1:0.00000000}", prefix, item);
#pragma warning restore AvoidSpecifiedCultureInfo
                else
                    sb.AppendFormat("{0}{1}", prefix, item);

                // The separator is set after the first item, so there is no leading comma.
                prefix = ", ";
            }

            return sb.ToString();
        }
    }
}
