using System;
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.ProductBank;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    /// <summary>
    /// A can size is either volumetric or gravimetric. Equality and hashing use only the ID.
    /// </summary>
    public class CaRMACanSize : ICaRMACanSize
    {
        /// <summary>
        /// Needed for the partial match in IsEqualByDisplayName. The Contains check against it is
        /// case-sensitive.
        /// </summary>
        private const string StandardNameSuffix = "(MixMan Standard)";

        /// <summary>
        /// static can size representing a liter
        /// </summary>
        private static ICaRMACanSize _literCan = null;

        /// <summary>
        /// Assures that a CaRMACanSize object exists that represents Liter sizes
        /// </summary>
        private void AssureLiterCansize()
        {
            // Resolved once, on the first gravimetric shot conversion, and shared by all
            // instances.
            if (_literCan == null)
            {
                _literCan = CaRMACanSizes.GetCanType(CanTypes.Liter);
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public CaRMACanSize()
        {
        }

        /// <summary>
        /// Volumetric internal constructor
        /// </summary>
        internal CaRMACanSize(int id, string name, string qualifier, string mixManSuffix, double toLiter, double fromLiter, double toMMshots)
        {
            _id = id;
            _name = name;
            _qualifier = qualifier;
            _mixmanSuffix = mixManSuffix;

            _toliter = toLiter;
            _fromliter = fromLiter;
            _tommshots = toMMshots;
            // Kg factors stay 0 for volumetric sizes.
            _unitType = UnitType.volume;
        }

        /// <summary>
        /// Gravimetric internal constructor
        /// </summary>
        internal CaRMACanSize(int id, string name, string qualifier, string mixManSuffix, double toKg, double fromKg)
        {
            _id = id;
            _name = name;
            _qualifier = qualifier;
            _mixmanSuffix = mixManSuffix;

            _toKg = toKg;
            _fromKg = fromKg;
            // Liter and shot factors stay 0. DensityKgPerL must be set before any liter or shot
            // conversion on this size.
            _unitType = UnitType.weight;
        }

        /// <summary>
        /// Creates a new ICaRMACanSize instance and returns the requested
        /// </summary>
        public ICaRMACanSize Copy()
        {
            // always create for volume, density will be used to perform addition when volume is requested
            if (_unitType == UnitType.volume)
            {
                // Density is not carried over; only the gravimetric copy takes it.
                return new CaRMACanSize(_id, _name, _qualifier, _mixmanSuffix, _toliter, _fromliter, _tommshots);
            }
            else
            {
                // create gravimetric
                return new CaRMACanSize(_id, _name, _qualifier, _mixmanSuffix, _toKg, _fromKg) { DensityKgPerL = _density };
            }
        }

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

        public string MixManSuffix
        {
            get { return _mixmanSuffix; }
        }

        public string ContentQualifier
        {
            get { return _qualifier; }
        }

        // conversion constants
        public double ToLiterFactor
        {
            get { return _toliter; }
        }

        public double FromLiterFactor
        {
            get { return _fromliter; }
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

        /// <summary>
        /// Gets the 'volumetric' amount in liters.
        /// 
        /// Used to calculate 4KG cansize and 25l shotsize
        /// </summary>
        public double GetAmountInLiter(double CansizeSpecificAmount)
        {
            double val = 0;

            if (_unitType == UnitType.volume)
            {
                // start in liters
                val = CansizeSpecificAmount;
                // For example, 4 units with a toLiter factor of 0.5 give 2 liters.
                val *= _toliter;
            }
            else
            {
                // start in kg
                if (!_density.HasValue || _density.Value == 0)
                {
                    // Zero density is rejected as well, since it would otherwise divide by zero
                    // below.
                    throw new InvalidOperationException("Density not set for gravimetric shot size");
                }

                // calculate liters 
                val = CansizeSpecificAmount;
                val *= _toKg;
                // Converts to kg first, then to liters. For example, 4 units, toKg 1 and density
                // 1.25 give 3.2 liters.
                val /= _density.Value;
            }

            return val;
        }

        public double GetLiterAmountInCansize(double LiterAmount)
        {
            double val = 0;

            if (_unitType == UnitType.volume)
            {
                // start in liters
                val = LiterAmount;
                val *= _fromliter;
            }
            else
            {
                // start in liters, convert to kg
                if (!_density.HasValue || _density.Value == 0)
                {
                    // Checked even though density only multiplies here, so a missing density fails
                    // rather than silently yielding 0.
                    throw new InvalidOperationException("Density not set for gravimetric shot size");
                }

                // calculate kg 
                val = LiterAmount;
                // Liters to kg, then kg to units. For example, 2 liters, density 1.25 and fromKg 1
                // give 2.5.
                val *= _density.Value;
                val *= _fromKg;
            }

            return val;
        }

        /// <summary>
        /// Gets the MM shot amount
        /// 
        /// Used to calculate the number of 25l shots in a 4KG cansize
        /// </summary>
        public double GetAmountInShots(double CansizeSpecificAmount)
        {
            double val = 0;

            if (_unitType == UnitType.volume)
            {
                // start in volmetric
                val = CansizeSpecificAmount;
                val *= _tommshots;
            }
            else
            {
                // start in kg
                if (!_density.HasValue || _density.Value == 0)
                {
                    throw new InvalidOperationException("Density not set for gravimetric shot size");
                }

                // calculate sum based on liters
                val = CansizeSpecificAmount;
                val *= _toKg;
                // Gravimetric sizes have no shot factor of their own, so the amount is brought to
                // liters and the shared liter can does the shot conversion.
                val /= _density.Value;

                // assure that a generic liter CaRMA cansize exists
                AssureLiterCansize();

                // retrieve shot total
                val = _literCan.GetAmountInShots(val);
            }

            return val;
        }

        public double ConvertAmount(double amount, ICaRMACanSize toCanSize)
        {
            // With the same ID the amount is returned unchanged, so no density is needed.
            // Otherwise the amount goes through liters, and either side may throw if it is
            // gravimetric without a density.
            if (!toCanSize.Equals(this))
            {
                // convert to liter equivalent
                double litersAmount = GetAmountInLiter(amount);

                // convert into target cansize
                amount = toCanSize.GetLiterAmountInCansize(litersAmount);
            }

            return amount;
        }

        /// <summary>
        /// Use to determine equality of cansize objects
        /// </summary>
        public override bool Equals(object obj)
        {
            CaRMACanSize cs = obj as CaRMACanSize;
            if (cs == null)
            {
                return false;
            }

            // Only the ID is compared. Names, unit type and factors are ignored.
            return (cs.ID == _id);
        }


        /// <summary>
        /// Use to test equality based on a display name (can, path, or assay bank)
        /// </summary>
        public bool IsEqualByDisplayName(string testDisplayName)
        {
            // full match
            if (DisplayName.Equals(testDisplayName, StringComparison.InvariantCultureIgnoreCase))
            {
                // Full match, ignoring case. A null argument gets past this check and fails on the
                // StartsWith below.
                return true;
            }

            // partial match
            // Accommodates cases where suffix is appended to display name, e.g. ';200 liter (MixMan Standard)'
            // Use case: CanSize comparision for obsolete('! *') path or block, e.g. '! 200 Liter'
            // Difficult to know all suffix cases, e.g. in case of block the name can contained full company name, but longest suffix/postfix is preferred
            // "StartsWith" is used because suffix/postfix can be placed in the beginning of name, e.g. '! 200 Liter (MixMan Standard) (SPAIN) #2'
            if (testDisplayName.StartsWith(DisplayName, StringComparison.InvariantCultureIgnoreCase)
                && testDisplayName.Contains(StandardNameSuffix))
            {
                // Requires both that the test name starts with this display name and that it
                // contains the standard suffix. For example, "200 liter (MixMan Standard)" matches
                // "200 Liter".
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Matches Equals, which compares only the ID.
            return _id.GetHashCode();
        }

        public override string ToString()
        {
            return DisplayName;
        }

        //internal variables
        private int _id;

        private string _name = "";
        private string _qualifier = "";
        private string _mixmanSuffix = string.Empty;
        private UnitType _unitType;

        private double _toliter = 0;
        private double _fromliter = 0;
        private double _tommshots = 0;

        private double _toKg = 0;
        private double _fromKg = 0;
        /// <summary>
        /// Null until set. It is required for every gravimetric conversion.
        /// </summary>
        private double? _density = null;
    }
}
