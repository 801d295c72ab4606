using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    /// <summary>
    /// Base for product bank items: table name, key and the wavelength grid used for per-wavelength
    /// values.
    /// </summary>
    internal abstract class CaRMAPdbItem
    {
        #region Protected constants

        protected const int MAXNAMELENGTH = 50;

        #endregion

        #region Protected data

        /// <summary>
        /// The default grid is 400 to 700 in steps of 20, which gives 16 points at indices 0 to 15.
        /// </summary>
        protected int _firstWavelength = 400;
        protected int _wavelengthInterval = 20;
        protected int _lastWavelength = 700;
        protected string _tableName = string.Empty;
        protected string _key = string.Empty;

        #endregion

        #region Properties

        internal string Key
        {
            get { return _key; }
        }

        #endregion

        #region Protected methods

        protected void Copy(CaRMAPdbItem copyFrom)
        {
            _firstWavelength = copyFrom._firstWavelength;
            _wavelengthInterval = copyFrom._wavelengthInterval;
            _lastWavelength = copyFrom._lastWavelength;
            _tableName = copyFrom._tableName;
            _key = copyFrom.Key;
        }

        /// <summary>
        /// Writes a double per wavelength taken from field storage to XML with the provided prefix added to the value of a wavelength. 
        /// </summary>
        /// <param name="writer">XML writer that's associated with the document that needs to be filled.</param>
        /// <param name="storage">Table of values, one per wavelength in the range dictated by the wavelength fields.</param>
        /// <param name="prefix">String that will form a prefix for the name of the block in XML that's synthesized from the provided prefix and the value of the wavelength.</param>
        protected void WriteDoublePerWavelengthToXml(XmlWriter writer, List<double> storage, string prefix)
        {
            // Empty storage writes nothing. Non-empty storage must hold a value for every grid
            // wavelength, or the indexer throws.
            if (storage.Count > 0)
            {
                // The last wavelength is included.
                for (int w = _firstWavelength; w <= _lastWavelength; w = w + _wavelengthInterval)
                {
                    // The element name is the prefix followed by the wavelength, e.g. "R" and 420
                    // give "R420".
                    writer.WriteElementString(string.Format("{0}{1}", prefix, w), storage[GetIndexFromWavelength(w)].ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        protected int GetIndexFromWavelength(int wav)
        {
            // For example, 460 gives (460 - 400) / 20 = 3. Integer division truncates off-grid
            // values, so 430 gives 1.
            return (wav - _firstWavelength) / _wavelengthInterval;
        }

        #endregion
    }
}
