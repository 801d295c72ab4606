/*
 * Holds the price of one base paint in one can size, with a per-liter cost worked out once at
 * construction from the can's contents. It is keyed by base paint ID and can size ID, and every
 * field is readonly.
 */
namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    internal class CaRMAPdbBasepaints_Price : CaRMAPdbItem
    {
        private readonly int _basepaintID = -1;
        private readonly int _cansizeID = -1;
        /// <summary>
        /// NaN marks a cost that the full constructor never set.
        /// </summary>
        private readonly double _cost = double.NaN;
        private readonly double _costPerLiter = double.NaN;

        public CaRMAPdbBasepaints_Price()
        {
        }

        internal CaRMAPdbBasepaints_Price(CaRMAPdbBasepaints_Price copyFrom)
        {
            Copy(copyFrom);
            _basepaintID = copyFrom._basepaintID;
            _cansizeID = copyFrom._cansizeID;
            _cost = copyFrom._cost;
            _costPerLiter = copyFrom._costPerLiter;
        }

        internal CaRMAPdbBasepaints_Price(CaRMAPdbBasepaints basepaint, CaRMAPdbCanSizes cansize, double cost)
        {
            _basepaintID = basepaint.ID;
            _cansizeID = cansize.ID;
            _cost = cost;
            // The formula gives a per-liter value when Contents is in millilitres, e.g. cost 12.5
            // for Contents 2500 gives 12.5 * 1000 / 2500 = 5; Contents of 0 yields infinity, or
            // NaN when cost is also 0.
            _costPerLiter = cost * 1000 / cansize.Contents;
            _tableName = "BasePaints_Price";
            // The format ends with a space, so base paint 4 in can size 2 gets the key "4 2 ", and
            // lookups must match it exactly.
            _key = string.Format("{0} {1} ", _basepaintID, _cansizeID);
        }

        internal double Cost
        {
            get { return _cost; }
        }

        internal double CostPerLiter
        {
            get { return _costPerLiter; }
        }

        internal int BasepaintID
        {
            get { return _basepaintID; }
        }

        internal int CansizeId
        {
            get { return _cansizeID; }
        }
    }
}
