namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;

    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.Dispense;

    /// <summary>
    /// Interface to let implementation handle colorant and recipe constraints.
    /// </summary>
    public interface IConstraintsHelper
    {
        /// <summary>
        /// Adds the colorant level contraints.
        /// </summary>
        /// <param name="colorantId">The colorant identifier.</param>
        /// <param name="minPercentage">The minimum percentage.</param>
        /// <param name="maxPercentage">The maximum percentage.</param>
        void AddColorantLevelContraints(int colorantId, double minPercentage, double maxPercentage);

        /// <summary>
        /// Adds the disabled colorant.
        /// </summary>
        /// <param name="colorantId">The colorant identifier.</param>
        void AddDisabledColorant(int colorantId);

        /// <summary>
        /// Disables the colorant combinations.
        /// </summary>
        /// <param name="colorantCombos">The colorant combos.</param>
        void DisableColorantCombinations(Dictionary<int, List<int>> colorantCombos);

        /// <summary>
        /// Determines whether the specified colorant is allowed.
        /// </summary>
        /// <param name="colorant">The colorant.</param>
        /// <returns>
        ///   <c>true</c> if the specified colorant is allowed; otherwise, <c>false</c>.
        /// </returns>
        bool IsColorantAllowed(DispenseColorant colorant);

        /// <summary>
        /// Overload of IsColorantAllowed for callers that hold only a colorant id and no
        /// DispenseColorant.
        /// </summary>
        bool IsColorantAllowed(int colorantId);

        /// <summary>
        /// Gets the colorant minimum level.
        /// </summary>
        /// <param name="colorant">The colorant.</param>
        /// <param name="can">The can.</param>
        /// <returns></returns>
        double GetColorantMinLevel(DispenseColorant colorant, Cansize can);

        /// <summary>
        /// Gets the colorant maximum level.
        /// </summary>
        /// <param name="colorant">The colorant.</param>
        /// <param name="can">The can.</param>
        /// <returns></returns>
        double GetColorantMaxLevel(DispenseColorant colorant, Cansize can);

        /// <summary>
        /// Determines whether the colorant violates the levels.
        /// </summary>
        /// <param name="colorant">The colorant.</param>
        /// <param name="can">The can.</param>
        /// <param name="basepaint">The basepaint.</param>
        /// <returns></returns>
        bool DoesColorantViolatesLevels(DispenseColorant colorant, Cansize can, ProductBasepaint basepaint);

        /// <summary>
        /// Shotses to milliliter.
        /// </summary>
        /// <param name="shots">The shots.</param>
        /// <returns></returns>
        double ShotsToMilliliter(double shots);

        /// <summary>
        /// Milliliters to shots.
        /// </summary>
        /// <param name="milliliter">The milliliter.</param>
        /// <returns></returns>
        double MilliliterToShots(double milliliter);

        /// <summary>
        /// Violateses the colorant combos.
        /// </summary>
        /// <param name="colorants">The colorants.</param>
        /// <returns></returns>
        bool ViolatesColorantCombos(IList<DispenseColorant> colorants);

        /// <summary>
        /// Determines whether this recipe is valid.
        /// A recipe is valid if:
        /// - all colorants are available
        /// - no combination is violated
        /// - no level is violated
        /// - there is enough volume left </summary>
        /// <param name="dispenseJobColorants">The dispense job colorants.</param>
        /// <param name="can">The can.</param>
        /// <param name="errors">The errors.</param>
        /// <returns>
        ///   <c>true</c> if this recipe is valid; otherwise, <c>false</c>.
        /// </returns>
        bool IsValidRecipe(IEnumerable<DispenseColorant> dispenseJobColorants, Cansize can, out string errors);
    }
}
