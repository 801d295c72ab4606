/*
 * Validates a tinting recipe against constraints for one basepaint and tinting system: disabled
 * colorants, per-colorant minimum and maximum percentages of the can, forbidden colorant
 * combinations, a maximum colorant count, total colorant limits from the basepaint, and whether
 * basepaint plus colorant fits the can. Callers register constraints through the Add/Disable
 * methods before calling IsValidRecipe, which collects one bullet line per failed check. Shots and
 * millilitres convert through the tinting system's Shotsize.Amount.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.Extensions;
using JaltaVan.Mix2WinNext.Queries.Contracts;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class ConstraintsHelper : IConstraintsHelper
    {
        private readonly TintingSystem _tintingSystem;
        private readonly ProductBasepaint _basePaint;

        /// <summary>
        /// Upper bound on how many colorants with positive shots a recipe may use.
        /// </summary>
        private readonly int _maxColorants;
        private readonly List<int> _disabledColorants = new List<int>();

        /// <summary>
        /// Keyed by colorant id; an id with no entry gets a minimum of 0 and a maximum of 100
        /// percent, and DoesColorantViolatesLevels never reports it.
        /// </summary>
        private readonly Dictionary<int, ColorantMinMax> _colorantLimits = new Dictionary<int, ColorantMinMax>();
        /// <summary>
        /// Not readonly because DisableColorantCombinations replaces the whole dictionary.
        /// </summary>
        private Dictionary<int, List<int>> _colorantCombos = new Dictionary<int, List<int>>();


        public ConstraintsHelper(ProductBasepaint basePaint, TintingSystem tintingSystem, int maxColorants)
        {
            _tintingSystem = tintingSystem;
            _basePaint = basePaint;
            _maxColorants = maxColorants;
        }

        public void AddColorantLevelContraints(int colorantId, double minPercentage, double maxPercentage)
        {
            // The indexer overwrites earlier limits for the same id instead of throwing on a
            // duplicate.
            _colorantLimits[colorantId] = new ColorantMinMax { MinPercentage = minPercentage, MaxPercentage = maxPercentage };
        }

        public void AddDisabledColorant(int colorantId)
        {
            // Duplicates are harmless because IsColorantAllowed only tests Contains.
            _disabledColorants.Add(colorantId);
        }

        public void DisableColorantCombinations(Dictionary<int, List<int>> colorantCombos)
        {
            // Stores the caller's dictionary itself, replacing any earlier map; each key lists the
            // ids that, together with the key, form a forbidden combination.
            _colorantCombos = colorantCombos;
        }

        public bool IsColorantAllowed(DispenseColorant colorant)
        {
            return IsColorantAllowed(colorant.ColorantId);
        }

        public bool IsColorantAllowed(int colorantId)
        {
            return !_disabledColorants.Contains(colorantId);
        }

        public double GetColorantMinLevel(DispenseColorant colorant, Cansize can)
        {
            if (!_colorantLimits.ContainsKey(colorant.ColorantId))
            {
                return 0.0;
            }

            double minPercentage = _colorantLimits[colorant.ColorantId].MinPercentage;
            return can.GetMilliliters(minPercentage);
        }

        public double GetColorantMaxLevel(DispenseColorant colorant, Cansize can)
        {
            // Without a registered limit the maximum is the whole can.
            double maxPercentage = 100;
            if (_colorantLimits.ContainsKey(colorant.ColorantId))
            {
                maxPercentage = _colorantLimits[colorant.ColorantId].MaxPercentage;
            }

            return can.GetMilliliters(maxPercentage);
        }

        /// <summary>
        /// Uses the basepaint argument's density for the conversion, not the basepaint given to the
        /// constructor.
        /// </summary>
        public bool DoesColorantViolatesLevels(DispenseColorant colorant, Cansize can, ProductBasepaint basepaint)
        {
            if (!_colorantLimits.ContainsKey(colorant.ColorantId))
            {
                return false;
            }

            double minPercentage = _colorantLimits[colorant.ColorantId].MinPercentage;
            double maxPercentage = _colorantLimits[colorant.ColorantId].MaxPercentage;

            double minMilliliter = can.GetMilliliters(minPercentage);
            double maxMilliliter = can.GetMilliliters(maxPercentage);

            // First item in can is simply the full can size, we are not interested in that size, force the unit to be volume
            var canSize = new Cansize { Contents = can.Contents, Unit = new Unit { ConversionFactor = 0.001, IsVolume = true } };
            double shots = colorant.Convert(canSize, _tintingSystem.Shotsize, basepaint.Density).Shots;

            double milliliters = ShotsToMilliliter(shots);
            // Strict comparisons, so an amount exactly at the minimum or maximum passes.
            return milliliters < minMilliliter || milliliters > maxMilliliter;
        }

        public double ShotsToMilliliter(double shots)
        {
            // Example: a shot amount of 0.5 and 10 shots give 5.
            return _tintingSystem.Shotsize.Amount * shots;
        }

        public double MilliliterToShots(double milliliter)
        {
            // Inverse of ShotsToMilliliter; a zero shot amount yields Infinity or NaN under double
            // division.
            return milliliter / _tintingSystem.Shotsize.Amount;
        }

        /// <summary>
        /// Returns true at the first listed colorant whose partners are all present. With combos
        /// {3: [5, 7]}, ids 3, 5, 7 violate but 3 and 5 alone do not; an empty partner list makes
        /// the key's presence alone a violation.
        /// </summary>
        public bool ViolatesColorantCombos(IList<DispenseColorant> colorants)
        {
            foreach (DispenseColorant colorant in colorants)
            {
                if (_colorantCombos.ContainsKey(colorant.ColorantId))
                {
                    List<int> mustCombineColorantIds = _colorantCombos[colorant.ColorantId];
                    bool hasCombination = true;
                    foreach (int colId in mustCombineColorantIds)
                    {
                        var foundColorant = colorants.FirstOrDefault(e => e.ColorantId == colId);
                        if (foundColorant == null)
                        {
                            hasCombination = false;
                            break;
                        }
                    }

                    if (hasCombination)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool IsValidRecipe(IEnumerable<DispenseColorant> dispenseJobColorants, Cansize can, out string errors)
        {
            errors = string.Empty;

            // DoNotDispense colorants are left out of every check below.
            List<DispenseColorant> colorants = dispenseJobColorants.Where(djc => !djc.DoNotDispense).ToList();

            // Check colorants count
            int maxColorants = _maxColorants;
            if (colorants.Count(e => e.Shots > 0) > maxColorants)
            {
                errors += "• Too many colorants used\r\n";
            }

            double totalShots = 0.0;
            foreach (DispenseColorant colorant in colorants)
            {
                // Zero or negative shots add nothing to the total and skip the per-colorant
                // checks.
                if (colorant.Shots <= 0)
                {
                    continue;
                }

                // Added before the allowed check, so a disabled colorant still counts toward the
                // total level.
                totalShots += colorant.Shots;

                // Check if not disabled
                if (!IsColorantAllowed(colorant))
                {
                    errors += "• Colorant " + colorant.Name + " is not allowed\r\n";
                    // A disabled colorant gets no level messages, only the not-allowed one.
                    continue;
                }

                // Check min/max levels
                double colorantMl = ShotsToMilliliter(colorant.Shots);
                double colorantMinMl = GetColorantMinLevel(colorant, can);
                double colorantMaxMl = GetColorantMaxLevel(colorant, can);
                if (colorantMl < colorantMinMl)
                {
                    // The reported minimum is the rounded millilitres converted to shots and
                    // truncated: 12.4 ml at 0.5 per shot rounds to 12 and reports 24 shots.
                    colorantMinMl = System.Math.Round(colorantMinMl);
                    var colorantMinMlInShots = (int)MilliliterToShots(colorantMinMl);
                    errors += string.Format("• Minimum shot amount for colorant {0} is {1}\r\n", colorant.Name, colorantMinMlInShots);
                }
                if (colorantMl > colorantMaxMl)
                {
                    colorantMaxMl = System.Math.Round(colorantMaxMl);
                    var colorantMaxMlInShots = (int)MilliliterToShots(colorantMaxMl);
                    errors += string.Format("• Maximum shot amount for colorant {0} is {1}\r\n", colorant.Name, colorantMaxMlInShots);
                }
            }

            double totalMl = ShotsToMilliliter(totalShots);

            // Check if not conflicting    
            if (ViolatesColorantCombos(colorants))
            {
                errors += "• One or more colorant violations\r\n";
            }

            // Check total level
            double totalMinMl = _basePaint.MinColorantPercentage.HasValue ? can.GetMilliliters(_basePaint.MinColorantPercentage.Value) : 0;
            double totalMaxMl = _basePaint.MaxColorantPercentage.HasValue ? can.GetMilliliters(_basePaint.MaxColorantPercentage.Value) : can.GetMilliliters(100);
            double totalShotsFloored = totalMl;
            // Converting the total back to shots and casting to int truncates for display, so 37.8
            // shots are reported as 37.
            totalShotsFloored = (int)MilliliterToShots(totalMl);
            if (totalMl < totalMinMl)
            {
                // N0 prints the limit with no decimals and group separators.
                errors += string.Format("• Total shots used {0}. Minimum is {1:N0} shots\r\n", totalShotsFloored, MilliliterToShots(totalMinMl));
            }

            if (totalMl > totalMaxMl)
            {
                errors += string.Format("• Total shots used {0}. Maximum is {1:N0} shots\r\n", totalShotsFloored, MilliliterToShots(totalMaxMl));
            }

            if (_basePaint.BasepaintPercentage.HasValue)
            {
                // this triggers for white colours which require >100% of basepaint to  contain more colorants than volume
                double volumeBasePaint = can.GetMilliliters(_basePaint.BasepaintPercentage.Value);
                double complete = totalMl + volumeBasePaint;

                // The sum is compared with GetMilliliters for 105 percent, so the can may be
                // filled somewhat beyond its nominal contents before this fails.
                if (complete > can.GetMilliliters(105))
                {
                    errors += string.Format("• Total volume of {0:N0} ml does not fit in can\r\n", complete);
                }
            }

            // Valid only when no check appended a message.
            return string.IsNullOrEmpty(errors);
        }

        // its the min. max %
        private class ColorantMinMax
        {
            /// <summary>
            /// Percentages of the can, as passed to Cansize.GetMilliliters.
            /// </summary>
            public double MinPercentage { get; set; }

            public double MaxPercentage { get; set; }
        }
    }
}
