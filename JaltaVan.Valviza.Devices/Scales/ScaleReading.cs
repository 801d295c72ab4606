/*
 * Turns a scale's reply to an immediate-value request into a weight reading and converts that
 * reading between weight units. The second constructor does all of the parsing, and only for the
 * "SICS" protocol; it fills the private fields once, and after that the instance only exposes them
 * through read-only members. The reading-available flag gates the value accessors: ScaleValue and
 * ScaleValueByUnit return -1 while no usable reading exists. ToString builds a text summary and
 * calls ScaleValueByUnit to add a gram figure. Non-metric units are converted through
 * ConvertToFactor, which scales the value to grams first.
 */
#region Namespace and using directives
using System;
using System.Globalization;
using JaltaVan.Valviza.Devices.Interop.Scales;
#endregion // Namespace and using directives

#region Namespace JaltaVan.Valviza.Devices.Scales
namespace JaltaVan.Valviza.Devices.Scales
{
    /// <summary>
    /// A scale reading parsed from the scale's response to a P ("immediate current display value") command.
    /// </summary>
    public class ScaleReading : IScaleReading
    {
        #region Private fields
        /// <summary>
        /// The _scale state
        /// </summary>
        private Interop.ScaleState _scaleState;

        /// <summary>
        /// The _scale value
        /// </summary>
        private double _scaleValue;

        /// <summary>
        /// The _scale unit
        /// </summary>
        private Interop.WeightUnits _scaleUnit = Interop.WeightUnits.Unknown;

        /// <summary>
        /// The _scale reading available
        /// </summary>
        private bool _scaleReadingAvailable;

        /// <summary>
        /// The _scale error message
        /// </summary>
        private string _scaleErrorMessage = string.Empty;

