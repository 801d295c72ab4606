/*
 * Holds the instrument setup as fifteen values, parsed from a string array in a fixed positional
 * order. Callers can change each value through a range-checked setter. Command serialises the
 * values back in that same order as a carriage-return-separated string. ToString turns the numeric
 * codes into readable labels by indexing the description arrays, so stored codes must stay within
 * those arrays' bounds. A setter that gets an out-of-range value keeps the previous value and
 * gives no signal.
 */
#region

using System;

#endregion

namespace JaltaVan.Valviza.Devices.Spectros.SPM_GMCEXTS_Driver
{
    internal class SetupData
    {
        /// <summary>
        /// These are lookup tables for ToString, where each stored code is an index into the
        /// matching array; for example, observer 1 gives "10 degree".
        /// </summary>
        private readonly string[] _associationsDescriptions = {"NO", "YES"};
        private readonly string[] _autoNamingDescriptions = {"OFF", "STD#", "PRE#", "STD+", "PRE+"};
        private readonly string[] _autoSaveDescriptions = {"NONE", "STD", "TRIAL", "BOTH"};
        private readonly string[] _colorEquationDescriptions = {"CIELab", "LCh", "Lab", "FMCII", "CMC", "CIE94", "Munsell"};
        private readonly string[] _colorRatioDescriptions = {"1:1", "2:1"};
        private readonly string[] _dataModeDescriptions = {"SAV/SCE", "SAV/SCI", "RAV/SCI", "RAV/SCE"};
        private readonly string[] _dateFormatDescriptions = {"m/d/y", "d/m/y"};
        private readonly string[] _illuminantDescriptions = {"A", "C", "D50", "D55", "D65", "D75", "F2", "F7", "F11", "M23", "M65", "M75", "TL83", "TL84", "TL85", "U30"};
        private readonly string[] _observerDescriptions = {"2 degree", "10 degree"};
        private readonly string[] _photometricRangeDescriptions = {"120%", "200%"};
        private readonly string[] _tolerancesDescriptions = {"SYS", "STD"};
        private int _associations;
        private int _autoNaming;
        private int _autoSave;
        private int _colorEquation;
        private int _colorRatio;
        private int _dataMode;
        private int _dateFormat;

        /// <summary>
        /// Primary and secondary illuminant codes both index _illuminantDescriptions, which holds
        /// 16 entries, so valid codes run from 0 to 15.
        /// </summary>
        private int _illuminant_1;
        private int _illuminant_2;
        private int _observer;
        private int _photometricRange;

        private string _prefix;
        private int _standardAveraging;
        private int _tolerances;
        private int _trialAveraging;

        /// <summary>
        /// Expects at least 15 entries in the same positional order that Command writes. Entries 0
        /// to 13 are parsed as integers with Convert.ToInt32, which throws FormatException on
        /// non-numeric text, and entry 14 is kept as the prefix string. No range checks run here,
        /// unlike in the setters, so a code read from the array is stored as it is.
        /// </summary>
        internal SetupData(string[] spectroData)
        {
            this._dataMode = Convert.ToInt32(spectroData[0]);
            this._observer = Convert.ToInt32(spectroData[1]);
            this._illuminant_1 = Convert.ToInt32(spectroData[2]);
            this._colorEquation = Convert.ToInt32(spectroData[3]);
            this._colorRatio = Convert.ToInt32(spectroData[4]);
            this._photometricRange = Convert.ToInt32(spectroData[5]);
            this._standardAveraging = Convert.ToInt32(spectroData[6]);
            this._trialAveraging = Convert.ToInt32(spectroData[7]);
            this._illuminant_2 = Convert.ToInt32(spectroData[8]);
            this._dateFormat = Convert.ToInt32(spectroData[9]);
            this._autoNaming = Convert.ToInt32(spectroData[10]);
            this._autoSave = Convert.ToInt32(spectroData[11]);
            this._associations = Convert.ToInt32(spectroData[12]);
            this._tolerances = Convert.ToInt32(spectroData[13]);
            this._prefix = spectroData[14];
        }

        /// <summary>
        /// A value outside 0 to 3 is ignored and the old mode stays; the four valid codes index
        /// _dataModeDescriptions.
        /// </summary>
        internal int DataMode
        {
            get { return this._dataMode; }
            set
            {
                if ((value >= 0) && (value <= 3))
                {
                    this._dataMode = value;
                }
            }
        }

        internal int Observer
        {
            get { return this._observer; }
            set
            {
                if ((value >= 0) && (value <= 1))
                {
                    this._observer = value;
                }
            }
        }

        /// <summary>
        /// Range 0 to 15 matches the 16 illuminant labels, so any accepted value stays printable by
        /// ToString.
        /// </summary>
        internal int ActiveIlluminant
        {
            get { return this._illuminant_1; }
            set
            {
                if ((value >= 0) && (value <= 15))
                {
                    this._illuminant_1 = value;
                }
            }
        }

        internal int ColorEquation
        {
            get { return this._colorEquation; }
            set
            {
                if ((value >= 0) && (value <= 5))
                {
                    this._colorEquation = value;
                }
            }
        }

        internal int ColorRatio
        {
            get { return this._colorRatio; }
            set
            {
                if ((value >= 0) && (value <= 1))
                {
                    this._colorRatio = value;
                }
            }
        }

