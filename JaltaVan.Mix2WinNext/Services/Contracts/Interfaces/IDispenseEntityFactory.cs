/*
 * Builds DispenseEntity values from an existing one, filled with defaults, a custom color name or
 * unique color properties, or as the difference to dispense after a correction.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Threading.Tasks;
    using JaltaVan.VALTETIA.Acropolis.Enumerations;
    using JaltaVan.Mix2WinNext.Models.Shared.Recipes;

    public interface IDispenseEntityFactory
    {
        /// <summary>
        /// Combines the entity, a corrected recipe and a correction type into the entity that still
        /// needs to be dispensed.
        /// </summary>
        DispenseEntity CalculateDifferenceToDispense(DispenseEntity dispenseEntity, CalculatedRecipe correctedRecipe, ColorCorrectionTypes colorCorrectionType);

        Task<DispenseEntity> CreateWithUniqueColorPropertiesAsync(DispenseEntity dispenseEntity);

        DispenseEntity CreateWithCustomColorName(DispenseEntity dispenseEntity);

        DispenseEntity CreateWithDefaultValues(DispenseEntity dispenseEntity);

        Task<DispenseEntity> CreateDefaultUniqueWithCustomColorNameAsync(DispenseEntity dispenseEntity);
    }
}
