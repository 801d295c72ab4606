/*
 * Converts paint amounts between shot sizes, liters, kilograms and MixMan shots, acting as one
 * configured shot size that is either volumetric (fixed factors to MixMan shots and liters) or
 * gravimetric (factors to kilograms plus a density in kg/L). Liters are the common unit:
 * ConvertAmount turns the source amount into liters and asks the target shot size for its amount
 * from liters. Gravimetric conversions to and from MixMan shots go through a single MixMan shot
 * size that is fetched once and shared by every instance. Equality and hashing use only the
 * integer ID.
 */
using System;
using System.Linq;
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.ProductBank;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    public class CaRMAShotSize : ICaRMAShotSize
    {
        #region FIELDS

        /// <summary>
        /// Static, so all instances share one MixMan shot size; AssureMixManShotsize fills it on
        /// the first gravimetric shot conversion, and later calls reuse it.
        /// </summary>
        private static ICaRMAShotSize _mmShots = null;

        private int _id;
        private string _name = "";
        private string _qualifier = "";
        private UnitType _unitType;
        /// <summary>
        /// Volumetric only: amount in this size times _tommshots gives MixMan shots, and MixMan
        /// shots times _frommmshots give amount in this size.
        /// </summary>
        private double _tommshots;
        private double _frommmshots;
        /// <summary>
        /// Volumetric only: liters per unit of this shot size, used to multiply into liters and to
        /// divide back out of liters.
        /// </summary>
        private double _toliters;
        /// <summary>
        /// Gravimetric only: kg per unit of this shot size; _fromKg is the reverse factor, units
        /// per kg.
        /// </summary>
        private double _toKg;
        private double _fromKg;
        /// <summary>
        /// Gravimetric conversions that pass through liters need this value; null or 0 makes them
        /// throw.
        /// </summary>
        private double? _density;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Leaves the unit type at the enum default and every factor at 0.
        /// </summary>
        public CaRMAShotSize()
        { }

        /// <summary>
        /// Constructor for a veolumetric shot size
        /// </summary>
        /// <param name="id">Unique int ID per shotsize</param>
        /// <param name="displayName">displayName seen in Mix client</param>
        /// <param name="mixManName">name corresponding to name used in MixMan in Acropolis DB</param>
        /// <param name="qualifier">The qualifier seem in Mix client</param>
        /// <param name="toMixManShots"></param>
        /// <param name="fromMixManShots"></param>
        /// <param name="toLiters"></param>
        public CaRMAShotSize(int id, string displayName, string mixManName, string qualifier, double toMixManShots, double fromMixManShots, double toLiters)
        {
            _id = id;
            _name = displayName;
            MixManName = mixManName;
            _qualifier = qualifier;
            _tommshots = toMixManShots;
            _frommmshots = fromMixManShots;
            _toliters = toLiters;
            // The kilogram factors stay 0 and the density stays null, so only the volumetric
            // branches of the conversion methods give useful results.
            _unitType = UnitType.Volumetric;
        }

        /// <summary>
        /// Constructor for a gravimetric shot size
        /// </summary>
        /// <param name="id">Unique int ID per shotsize</param>
        /// <param name="displayName">displayName seen in Mix client</param>
        /// <param name="qualifier">The qualifier seem in Mix client</param>
        /// <param name="toKg"></param>
        /// <param name="fromKg"></param>
        public CaRMAShotSize(int id, string displayName, string qualifier, double toKg, double fromKg)
        {
            _id = id;
            _name = displayName;
            _qualifier = qualifier;
            _toKg = toKg;
            _fromKg = fromKg;
            // MixManName stays null and the volumetric factors stay 0; DensityKgPerL must be set
            // afterwards before any conversion that passes through liters.
            _unitType = UnitType.Gravimetric;
        }

        #endregion

        #region PUBLIC METHODS

        public ICaRMAShotSize Copy()
        {
            // Picks the constructor that matches the unit type; only the gravimetric branch passes
            // on the density, which the conversions read only on gravimetric paths.
            if (_unitType == UnitType.Volumetric)
            {
                return new CaRMAShotSize(_id, _name, MixManName, _qualifier, _tommshots, _frommmshots, _toliters);
            }
            else
            {
                return new CaRMAShotSize(_id, _name, _qualifier, _toKg, _fromKg) { DensityKgPerL = _density };
            }
        }

        #endregion

        #region PROPERTIES

        public UnitType UnitType
        {
            get { return _unitType; }
        }

        public int ID
        {
            get { return _id; }
        }

        public string DisplayName
        {
            get { return _name; }
        }

        /// <summary>
        /// The only value that can be changed after construction besides DensityKgPerL; the
        /// gravimetric constructor leaves it null.
        /// </summary>
        public string MixManName
        {
            get;
            set;
        }

        public string ContentQualifier
        {
            get { return _qualifier; }
        }

        public double ToShotsFactor
        {
            get { return _tommshots; }
        }

        public double FromShotsFactor
        {
            get { return _frommmshots; }
        }

        public double ToKgFactor
        {
            get { return _toKg; }
        }

        public double FromKgFactor
        {
            get { return _fromKg; }
        }

        public double? DensityKgPerL
        { 
            get { return _density; }
            set { _density = value; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Volumetric: amount × _tommshots. Gravimetric: amount × _toKg gives kg, divided by
        /// density gives liters, which the shared MixMan size turns into shots. Example: 2 units,
        /// _toKg 0.5, density 1.25 give 1 kg and then 0.8 L.
        /// </summary>
        public double GetAmountInShots(double ShotSpecificAmount)
        {
            double value;
            if (_unitType == UnitType.Volumetric)
            {
                value = ShotSpecificAmount;
                value *= _tommshots;
            }
            else
            {
                // Checked before dividing, so a missing or zero density throws instead of giving
                // infinity or NaN.
                if (!_density.HasValue || _density.Value == 0)
                    throw new InvalidOperationException("Density not set for gravimetric shot size");

                value = ShotSpecificAmount;
                value *= _toKg;
                value /= _density.Value;

                AssureMixManShotsize();
                value = _mmShots.GetShotAmountFromLiters(value);
            }

            return value;
        }

        /// <summary>
        /// Reverse of GetAmountInShots: MixMan shots become liters through the shared MixMan size,
        /// liters × density give kg, and kg × _fromKg give units of this size.
        /// </summary>
        public double GetShotAmountInShotsize(double ShotAmount)
        {
            double value = 0;
            if (_unitType == UnitType.Volumetric)
            {
                value = ShotAmount;
                value *= _frommmshots;
            }
            else
            {
                if (!_density.HasValue || _density.Value == 0)
                    throw new InvalidOperationException("Density not set for gravimetric shot size");

                value = ShotAmount;

                AssureMixManShotsize();
                value = _mmShots.GetAmountInLiters(value);

                value *= _density.Value;
                value *= _fromKg;
            }
            return value;
        }

        /// <summary>
        /// Volumetric divides by liters per unit, so 3 L with _toliters 0.5 give 6. Gravimetric
        /// multiplies by density to get kg, then by _fromKg.
        /// </summary>
        public double GetShotAmountFromLiters(double ShotAmountInLiters)
        {
            double value = 0;
            if (_unitType == UnitType.Volumetric)
            {
                value = ShotAmountInLiters;
                value /= _toliters;
            }
            else
            {
                if (!_density.HasValue || _density.Value == 0)
                    throw new InvalidOperationException("Density not set for gravimetric shot size");

                value = ShotAmountInLiters;
                value *= _density.Value;
                value *= _fromKg;
            }
            return value;
        }

        /// <summary>
        /// Needs only _fromKg, so unlike the liter-based methods it does not check the density.
        /// </summary>
        public double GetShotAmountFromKg(double ShotAmountInKg)
        {
            double value = 0;

            if (_unitType == UnitType.Volumetric)
            {
                throw new InvalidOperationException("Method not applicable for Volumetric units");
            }

            value = ShotAmountInKg;
            value *= _fromKg;
            return value;
        }

        /// <summary>
        /// ConvertAmount uses this to normalize any source amount to liters; the gravimetric path
        /// divides kg by density.
        /// </summary>
        public double GetAmountInLiters(double ShotSpecificAmount)
        {
            double value = 0;

            if (_unitType == UnitType.Volumetric)
            {
                value = ShotSpecificAmount;
                value *= _toliters;
            }
            else
            {
                if (!_density.HasValue || _density.Value == 0)
                    throw new InvalidOperationException("Density not set for gravimetric shot size");

                value = ShotSpecificAmount;
                value *= _toKg;
                value /= _density.Value;
            }

            return value;
        }

        /// <summary>
        /// Works only for gravimetric sizes; the result is amount × _toKg and needs no density.
        /// </summary>
        public double GetAmountInKg(double ShotSpecificAmount)
        {
            double value = 0;

            if (_unitType == UnitType.Volumetric)
            {
                throw new InvalidOperationException("Method not applicable for Volumetric units");
            }

            value = ShotSpecificAmount;
            value *= _toKg;

            return value;
        }

        /// <summary>
        /// If the target equals this size, the amount comes back unchanged. Otherwise it goes
        /// through liters: 4 units of a volumetric size with 0.5 L per unit give 2 L, which become
        /// 8 units of a target with 0.25 L per unit.
        /// </summary>
        public double ConvertAmount(double amount, ICaRMAShotSize toShotSize)
        {
            if (toShotSize.Equals(this).Equals(false))
            {
                //Normalize to liters.
                double litersNormalized = GetAmountInLiters(amount);

                amount = toShotSize.GetShotAmountFromLiters(litersNormalized);
            }

            return amount;
        }

        public override bool Equals(object obj)
        {
            // Only CaRMAShotSize instances can match, so another ICaRMAShotSize implementation
            // with the same ID is not equal; name and factors are ignored.
            ICaRMAShotSize shotSize = obj as CaRMAShotSize;
            if (shotSize == null)
            {
                return false;
            }

            return shotSize.ID == _id;
        }

        public bool IsEqualByDisplayName(string testDisplayName)
        {
            // the UI may append " (MixMan Standard)" to the unit name, e.g. "x1 (MixMan Standard)"
            // so a name containing "(MixMan Standard)" is compared on its first part
            if (DisplayName.Equals(testDisplayName, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            else if (testDisplayName.StartsWith(DisplayName, StringComparison.InvariantCultureIgnoreCase) && testDisplayName.Contains("(MixMan Standard)"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hashes only the ID, so the hash stays consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        public override string ToString()
        {
            return this.DisplayName;
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Fetches the MixMan shot size the first time it is needed and keeps it in the shared
        /// static field.
        /// </summary>
        private void AssureMixManShotsize()
        {
            if (_mmShots == null)
            {
                _mmShots = CaRMAShotSizes.GetShotType(ShotTypes.Mixman);
            }
        }

        #endregion
    }
}
