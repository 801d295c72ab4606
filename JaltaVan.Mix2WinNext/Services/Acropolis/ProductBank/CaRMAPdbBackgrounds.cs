/*
 * Holds two reflectance curves for one standard, sampled over the base-class wavelength range and
 * keyed by that standard's key. A copy gets its own lists. The properties return the live lists,
 * so callers can change the stored values.
 */
using System;
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    [Serializable]
    internal class CaRMAPdbBackgrounds : CaRMAPdbItem
    {
        private int _standardID = -1;
        /// <summary>
        /// One value per wavelength step; the default range of 400 to 700 in steps of 20 needs 16
        /// values, but nothing checks the count against the range.
        /// </summary>
        private List<double> _lightReflectance = new List<double>();
        private List<double> _darkReflectance = new List<double>();

        internal CaRMAPdbBackgrounds()
        {
        }

        internal CaRMAPdbBackgrounds(CaRMAPdbBackgrounds copyFrom)
        {
            // Sets the base fields directly rather than through Copy; this has the same result,
            // because Copy also takes the key, range and table name.
            _standardID = copyFrom._standardID;
            _lightReflectance = new List<double>(copyFrom._lightReflectance);
            _darkReflectance = new List<double>(copyFrom._darkReflectance);
            _firstWavelength = copyFrom._firstWavelength;
            _wavelengthInterval = copyFrom._wavelengthInterval;
            _lastWavelength = copyFrom._lastWavelength;
            _tableName = copyFrom._tableName;
            _key = copyFrom._key;
        }

        internal CaRMAPdbBackgrounds(CaRMAPdbStandards standard, double[] lightReflectance, double[] darkReflectance, int firstWL, int WLInterval, int lastWL)
        {
            _standardID = standard.ID;
            // AddRange copies the elements, so later changes to the caller's arrays do not reach
            // this object; a null array throws ArgumentNullException.
            _lightReflectance.AddRange(lightReflectance);
            _darkReflectance.AddRange(darkReflectance);
            _firstWavelength = firstWL;
            _wavelengthInterval = WLInterval;
            _lastWavelength = lastWL;
            _tableName = "Backgrounds";
            _key = standard.Key;
        }

        public List<double> LightReflectance
        {
            get { return _lightReflectance; }
        }

        public List<double> DarkReflectance
        {
            get { return _darkReflectance; }
        }
    }
}
