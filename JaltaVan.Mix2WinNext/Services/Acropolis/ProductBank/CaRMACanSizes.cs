/*
 * Keeps a fixed table of unit definitions keyed by the CanTypes enum. The static constructor fills
 * it once, and after that it is only read. GetCanType casts the enum to int and hands off to
 * GetCansize. GetCansize casts the int back to the enum and returns the stored ICaRMACanSize, or
 * null when there is no entry.
 */
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.ProductBank;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    public static class CaRMACanSizes
    {
        /// <summary>
        /// SortedList keeps entries ordered by CanTypes value, and Add throws on a duplicate key,
        /// so each enum value can appear only once.
        /// </summary>
        private static readonly SortedList<CanTypes, ICaRMACanSize> _canSizeList;

        static CaRMACanSizes()
        {
            _canSizeList = new SortedList<CanTypes, ICaRMACanSize>();
            if (_canSizeList.Count == 0)
            {
                // The first argument is a numeric id running from 1 to 12 in table order; Ounce,
                // Pound, gram and Kg use the six-argument constructor and omit the last value the
                // other entries supply.
                _canSizeList.Add(CanTypes.Liter, new CaRMACanSize(1, "Liter", "L", "L", 1, 1, 1623.0472710d));
                _canSizeList.Add(CanTypes.USGallon, new CaRMACanSize(2, "US Gallon", "Gallon", "Gallons", 3.785411784, 0.26417205235815, 6143.9022656324405d));
                _canSizeList.Add(CanTypes.USQuart, new CaRMACanSize(3, "US Quart", "Quart", "Quart", 0.946352946, 1.056688210d, 1535.9755664081101d));
                _canSizeList.Add(CanTypes.USFLOZ, new CaRMACanSize(4, "US Fl.Oz", "Fl.Oz", "FlOz", 0.02957353, 33.81402220161069, 47.999237160336630d));
                _canSizeList.Add(CanTypes.ml, new CaRMACanSize(5, "ml", "ml", "ml", 0.001, 1000, 1.623047271d));
                _canSizeList.Add(CanTypes.UKShots, new CaRMACanSize(6, "UK shots", "UK shot", "UkShots", 0.0001571, 6365.3723742838, 0.254980726274099970d));
                _canSizeList.Add(CanTypes.Mixman, new CaRMACanSize(7, "1/48 US Fl.Oz", "Shot", "MMShot", 0.0006161152083333333, 1623.073065677313, 1.0d));
                _canSizeList.Add(CanTypes.Ounce, new CaRMACanSize(8, "Ounce", "oz", "oz", 0.028349523, 35.273962));
                _canSizeList.Add(CanTypes.Pound, new CaRMACanSize(9, "Pound", "lb", "lb", 0.45359237d, 2.204622622));
                _canSizeList.Add(CanTypes.gram, new CaRMACanSize(10, "gram", "g", "g", 0.001d, 1000));
                _canSizeList.Add(CanTypes.Kg, new CaRMACanSize(11, "Kilogram", "Kg", "Kg", 1, 1));
                _canSizeList.Add(CanTypes.VolKg, new CaRMACanSize(12, "Vol. Kilogram", "V.Kg", "V.Kg", 1, 1, 1623.0472710d));
            }
        }

        public static ICaRMACanSize GetCansize(int CansizeID)
        {
            // Casting an int to an enum does not throw for values outside the enum, so an unknown
            // ID reaches ContainsKey and ends in null; any exception is swallowed with the same
            // result.
            try
            {
                CanTypes ct = (CanTypes)CansizeID;
                if (_canSizeList.ContainsKey(ct))
                {
                    return _canSizeList[ct];
                }
            }
            catch
            {
            }
            // Null means no entry for the ID, so callers must check for it before use.
            return null;
        }

        public static ICaRMACanSize GetCanType(CanTypes cantype)
        {
            // Sharing one lookup path means a CanTypes value without a table entry also yields
            // null.
            return GetCansize((int)cantype);
        }
    }
}