        internal int PhotometricRange
        {
            get { return this._photometricRange; }
            set
            {
                if ((value >= 0) && (value <= 1))
                {
                    this._photometricRange = value;
                }
            }
        }

        /// <summary>
        /// Unlike the coded settings, averaging is a plain count from 1 to 9 that ToString prints
        /// as a number, not a table index.
        /// </summary>
        internal int StandardAveraging
        {
            get { return this._standardAveraging; }
            set
            {
                if ((value >= 1) && (value <= 9))
                {
                    this._standardAveraging = value;
                }
            }
        }

        internal int TrialAveraging
        {
            get { return this._trialAveraging; }
            set
            {
                if ((value >= 1) && (value <= 9))
                {
                    this._trialAveraging = value;
                }
            }
        }

        internal int SecondaryIlluminant
        {
            get { return this._illuminant_2; }
            set
            {
                if ((value >= 0) && (value <= 15))
                {
                    this._illuminant_2 = value;
                }
            }
        }

        internal int DateFormat
        {
            get { return this._dateFormat; }
            set
            {
                if ((value >= 0) && (value <= 3))
                {
                    this._dateFormat = value;
                }
            }
        }

        internal int AutoNaming
        {
            get { return this._autoNaming; }
            set
            {
                if ((value >= 0) && (value <= 4))
                {
                    this._autoNaming = value;
                }
            }
        }

        internal int AutoSave
        {
            get { return this._autoSave; }
            set
            {
                if ((value >= 0) && (value <= 3))
                {
                    this._autoSave = value;
                }
            }
        }

        internal int Associations
        {
            get { return this._associations; }
            set
            {
                if ((value >= 0) && (value <= 1))
                {
                    this._associations = value;
                }
            }
        }

        internal int Tolerances
        {
            get { return this._tolerances; }
            set
            {
                if ((value >= 0) && (value <= 1))
                {
                    this._tolerances = value;
                }
            }
        }

        /// <summary>
        /// Values longer than 7 characters are cut to their first 7, so "SAMPLE123" becomes
        /// "SAMPLE1"; shorter values are stored unchanged.
        /// </summary>
        internal string Prefix
        {
            get { return this._prefix; }
            set
            {
                if (value.Length > 7)
                {
                    this._prefix = value.Substring(0, 7);
                }
                else
                {
                    this._prefix = value;
                }
            }
        }

        /// <summary>
        /// Joins the fifteen values with "\r" in exactly the constructor's index order, with no
        /// trailing separator, so a Command split on "\r" lines up with the constructor's indexes.
        /// With data mode 2, observer 1 and illuminant 4, the string starts "2\r1\r4\r" and ends
        /// with the prefix.
        /// </summary>
        internal string Command
        {
            get
            {
                return this._dataMode +
                       "\r" + this._observer +
                       "\r" + this._illuminant_1 +
                       "\r" + this._colorEquation +
                       "\r" + this._colorRatio +
                       "\r" + this._photometricRange +
                       "\r" + this._standardAveraging +
                       "\r" + this._trialAveraging +
                       "\r" + this._illuminant_2 +
                       "\r" + this._dateFormat +
                       "\r" + this._autoNaming +
                       "\r" + this._autoSave +
                       "\r" + this._associations +
                       "\r" + this._tolerances +
                       "\r" + this._prefix;
            }
        }

        /// <summary>
        /// Builds a tab-separated summary by looking up each code in its description array, so a
        /// code outside that array's bounds throws IndexOutOfRangeException. For example, data mode
        /// 2 reads "RAV/SCI" and illuminant 4 reads "D65".
        /// </summary>
        public override string ToString()
        {
            var description = this._dataModeDescriptions[this._dataMode] + "\t";
            description += this._observerDescriptions[this._observer] + "\t";
            description += this._illuminantDescriptions[this._illuminant_1] + "\t";
            description += this._colorEquationDescriptions[this._colorEquation] + "\t";
            // From here each field gets an eight-character label such as "Range  :", padded with
            // spaces so the labels share one width.
            description += "CMC Rat:" + this._colorRatioDescriptions[this._colorRatio] + "\t";
            description += "Range  :" + this._photometricRangeDescriptions[this._photometricRange] + "\t";
            // Averaging counts are printed as numbers followed by " meas." rather than looked up
            // in a table.
            description += "Stand. :" + this._standardAveraging + " meas.\t";
            description += "Trials :" + this._trialAveraging + " meas.\t";
            description += "Sec.Ill:" + this._illuminantDescriptions[this._illuminant_2] + "\t";
            description += "Date   :" + this._dateFormatDescriptions[this._dateFormat] + "\t";
            description += "Aut.nam:" + this._autoNamingDescriptions[this._autoNaming] + "\t";
            description += "Aut.sav:" + this._autoSaveDescriptions[this._autoSave] + "\t";
            description += "Assoc. :" + this._associationsDescriptions[this._associations] + "\t";
            description += "Toler. :" + this._tolerancesDescriptions[this._tolerances] + "\t";
            // The prefix is appended as stored, with no tab after it, so the summary ends on it.
            description += "prefix :" + this._prefix;

            return description;
        }
    }
}
