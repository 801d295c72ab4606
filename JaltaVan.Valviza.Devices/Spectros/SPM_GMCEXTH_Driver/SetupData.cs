/*
 * Holds one set of device setup values, mostly as small integer indices, parsed from an array of
 * strings in a fixed field order. The range-checked properties can then change single values.
 * Command turns the values back into carriage-return-separated text in the same order it was read,
 * and ToString maps each index through the matching description table for display. The constructor
 * and Command share one field order, so reordering either one shifts every value after the change.
 */
using System;

namespace JaltaVan.Valviza.Devices.Spectros.SPM_GMCEXTH_Driver
{
    internal class SetupData
    {
        private int _dataMode;
        private int _observer;
        private int _illuminant_1;
        private int _colorEquation;
        private int _colorRatio;
        private int _photometricRange;
        private int _standardAveraging;
        private int _trialAveraging;
        private int _illuminant_2;
        private int _dateFormat;
        private int _autoNaming;
        private int _autoSave;
        private int _associations;
        private int _tolerances;
        private string _prefix;

        /// <summary>
        /// Each table is read by position in ToString: the stored index selects the entry, so a
        /// DataMode of 1 displays as the second entry and a DateFormat of 1 as the second date
        /// entry.
        /// </summary>
        private string[] _dataModeDescriptions = { "SAV/SCE", "SAV/SCI", "RAV/SCI", "RAV/SCE" };
        private string[] _observerDescriptions = { "2 degree", "10 degree" };
        /// <summary>
        /// One table serves both illuminant fields; ToString indexes it with the active and with
        /// the secondary illuminant.
        /// </summary>
        private string[] _illuminantDescriptions = { "A", "C", "D50", "D55", "D65", "D75", "F2", "F7", "F11", "M23", "M65", "M75", "TL83", "TL84", "TL85", "U30" };
        private string[] _colorEquationDescriptions = { "CIELab", "LCh", "Lab", "FMCII", "CMC", "CIE94", "Munsell" };
        private string[] _colorRatioDescriptions = { "1:1", "2:1" };
        private string[] _photometricRangeDescriptions = { "120%", "200%" };
        private string[] _dateFormatDescriptions = { "m/d/y", "d/m/y" };
        private string[] _autoNamingDescriptions = { "OFF", "STD#", "PRE#", "STD+", "PRE+" };
        private string[] _autoSaveDescriptions = { "NONE", "STD", "TRIAL", "BOTH" };
        private string[] _associationsDescriptions = { "NO", "YES" };
        private string[] _tolerancesDescriptions = { "SYS", "STD" };

        /// <summary>
        /// Needs at least 14 elements, in the same order that Command writes them. Each element is
        /// parsed with Convert.ToInt32, which throws FormatException on non-numeric text and turns
        /// a null element into 0. Values stored here skip the setters' range checks, so ToString
        /// only works when the incoming indices fall inside their tables.
        /// </summary>
        internal SetupData(string[] spectroData)
        {
            _dataMode = Convert.ToInt32(spectroData[0]);
            _observer = Convert.ToInt32(spectroData[1]);
            _illuminant_1 = Convert.ToInt32(spectroData[2]);
            _colorEquation = Convert.ToInt32(spectroData[3]);
            _colorRatio = Convert.ToInt32(spectroData[4]);
            _photometricRange = Convert.ToInt32(spectroData[5]);
            _standardAveraging = Convert.ToInt32(spectroData[6]);
            _trialAveraging = Convert.ToInt32(spectroData[7]);
            _illuminant_2 = Convert.ToInt32(spectroData[8]);
            _dateFormat = Convert.ToInt32(spectroData[9]);
            _autoNaming = Convert.ToInt32(spectroData[10]);
            _autoSave = Convert.ToInt32(spectroData[11]);
            _associations = Convert.ToInt32(spectroData[12]);
            _tolerances= Convert.ToInt32(spectroData[13]);
            // A 15th element holds the prefix. Substring(1, 7) drops its first character and keeps
            // the next seven, so that element needs at least eight characters. With 14 elements
            // the prefix is empty.
            if (spectroData.Length == 15)
                {_prefix = spectroData[14].Substring(1, 7);}
            else
            { _prefix = ""; }
        }

        internal int DataMode
        {
            get { return _dataMode; }
            // Like every setter below, an out-of-range value is ignored rather than rejected:
            // setting 4 here leaves the previous mode in place and raises no error.
            set { if ((value >= 0) && (value <= 3)){ _dataMode = value; } }
        }

        internal int Observer
        {
            get { return _observer; }
            set { if ((value >= 0) && (value <= 1)) { _observer = value; } }
        }

