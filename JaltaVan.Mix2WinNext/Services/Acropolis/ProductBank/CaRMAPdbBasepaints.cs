/*
 * An immutable description of one base paint under one standard. It holds base and paste amount
 * limits, a penalty, an optional top-off paste ID, per-wavelength K and S lists and an optional
 * custom price. Every field is readonly and set only by the full or copy constructor; only
 * CustomPrice can change later. The key is the base paint name, so two base paints with the same
 * name share a key. The price and constraint records here read its ID.
 */
using System;
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    [Serializable]
    internal class CaRMAPdbBasepaints : CaRMAPdbItem
    {
        /// <summary>
        /// Stored as an int but exposed as a double through Amount.
        /// </summary>
        private readonly int _amount;
        private readonly double _basepaintPenalty;
        private const int _parentStandardID = -1;
        private const int _parentBasepaintID = -1;
        private const double _linkFactor = 1;
        private readonly double _minAmount;
        private readonly double _maxAmount;
        private readonly double _minPasteAmount;
        private readonly double _maxPasteAmount;
        private readonly double _minPasteFraction;
        private readonly double _maxPasteFraction;
        private readonly int _maxNrPaste;
        /// <summary>
        /// Stays 0 when no top-off paste is given, because the constructor sets it only for a
        /// non-null paste.
        /// </summary>
        private readonly int _topOffpasteID;
        private readonly int _standardID = -1;
        private readonly int _basepaintID = -1;
        private readonly string _basepaintName = string.Empty;
        /// <summary>
        /// K and S are filled together by the full constructor; their lengths are not checked
        /// against each other or against the wavelength range.
        /// </summary>
        private readonly List<double> _K = new List<double>();
        private readonly List<double> _S = new List<double>();

        internal CaRMAPdbBasepaints()
        {
        }

        internal CaRMAPdbBasepaints(CaRMAPdbBasepaints copyFrom)
        {
            Copy(copyFrom);
            _standardID = copyFrom._standardID;
            _basepaintID = copyFrom._basepaintID;
            _basepaintName = copyFrom._basepaintName;
            _basepaintPenalty = copyFrom._basepaintPenalty;
            _amount = copyFrom._amount;
            _minAmount = copyFrom._minAmount;
            _maxAmount = copyFrom._maxAmount;
            _minPasteAmount = copyFrom._minPasteAmount;
            _maxPasteAmount = copyFrom._maxPasteAmount;
            _minPasteFraction = copyFrom._minPasteFraction;
            _maxPasteFraction = copyFrom._maxPasteFraction;
            _maxNrPaste = copyFrom._maxNrPaste;
            _topOffpasteID = copyFrom._topOffpasteID;
            // Fresh lists, so the copy and the original never share K or S storage.
            _K = new List<double>(copyFrom._K);
            _S = new List<double>(copyFrom._S);
            // The copy takes the price value as it is at copy time; setting it later on either
            // object does not affect the other.
            CustomPrice = copyFrom.CustomPrice;
        }

        internal CaRMAPdbBasepaints(CaRMAPdbStandards standard, int basepaintID, string basepaintName, int amount, double basepaintPenalty, double minAmount, double maxAmount, double minPasteAmount, double maxPasteAmount, double minPasteFraction, double maxPasteFraction, int maxNrPaste, CaRMAPdbPastes topOffpaste, double[] K, double[] S, int firstWL, int WLInterval, int lastWL, double? customPrice)
        {
            // standard is dereferenced without a check and must not be null.
            _standardID = standard.ID;
            _basepaintID = basepaintID;
            _basepaintName = basepaintName;
            _amount = amount;
            _basepaintPenalty = basepaintPenalty;
            _minAmount = minAmount;
            _maxAmount = maxAmount;
            _minPasteAmount = minPasteAmount;
            _maxPasteAmount = maxPasteAmount;
            _minPasteFraction = minPasteFraction;
            _maxPasteFraction = maxPasteFraction;
            _maxNrPaste = maxNrPaste;
            CustomPrice = customPrice;
            if (topOffpaste != null)
            {
                _topOffpasteID = topOffpaste.ID;
            }
            // Both arrays must be present: if either one is null, the other is dropped too and
            // both lists stay empty.
            if (K != null && S != null)
            {
                _K.AddRange(K);
                _S.AddRange(S);
            }
            _firstWavelength = firstWL;
            _wavelengthInterval = WLInterval;
            _lastWavelength = lastWL;
            _tableName = "BasePaints";
            // The key is the name, not the ID, so name collisions collide in any keyed lookup.
            _key = _basepaintName;
        }

        internal int ID
        {
            get { return _basepaintID; }
        }

        internal string Name
        {
            get { return _basepaintName; }
        }

        internal int StandardID
        {
            get { return _standardID; }
        }

        internal double Amount
        {
            get { return _amount; }
        }

        internal double BasepaintPenalty
        {
            get { return _basepaintPenalty; }
        }

        internal double[] KValues
        {
            // Returns a fresh array on each call, so changes to it do not reach the stored values.
            get { return _K.ToArray(); }
        }

        internal double[] SValues
        {
            get { return _S.ToArray(); }
        }

        internal double MinAmount
        {
            get { return _minAmount; }
        }

        internal double MaxAmount
        {
            get { return _maxAmount; }
        }

        /// <summary>
        /// The only mutable member; callers can set or clear the price after construction.
        /// </summary>
        internal double? CustomPrice { get; set; }
    }
}
