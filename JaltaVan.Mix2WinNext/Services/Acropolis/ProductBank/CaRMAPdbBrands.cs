/*
 * Holds a brand ID and name, keyed by the ID as text; only the ID is exposed.
 */
using System;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    [Serializable]
    internal class CaRMAPdbBrands : CaRMAPdbItem
    {
        private int _brandID = -1;
        private string _brandName = string.Empty;

        internal CaRMAPdbBrands()
        {
        }

        internal CaRMAPdbBrands(CaRMAPdbBrands copyFrom)
        {
            Copy(copyFrom);
            _brandID = copyFrom._brandID;
            _brandName = copyFrom._brandName;
        }

        internal CaRMAPdbBrands(int brandID, string brandName)
        {
            _brandID = brandID;
            _brandName = brandName;
            _tableName = "Brands";
            // Example: brand 15 gets the key "15".
            _key = brandID.ToString();
        }

        internal int ID
        {
            get { return _brandID; }
        }
    }
}