        internal int ActiveIlluminant
        {
            get { return _illuminant_1; }
            set { if ((value >= 0) && (value <= 15)) { _illuminant_1 = value; } }
        }

        internal int ColorEquation
        {
            get { return _colorEquation; }
            set { if ((value >= 0) && (value <= 5)) { _colorEquation = value; } }
        }

        internal int ColorRatio
        {
            get { return _colorRatio; }
            set { if ((value >= 0) && (value <= 1)) { _colorRatio = value; } }
        }

        internal int PhotometricRange
        {
            get { return _photometricRange; }
            set { if ((value >= 0) && (value <= 1)) { _photometricRange = value; } }
        }

        internal int StandardAveraging
        {
            get { return _standardAveraging; }
            // Averaging is a count of measurements, not a table index, so its range starts at 1;
            // ToString prints the number itself followed by "meas.".
            set { if ((value >= 1) && (value <= 9)) { _standardAveraging = value; } }
        }

        internal int TrialAveraging
        {
            get { return _trialAveraging; }
            set { if ((value >= 1) && (value <= 9)) { _trialAveraging = value; } }
        }

        internal int SecondaryIlluminant
        {
            get { return _illuminant_2; }
            set { if ((value >= 0) && (value <= 15)) { _illuminant_2 = value; } }
        }

        internal int DateFormat
        {
            get { return _dateFormat; }
            set { if ((value >= 0) && (value <= 3)) { _dateFormat = value; } }
        }

        internal int AutoNaming
        {
            get { return _autoNaming; }
            set { if ((value >= 0) && (value <= 4)) { _autoNaming = value; } }
        }

        internal int AutoSave
        {
            get { return _autoSave; }
            set { if ((value >= 0) && (value <= 3)) { _autoSave = value; } }
        }

        internal int Associations
        {
            get { return _associations; }
            set { if ((value >= 0) && (value <= 1)) { _associations = value; } }
        }

        internal int Tolerances
        {
            get { return _tolerances; }
            set { if ((value >= 0) && (value <= 1)) { _tolerances = value; } }
        }

        internal string Prefix
        {
            get { return _prefix; }
            // Longer input is cut to its first seven characters, so "ABCDEFGHI" is stored as
            // "ABCDEFG". Shorter values are kept whole.
            set { if (value.Length > 7) { _prefix = value.Substring(0, 7); } else { _prefix = value; } }
        }

        internal string Command
        {
            get
            {
                // Fields are joined with "\r" in constructor order, and the prefix comes last with
                // no separator after it. With an empty prefix the string ends in the tolerances
                // digit and a "\r", for example "...\r0\r".
                return _dataMode.ToString() + "\r" +
                _observer.ToString() + "\r" +
                _illuminant_1.ToString() + "\r" +
                _colorEquation.ToString() + "\r" +
                _colorRatio.ToString() + "\r" +
                _photometricRange.ToString() + "\r" +
                _standardAveraging.ToString() + "\r" +
                _trialAveraging.ToString() + "\r" +
                _illuminant_2.ToString() + "\r" +
                _dateFormat.ToString() + "\r" +
                _autoNaming.ToString() + "\r" +
                _autoSave.ToString() + "\r" +
                _associations.ToString() + "\r" +
                _tolerances.ToString() + "\r" +
                _prefix;
            }
        }

        public override string ToString()
        {
            // Tab-separated display text; from the color ratio onward each value carries a short
            // label. It throws IndexOutOfRangeException if any index lies outside its description
            // table.
            return 
                _dataModeDescriptions[_dataMode] + "\t" +
                _observerDescriptions[_observer] + "\t" +
                _illuminantDescriptions[_illuminant_1] + "\t" +
                _colorEquationDescriptions[_colorEquation] + "\t" +
                "CMC Rat:" + _colorRatioDescriptions[_colorRatio] + "\t" +
                "Range  :" + _photometricRangeDescriptions[_photometricRange] + "\t" +
                "Stand. :" + _standardAveraging.ToString() + " meas.\t" +
                "Trials :" + _trialAveraging.ToString() + " meas.\t" +
                "Sec.Ill:" + _illuminantDescriptions[_illuminant_2] + "\t" +
                "Date   :" + _dateFormatDescriptions[_dateFormat] + "\t" +
                "Aut.nam:" + _autoNamingDescriptions[_autoNaming] + "\t" +
                "Aut.sav:" + _autoSaveDescriptions[_autoSave] + "\t" +
                "Assoc. :" + _associationsDescriptions[_associations] + "\t" +
                "Toler. :" + _tolerancesDescriptions[_tolerances] + "\t" +
                "prefix :" + _prefix;
        }
    }
}
