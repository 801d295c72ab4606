/*
 * Describes a standard: its ID, name, three Saunderson parameters, a gloss correction and a film
 * thickness, keyed by the ID as text. Other records take a standard and read its ID or Key. All
 * values are set by the full or copy constructor and only read afterwards.
 */
using System;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    [Serializable]
    internal class CaRMAPdbStandards : CaRMAPdbItem
    {
        private int _standardID = -1;
        private string _standardName = string.Empty;
        /// <summary>
        /// NaN marks a value not set; the parameterless constructor leaves all five numbers as NaN.
        /// </summary>
        private double _saundersonAlpha = double.NaN;
        private double _saundersonK1 = double.NaN;
        private double _saundersonK2 = double.NaN;
        private double _glossCorrection = double.NaN;
        private double _filmThickness = double.NaN;
        private string _colorbankDB = string.Empty;

        internal CaRMAPdbStandards()
        {
        }

        internal CaRMAPdbStandards(CaRMAPdbStandards copyFrom)
        {
            // Copy brings over the key, table name and wavelength range before this class copies
            // its own fields.
            Copy(copyFrom);
            _standardID = copyFrom._standardID;
            _standardName = copyFrom._standardName;
            _saundersonAlpha = copyFrom._saundersonAlpha;
            _saundersonK1 = copyFrom._saundersonK1;
            _saundersonK2 = copyFrom._saundersonK2;
            _glossCorrection = copyFrom._glossCorrection;
            _filmThickness = copyFrom._filmThickness;
        }

        internal CaRMAPdbStandards(int standardID, string standardName, double sAlpha, double sK1, double sK2, double glossCorrection, double filmThickness)
        {
            _standardID = standardID;
            _standardName = standardName;
            _saundersonAlpha = sAlpha;
            _saundersonK1 = sK1;
            _saundersonK2 = sK2;
            _glossCorrection = glossCorrection;
            _filmThickness = filmThickness;
            _tableName = "Standards";
            // Example: standard 3 gets the key "3", the same text that the backgrounds record
            // takes as its own key.
            _key = _standardID.ToString();
        }

        internal int ID
        {
            get { return _standardID; }
        }

        internal string Name
        {
            get { return _standardName; }
        }

        internal double SaundersonAlpha
        {
            get { return _saundersonAlpha; }
        }

        internal double SaundersonK1
        {
            get { return _saundersonK1; }
        }

        internal double SaundersonK2
        {
            get { return _saundersonK2; }
        }

        internal double GlossCorrection
        {
            get { return _glossCorrection; }
        }

        internal double FilmThickness
        {
            get { return _filmThickness; }
        }
    }
}