        /// <summary>
        /// The _unknown scale unit
        /// </summary>
        private string _unknownScaleUnit = string.Empty;
        #endregion // Private fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleReading"/> class.
        /// </summary>
        public ScaleReading()
        {
            // The parameterless constructor leaves the reading unavailable with the Invalid unit,
            // and the scale state keeps its default enum value.
            this._scaleReadingAvailable = false;
            this._scaleErrorMessage = "No reading available";
            this._scaleUnit = Interop.WeightUnits.Invalid;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleReading"/> class.
        /// </summary>
        /// <param name="ProtocolType">Type of the protocol.</param>
        /// <param name="scale_response">The scale_response.</param>
        public ScaleReading(string ProtocolType, string[] scale_response)
        {
            // These resets override the field initializers; in particular the unit becomes Invalid
            // rather than Unknown, so Invalid later means no unit token was found. A protocol
            // other than "SICS", a null array or fewer than four tokens leaves the object in this
            // unavailable state.
            this._scaleReadingAvailable = false;
            this._scaleErrorMessage = "No reading available";
            this._scaleValue = 0;
            this._scaleUnit = Interop.WeightUnits.Invalid;
            if (ProtocolType == "SICS")
            {
                // sample from the METTLER documentation Reference Manual for MT-SICS Interface Specification
                // OK response:            P S      1.2345   mg \r\n
                // Overload response       P +                 \r\n
                // Underload response      P -                 \r\n
                // Dynamic weighing result P I        2.34   g \r\n
                // Error response          P EL               \r\n

                if (scale_response != null && scale_response.Length >= 4)
                {
                    // The response must already be split into tokens: index 1 is the status, index
                    // 2 the value and index 3 the unit. For example, "P S 1.2345 mg" gives
                    // ["P","S","1.2345","mg"]. A status with no case here, such as "EL", leaves
                    // the state and the "No reading available" message as set above.
                    switch (scale_response[1])
                    {
                        case "S":
                            this._scaleState = Interop.ScaleState.Stable;
                            this._scaleErrorMessage = string.Empty;
                            break;
                        case "I":
                            this._scaleState = Interop.ScaleState.Unstable;
                            this._scaleErrorMessage = "Balance is Unstable";
                            break;
                        case "+":
                            this._scaleState = Interop.ScaleState.Overload;
                            this._scaleErrorMessage = " Balance is overloaded";
                            break;
                        case "-":
                            this._scaleState = Interop.ScaleState.Underload;
                            this._scaleErrorMessage = "Balance is underloaded";
                            break;
                    }
                    // The value and unit are parsed only for a stable reading. Unstable, overload
                    // and underload replies keep their messages, stay unavailable and keep the
                    // value 0.
                    if (_scaleState == Interop.ScaleState.Stable)
                    {
                        double dblval2 = 0;
                        // The invariant culture makes "1.2345" parse with a dot as the decimal
                        // separator on any machine locale. NumberStyles.Any also accepts signs and
                        // thousands separators.
                        if (Double.TryParse(scale_response[2], NumberStyles.Any, CultureInfo.InvariantCulture, out dblval2))
                        {
                            _scaleValue = dblval2;
                            string[] listofuoms = Enum.GetNames(typeof(Interop.WeightUnits));
                            bool okunit = false;
                            if (!string.IsNullOrEmpty(scale_response[3]))
                            {
                                foreach (var wu in listofuoms)
                                {
                                    // The unit is matched case-insensitively against the enum
                                    // member names, so "MG" or "Mg" selects WeightUnits.mg. The
                                    // matched member name, not the raw token, is what gets parsed.
                                    if (wu.ToUpper() == scale_response[3].ToUpper())
                                    {
                                        _scaleUnit = (Interop.WeightUnits)Enum.Parse(typeof(Interop.WeightUnits), wu);
                                        okunit = true;
                                        break;
                                    }
                                }
                                // An unrecognised unit token is kept verbatim and still counts as
                                // a reading, because Unknown is not Invalid. Its message stays
                                // set, which explains why conversions then return -1.
                                if (!okunit)
                                {
                                    _unknownScaleUnit = scale_response[3];
                                    _scaleUnit = Interop.WeightUnits.Unknown;
                                    _scaleErrorMessage = "Unknown weight unit received: " + scale_response[3];
                                }
                            }
                            // The unit can still be Invalid here only when token 3 was null or
                            // empty, because both a matched token and an unmatched token replace
                            // Invalid.
                            if (_scaleUnit != Interop.WeightUnits.Invalid)
                            {
                                _scaleReadingAvailable = true;
                                // The message is cleared only for a recognised unit; an Unknown
                                // unit keeps its explanatory message.
                                if (_scaleUnit != Interop.WeightUnits.Unknown)
                                {
                                    _scaleErrorMessage = string.Empty;
                                }
                            }
                            else
                            {
                                _scaleErrorMessage = "No weight unit received";
                            }
                        }
                        else
                        {
                            _scaleErrorMessage = "Balance value cannot be read: " + scale_response[2];
                        }
                    }
                }
            }
        }
        #endregion // Constructor

        #region Properties
        /// <summary>
        /// Scale Reading Available
        /// </summary>
        public bool ScaleReadingAvailable
        {
            get { return this._scaleReadingAvailable; }
        }

        /// <summary>
        /// Gets the scale status.
        /// </summary>
        /// <value>The scale status.</value>
        public Interop.ScaleState ScaleStatus
        {
            get
            {
                return this._scaleState;
            }
        }

        /// <summary>
        /// Gets the scale value.
        /// </summary>
        /// <value>The scale value.</value>
        public double ScaleValue
        {
            get
            {
                // The accessor returns -1 whenever no reading is available, whatever the stored
                // value is.
                if (this._scaleReadingAvailable)
                {
                    return this._scaleValue;
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Gets the scale unit.
        /// </summary>
        /// <value>The scale unit.</value>
        public Interop.WeightUnits ScaleUnit
        {
            get
            {
                return this._scaleUnit;
            }
        }

        /// <summary>
        /// Gets the unknown scale unit.
        /// </summary>
        /// <value>The unknown scale unit.</value>
        public string UnknownScaleUnit
        {
            get
            {
                return this._unknownScaleUnit;
            }
        }

        /// <summary>
        /// ScaleValues the by unit.
        /// </summary>
        /// <param name="requestedUnit">The requested unit.</param>
        /// <returns>converted scale value</returns>
        public double ScaleValueByUnit(Interop.ConvertToWeightUnits requestedUnit)
        {
            double convertedScaleValue = this._scaleValue;
            // Both guards run before any conversion, so a missing reading or an Unknown unit
            // returns -1.
            if (!_scaleReadingAvailable)
            {
                return -1;
            }
            if (this._scaleUnit == Interop.WeightUnits.Unknown)
            {
                return -1;
            }
            // The two enums are different types, so they are compared by member name; for example,
            // a g reading requested in g comes back unchanged.
            if (this._scaleUnit.ToString() == requestedUnit.ToString())
            {
                return convertedScaleValue;
            }
            switch (this._scaleUnit)
            {
                // Metric sources are converted directly by powers of ten. For example, 1.5 kg
                // requested in g gives 1500, and 250 mg requested in g gives 0.25. A requested
                // unit with no case here returns the value unchanged.
                case Interop.WeightUnits.kg:
                    switch (requestedUnit)
                    {
                        case Interop.ConvertToWeightUnits.g:
                            convertedScaleValue = convertedScaleValue * 1000;
                            break;
                        case Interop.ConvertToWeightUnits.mg:
                            convertedScaleValue = convertedScaleValue * 1000000;
                            break;
                    }
                    break;
                case Interop.WeightUnits.mg:
                    switch (requestedUnit)
                    {
                        case Interop.ConvertToWeightUnits.g:
                            convertedScaleValue = convertedScaleValue / 1000;
                            break;
                        case Interop.ConvertToWeightUnits.kg:
                            convertedScaleValue = convertedScaleValue / 1000000;
                            break;
                    }
                    break;
                case Interop.WeightUnits.g:
                    switch (requestedUnit)
                    {
                        case Interop.ConvertToWeightUnits.mg:
                            convertedScaleValue = convertedScaleValue * 1000;
                            break;
                        case Interop.ConvertToWeightUnits.kg:
                            convertedScaleValue = convertedScaleValue / (double)1000;
                            break;
                    }
                    break;
                // Every other listed unit passes a per-unit factor to ConvertToFactor, which
                // treats value times factor as grams. For example, 10 carat with factor 0.2 gives
                // 2 g, which is 2000 mg or 0.002 kg. A source unit with no case in this switch
                // returns the raw value.
                case Interop.WeightUnits.carat:
                    convertedScaleValue = ConvertToFactor(convertedScaleValue, 0.2, requestedUnit);
                    break;
                case Interop.WeightUnits.ozTroy:
                    convertedScaleValue = ConvertToFactor(convertedScaleValue, 31.10347, requestedUnit);
                    break;
                case Interop.WeightUnits.grain:
                    convertedScaleValue = ConvertToFactor(convertedScaleValue, 0.06479891, requestedUnit);
                    break;
                case Interop.WeightUnits.pound:
                    convertedScaleValue = ConvertToFactor(convertedScaleValue, 453.59237, requestedUnit);
                    break;
                case Interop.WeightUnits.dwt:
                    convertedScaleValue = ConvertToFactor(convertedScaleValue, 4.608316, requestedUnit);
                    break;
                case Interop.WeightUnits.pennyweight:
                    convertedScaleValue = ConvertToFactor(convertedScaleValue, 3.75, requestedUnit);
                    break;
                case Interop.WeightUnits.ounce:
                    convertedScaleValue = ConvertToFactor(convertedScaleValue, 28.34952, requestedUnit);
                    break;
                case Interop.WeightUnits.ozt:
                    convertedScaleValue = ConvertToFactor(convertedScaleValue, 31.10347, requestedUnit);
                    break;
            }
            return convertedScaleValue;
        }

        /// <summary>
        /// ConvertToFactors the specified value.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <param name="factor">The factor.</param>
        /// <param name="targetUnit">The target unit.</param>
        /// <returns>converted value</returns>
        private double ConvertToFactor(
            double val,
            double factor,
            Interop.ConvertToWeightUnits targetUnit)
        {
            double convertedValue = 0;
           
            // Multiplying by the factor gives grams. The switch then rescales the result for mg or
            // kg and leaves any other target, including g, in grams.
            convertedValue = val * factor;
            switch (targetUnit)
            {
                case Interop.ConvertToWeightUnits.mg:
                    convertedValue = convertedValue * 1000;
                    break;
                case Interop.ConvertToWeightUnits.kg:
                    convertedValue = convertedValue / 1000;
                    break;
            }
            return convertedValue;
        }

        /// <summary>
        /// Gets the scale error message.
        /// </summary>
        /// <value>The scale error message.</value>
        public string ScaleErrorMessage
        {
            get
            {
                return this._scaleErrorMessage;
            }
        }
        #endregion // Properties

        #region Overriden methods
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            string outputstring = string.Empty;
            // The error message comes first, so a stable reading with a known unit, whose message
            // is empty, starts with "/".
            outputstring = outputstring + this._scaleErrorMessage;
            if (this._scaleReadingAvailable)
            {
                if (this._scaleUnit != Interop.WeightUnits.Unknown)
                {
                    // For example, a 1.5 kg reading gives "/Actual reading/1.5 kg/Standardized
                    // reading/1500 g". The gram part is skipped when the unit is already g.
                    // Doubles joined into the string this way are formatted with the current
                    // culture.
                    outputstring = outputstring + "/Actual reading/" + this._scaleValue + " " + this._scaleUnit.ToString();
                    if (this._scaleUnit != Interop.WeightUnits.g)
                    {
                        double unitToCompare = this.ScaleValueByUnit(Interop.ConvertToWeightUnits.g);
                        outputstring = outputstring + "/Standardized reading/" + unitToCompare.ToString() + " g";
                    }
                }
                else
                {
                    // For an Unknown unit, the raw unit token is shown with "(?)" and no
                    // standardized value, since the conversion would return -1.
                    outputstring = outputstring + "/" + this._scaleValue + " " + this._unknownScaleUnit + " (?)";
                }
            }
            return outputstring;
        }
        #endregion Overriden methods
    }
}

#endregion Namespace JaltaVan.Valviza.Devices.Scales
