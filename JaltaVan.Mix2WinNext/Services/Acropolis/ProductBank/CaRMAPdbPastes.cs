/*
 * Describes one paste: its ID, name, penalty, wavelength range, optional custom price and density,
 * a do-not-dispense flag, and a list of K and S sets per product base paint. The standard ID is
 * not set by the constructor; it stays -1 until AddStandard is called. The key is the name, and
 * the caller supplies the table name. The colorant price record reads its ID.
 */
using System;
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    [Serializable]
    internal class CaRMAPdbPastes : CaRMAPdbItem
    {
        private readonly double _pastePenalty;
        private readonly int _pasteID = -1;
        private readonly string _pasteName = string.Empty;
        private int _standardID = -1;

        internal CaRMAPdbPastes()
        {
        }

        internal CaRMAPdbPastes(CaRMAPdbPastes copyFrom)
        {
            Copy(copyFrom);
            _standardID = copyFrom._standardID;
            _pasteID = copyFrom._pasteID;
            _pasteName = copyFrom._pasteName;
            _pastePenalty = copyFrom._pastePenalty;
            CustomPrice = copyFrom.CustomPrice;
            // The copy shares the same list object as the source, so AddColorantKs on either one
            // adds to both.
            ProductColorantKsSets = copyFrom.ProductColorantKsSets;
        }

        internal CaRMAPdbPastes(string tableName, int pasteID, string pasteName, double pastePenalty, int firstWL, int WLInterval, int lastWL, double? customPrice)
        {
            _pasteID = pasteID;
            _pasteName = pasteName;
            _pastePenalty = pastePenalty;
            _firstWavelength = firstWL;
            _wavelengthInterval = WLInterval;
            _lastWavelength = lastWL;
            _tableName = tableName;
            _key = _pasteName;
            CustomPrice = customPrice;
            // AddColorantKs needs this list, so it requires an instance built by this constructor
            // or copied from one.
            ProductColorantKsSets = new List<CaRMAPdbColorantKs>();
        }

        internal int ID
        {
            get { return _pasteID; }
        }

        internal string Name
        {
            get { return _pasteName; }
        }

        internal double PastePenalty
        {
            get { return _pastePenalty; }
        }

        internal int StandardID
        {
            get { return _standardID; }
        }

        internal double? CustomPrice { get; set; }
        internal double? Density { get; set; }
        internal bool DoNotDispense { get; set; }
        /// <summary>
        /// Get-only, so the list reference is fixed, but its contents can still grow.
        /// </summary>
        internal IList<CaRMAPdbColorantKs> ProductColorantKsSets { get; }

        public void AddColorantKs(int productBasepaintId, double[] kValues, double[] sValues)
        {
            // Each call appends, so adding twice for the same base paint ID keeps both sets.
            ProductColorantKsSets.Add(new CaRMAPdbColorantKs(productBasepaintId, kValues, sValues));
        }

        public void AddStandard(CaRMAPdbStandards caRmaPdbStandards)
        {
            // Only the ID is kept, and a later call replaces it.
            _standardID = caRmaPdbStandards.ID;
        }
    }
}
