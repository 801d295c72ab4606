/*
 * Holds a can size ID, its contents and a qualifier string. The key is built from contents and
 * qualifier rather than from the ID.
 */
using System;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    [Serializable]
    internal class CaRMAPdbCanSizes : CaRMAPdbItem
    {
        private int _cansizeID = -1;
        /// <summary>
        /// NaN until the full constructor sets it; the base paint price record divides by this
        /// value.
        /// </summary>
        private double _contents = double.NaN;
        private string _contQualifier = string.Empty;

        internal CaRMAPdbCanSizes()
        {
        }

        internal CaRMAPdbCanSizes(CaRMAPdbCanSizes copyFrom)
        {
            Copy(copyFrom);
            _cansizeID = copyFrom._cansizeID;
            _contents = copyFrom._contents;
            _contQualifier = copyFrom._contQualifier;
        }

        internal CaRMAPdbCanSizes(int cansizeID, double contents, string contQualifier)
        {
            _cansizeID = cansizeID;
            _contents = contents;
            _contQualifier = contQualifier;
            _tableName = "CanSizes";
            // Example: contents 2.5 with qualifier "L" gives "2.5-L"; string.Format uses the
            // current culture, so the decimal separator can differ between machines.
            _key = string.Format("{0}-{1}", contents, contQualifier);
        }

        internal int ID
        {
            get { return _cansizeID; }
        }

        internal double Contents
        {
            get { return _contents; }
        }
    }
}
