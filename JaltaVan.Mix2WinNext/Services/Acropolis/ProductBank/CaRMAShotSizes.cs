/*
 * Holds a fixed, process-wide table of shot sizes keyed by ShotTypes, filled once in the static
 * constructor and only read afterwards. Callers look entries up by key, by numeric value or by
 * display name, or take copies of the values as arrays and name lists. Because the table is a
 * SortedList, every enumeration (arrays, names, first-match searches) follows the sort order of
 * the ShotTypes keys, not the order entries are added.
 */
namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.ProductBank;

    public static class CaRMAShotSizes
    {
        /// <summary>
        /// Static collection of all Carma compatible shotsize types
        /// </summary>
        private static readonly SortedList<ShotTypes, ICaRMAShotSize> _shotSizeList;

        /// <summary>
        /// Runs once before first use of any member, so the table is complete before any lookup can
        /// see it; Add throws on a duplicate key, so each ShotTypes value may appear only once.
        /// </summary>
        static CaRMAShotSizes()
        {
            _shotSizeList = new SortedList<ShotTypes, ICaRMAShotSize>();

            if (_shotSizeList.Count == 0)
            {
                // Absolute shot sizes
                _shotSizeList.Add(ShotTypes.Mixman, new CaRMAShotSize(1, "1/48 US Fl.Oz", "1/48 US Fl.Oz", "Shot", 1, 1, 0.000616125)); // 1/48 US Fl. Oz
                // Volumetric entries use the seven-argument CaRMAShotSize constructor, while the
                // Ounce, Pound, gram and Kg entries below use the five-argument form.
                _shotSizeList.Add(ShotTypes.US64thShots, new CaRMAShotSize(2, "1/64 US Fl.Oz", "1/64 US Fl.Oz", "Shot", 0.75, 1.333333333333333, 0.00046209375000000005)); // 1/64 of a US fl oz
                _shotSizeList.Add(ShotTypes.USFLOZ, new CaRMAShotSize(3, "US Fl.Oz", "US Fl.Oz", "Fl.Oz", 48, 0.020833333333333, 0.029574000000000003)); // US Fluid Ounce
                _shotSizeList.Add(ShotTypes.UKShots, new CaRMAShotSize(4, "UK Shots", "0.1571 ml", "UK Shot", 0.25498, 3.921865, 0.0001571)); // 0.1571 ml
                _shotSizeList.Add(ShotTypes.ml, new CaRMAShotSize(5, "ml", "ml", "ml", 1.623047271, 0.616125, 0.001));
                _shotSizeList.Add(ShotTypes.ItOz, new CaRMAShotSize(6, "ItOz", "ItOz", "ItOz", 50.70399674604, 0.01972231113956466, 0.03124)); // Italian ounce
                _shotSizeList.Add(ShotTypes.ItOz96thShots, new CaRMAShotSize(7, "1/96 ItOz", "1/96 ItOz", "Shot", 0.52816663277125, 1.8933418693982076, 0.000325416666666666666666666666667));
                _shotSizeList.Add(ShotTypes.US96thShots, new CaRMAShotSize(8, "1/96 US Fl.Oz", "1/96 US Fl.Oz", "Shot", 0.5, 2, 0.0003080625));

                // Gravimetric absolute types
                _shotSizeList.Add(ShotTypes.Ounce, new CaRMAShotSize(9, "Ounce", "oz", 0.028349523, 35.273962));
                _shotSizeList.Add(ShotTypes.Pound, new CaRMAShotSize(10, "Pound", "lb", 0.45359237, 2.204622622));
                _shotSizeList.Add(ShotTypes.gram, new CaRMAShotSize(11, "gram", "g", 1D / 1000D, 1000D));
                _shotSizeList.Add(ShotTypes.Kg, new CaRMAShotSize(12, "Kilogram", "Kg", 1, 1));
                _shotSizeList.Add(ShotTypes.Volgram, new CaRMAShotSize(13, "Vol. gram", "Volumetric gram", "V.g", 1.623047271, 0.616125, 0.001));
                _shotSizeList.Add(ShotTypes.Liter, new CaRMAShotSize(14, "Liter", "Liter", "L", 1623.047271, 0.000616125, 1));
            }
        }

        public static ShotTypes GetShotTypeByDisplayName(string displayName)
        {
            // FirstOrDefault on KeyValuePair yields a default pair with a null Value when nothing
            // matches, which is how a miss is detected. The comparison is exact and
            // case-sensitive, so "liter" does not find "Liter".
            KeyValuePair<ShotTypes, ICaRMAShotSize> selection = _shotSizeList.FirstOrDefault(o => o.Value.DisplayName == displayName);
            if (selection.Value != null)
            {
                return selection.Key;
            }

            // Unknown names throw instead of returning a default key, since any ShotTypes value
            // returned would be a valid-looking answer.
            throw new ArgumentException("\"" + displayName + "\" is not recognized as a valid ShotType display name.");
        }

        public static string GetDisplayNameByShotType(ShotTypes shotType)
        {
            // Scans the pairs for the key; a missing key gives the default pair with a null Value
            // and leads to the exception below.
            var selection = _shotSizeList.FirstOrDefault(o => o.Key == shotType);
            if (selection.Value != null)
            {
                return selection.Value.DisplayName;
            }

            throw new ArgumentException(string.Format("\"{0}\" is not recognized as a valid ShotType.", shotType));
        }

        /// <summary>
        /// Returns all shotsizes (except pail size blocks) as a typed array
        /// </summary>
        public static ICaRMAShotSize[] ShotSizeObjects => GetShotSizeObjects(new List<UnitType>(new[] { UnitType.volume }));

        /// <summary>
        /// Returns all shotsizes (even pail size blocks) as a typed array
        /// </summary>
        public static ICaRMAShotSize[] AllShotSizeObjects => GetShotSizeObjects();

        /// <summary>
        /// Private - Used to retrieve all shotsize objects without filtering
        /// </summary>
        private static ICaRMAShotSize[] GetShotSizeObjects()
        {
            // An empty filter list means no filtering, so every unit type is returned.
            return GetShotSizeObjects(new List<UnitType>());
        }

        /// <summary>
        /// Private - Used to retrieve shotsize objects.  Can filter objects being returned based on UnitType (volumetric / gravimetric / pail sizes)
        /// </summary>
        private static ICaRMAShotSize[] GetShotSizeObjects(List<UnitType> requestedTypes)
        {
            List<ICaRMAShotSize> shotSizes = new List<ICaRMAShotSize>();
            foreach (var shotSize in _shotSizeList.Values)
            {
                // For example, ShotSizeObjects passes only UnitType.volume, so an entry whose
                // UnitType is weight fails Contains and is left out.
                if (requestedTypes.Count == 0 || requestedTypes.Contains(shotSize.UnitType))
                {
                    shotSizes.Add(shotSize);
                }
            }

            // A new array is built on each call, so callers can change it without affecting the
            // table.
            return shotSizes.ToArray();
        }

        // names
        public static string[] ShotSizeNames
        {
            get
            {
                List<string> names = new List<string>();

                // Names come out in key sort order, matching the order of AllShotSizeObjects.
                foreach (ICaRMAShotSize ss in _shotSizeList.Values)
                {
                    names.Add(ss.DisplayName);
                }

                return names.ToArray();
            }
        }

        // get shotsize by ID
        public static ICaRMAShotSize GetShotsize(int shotsizeID)
        {
            try
            {
                // Casting an int to an enum does not check that the value is defined; an unknown
                // number simply fails ContainsKey.
                ShotTypes shottype = (ShotTypes)shotsizeID;
                if (_shotSizeList.ContainsKey(shottype))
                {
                    return _shotSizeList[shottype];
                }
            }
            catch
            {
                // do nothing
            }

            // Returns null, not an exception, when no entry has this numeric key, so callers must
            // check the result.
            return null;
        }

        // Get shotsize by shottype
        public static ICaRMAShotSize GetShotType(ShotTypes shottype)
        {
            // Goes through the int form so both lookups share one path and both give null for an
            // unknown key.
            return GetShotsize((int)shottype);
        }
    }
}
