/*
 * An immutable record that links a standard, a base paint and a paste with an allowed flag and
 * optional minimum and maximum amounts. It writes itself as one XML element named after its table.
 * Its key is built from the base paint and paste IDs only, so the standard ID plays no part in it.
 * NaN marks an absent amount and suppresses the matching XML element.
 */
using System;
using System.Globalization;
using System.Xml;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    [Serializable]
    internal class CaRMAPdbBP_PConstraints : CaRMAPdbItem
    {
        private readonly bool _allowed;
        /// <summary>
        /// -1 marks an ID that was never set; the parameterless constructor keeps these defaults
        /// and leaves _tableName empty.
        /// </summary>
        private readonly int _standardID = -1;
        private readonly int _basepaintID = -1;
        private readonly int _pasteID = -1;
        /// <summary>
        /// NaN means no limit was given, and WriteXml tests for it so that no element is written
        /// for it.
        /// </summary>
        private readonly double _minAmount = double.NaN;
        private readonly double _maxAmount = double.NaN;

        internal CaRMAPdbBP_PConstraints()
        {
        }

        internal CaRMAPdbBP_PConstraints(CaRMAPdbBP_PConstraints copyFrom)
        {
            // Copy brings over the base-class wavelength range, table name and key before this
            // class copies its own fields.
            Copy(copyFrom);
            _standardID = copyFrom._standardID;
            _basepaintID = copyFrom._basepaintID;
            _pasteID = copyFrom._pasteID;
            _allowed = copyFrom._allowed;
            _minAmount = copyFrom._minAmount;
            _maxAmount = copyFrom._maxAmount;
        }

        /// <summary>
        /// standard, basepaint and paste are dereferenced without checks, so none of them may be
        /// null.
        /// </summary>
        internal CaRMAPdbBP_PConstraints(CaRMAPdbStandards standard, CaRMAPdbBasepaints basepaint, CaRMAPdbPastes paste, bool allowed, double minAmount, double maxAmount)
        {
            _standardID = standard.ID;
            _basepaintID = basepaint.ID;
            _pasteID = paste.ID;
            _allowed = allowed;
            _minAmount = minAmount;
            _maxAmount = maxAmount;
            _tableName = "BP_PConstraints";
            // Example: base paint 12 and paste 7 give the key "12 7".
            _key = string.Format("{0} {1}", _basepaintID, _pasteID);
        }

        internal double MinAmount
        {
            get { return _minAmount; }
        }

        internal double MaxAmount
        {
            get { return _maxAmount; }
        }

        internal bool Allowed
        {
            get { return _allowed; }
        }

        public void WriteXml(XmlWriter writer)
        {
            // The element name comes from _tableName, which only the full constructor sets or the
            // copy constructor copies.
            writer.WriteStartElement(_tableName);

            writer.WriteElementString("StandardID", _standardID.ToString());
            writer.WriteElementString("BasePaintID", _basepaintID.ToString());
            writer.WriteElementString("PasteID", _pasteID.ToString());
            // bool.ToString writes "True" or "False".
            writer.WriteElementString("Allowed", _allowed.ToString());
            if (!double.IsNaN(_minAmount))
            {
                // Invariant culture keeps a period as the decimal separator whatever the machine's
                // locale, so 0.5 is always written as "0.5".
                writer.WriteElementString("MinAmount", _minAmount.ToString(CultureInfo.InvariantCulture));
            }
            if (!double.IsNaN(_maxAmount))
            {
                writer.WriteElementString("MaxAmount", _maxAmount.ToString(CultureInfo.InvariantCulture));
            }

            writer.WriteEndElement();
        }
    }
}
