/*
 * Holds the cost of one colorant, taken from a paste record and keyed by its ID. Unlike the base
 * paint price, its cost can be changed after construction.
 */
using System;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    [Serializable]
    internal class CaRMAPdbColorants_Price : CaRMAPdbItem
    {
        private int _colorantID = -1;
        /// <summary>
        /// NaN until the full constructor or the setter supplies a cost.
        /// </summary>
        private double _cost = double.NaN;

        internal CaRMAPdbColorants_Price()
        {
        }

        internal CaRMAPdbColorants_Price(CaRMAPdbColorants_Price copyFrom)
        {
            Copy(copyFrom);
            _colorantID = copyFrom._colorantID;
            _cost = copyFrom._cost;
        }

        internal CaRMAPdbColorants_Price(CaRMAPdbPastes colorant, double cost)
        {
            _colorantID = colorant.ID;
            _cost = cost;
            _tableName = "Colorants_Price";
            // Example: paste ID 7 gives the key "7".
            _key = _colorantID.ToString();
        }

        internal double Cost
        {
            get { return _cost; }
            set { _cost = value; }
        }

        internal int ColorantId
        {
            get { return _colorantID; }
        }
    }
}
