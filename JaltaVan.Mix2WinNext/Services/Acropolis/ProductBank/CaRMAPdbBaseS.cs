/*
 * Stores a list of per-wavelength values named absolute S for a standard and an optional base
 * paint, keyed by both IDs. AbsoluteS returns a new array on each call, so readers cannot change
 * the stored list.
 */
using System;
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    [Serializable]
    internal class CaRMAPdbBaseS : CaRMAPdbItem
    {
        private int _basepaintID;
        private int _standardID = -1;
        private List<double> _absoluteS = new List<double>();

        internal CaRMAPdbBaseS()
        {
        }

        internal CaRMAPdbBaseS(CaRMAPdbBaseS copyFrom)
        {
            Copy(copyFrom);
            _standardID = copyFrom._standardID;
            _basepaintID = copyFrom._basepaintID;
            _absoluteS = new List<double>(copyFrom._absoluteS);
        }

        internal CaRMAPdbBaseS(CaRMAPdbStandards standard, CaRMAPdbBasepaints basepaint, double[] Sabs, int firstWL, int WLInterval, int lastWL)
        {
            _standardID = standard.ID;
            // A null base paint leaves _basepaintID at 0 rather than -1, so standard 3 without a
            // base paint gets the key "3 0".
            if (basepaint != null)
            {
                _basepaintID = basepaint.ID;
            }
            _absoluteS.AddRange(Sabs);
            _firstWavelength = firstWL;
            _wavelengthInterval = WLInterval;
            _lastWavelength = lastWL;
            _tableName = "Base_S";
            _key = string.Format("{0} {1}", _standardID, _basepaintID);
        }

        internal double[] AbsoluteS
        {
            // ToArray copies on every read, so cache the result when reading it in a loop.
            get { return _absoluteS.ToArray(); }
        }
    }
}
