/*
 * Produces adjusted versions of a dispense entity: the difference still to dispense after a color
 * correction, default values, unique color properties, or a color name led by the translated word
 * for custom. Most of these steps delegate to methods on DispenseEntity and return what those
 * methods give back. CreateDefaultUniqueWithCustomColorNameAsync chains the defaults, unique
 * properties and custom name steps in that order.
 */
using System;
using System.Threading.Tasks;
using JaltaVan.VALTETIA.Acropolis.Enumerations;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class DispenseEntityFactory : IDispenseEntityFactory
    {
        private readonly IUniqueColorPropertiesFactory _uniqueColorPropertiesFactory;
        private readonly ILocalizationService _localizationService;

        public DispenseEntityFactory(
            IUniqueColorPropertiesFactory uniqueColorPropertiesFactory,
            ILocalizationService localizationService)
        {
            _uniqueColorPropertiesFactory = uniqueColorPropertiesFactory;
            _localizationService = localizationService;
        }

        public DispenseEntity CalculateDifferenceToDispense(
            DispenseEntity dispenseEntity,
            CalculatedRecipe correctedRecipe,
            ColorCorrectionTypes colorCorrectionType)
        {
            dispenseEntity.ThrowArgumentNullIfNull(nameof(dispenseEntity));

            return dispenseEntity.CalculateDifferenceToDispense(correctedRecipe, colorCorrectionType);
        }

        public async Task<DispenseEntity> CreateWithUniqueColorPropertiesAsync(DispenseEntity dispenseEntity)
        {
            dispenseEntity.ThrowArgumentNullIfNull(nameof(dispenseEntity));

            // The properties come from the injected factory and are applied by the entity itself.
            var uniqueColorProperties = await _uniqueColorPropertiesFactory.CreateAsync().ConfigureAwait(false);

            return dispenseEntity.WithUniqueColorProperties(uniqueColorProperties);
        }

        public DispenseEntity CreateWithCustomColorName(DispenseEntity dispenseEntity)
        {
            dispenseEntity.ThrowArgumentNullIfNull(nameof(dispenseEntity));

            var customName = _localizationService.Translate(Translations.CUSTOM);

            return WithCustomColorName(customName, dispenseEntity);
        }

        public DispenseEntity CreateWithDefaultValues(DispenseEntity dispenseEntity)
        {
            dispenseEntity.ThrowArgumentNullIfNull(nameof(dispenseEntity));

            return dispenseEntity.DefaultValues();
        }

        public async Task<DispenseEntity> CreateDefaultUniqueWithCustomColorNameAsync(DispenseEntity dispenseEntity)
        {
            dispenseEntity = dispenseEntity.DefaultValues();
            // ConfigureAwait(true) resumes on the caller's context; the name step runs last, so it
            // works on the entity as the defaults and unique-property steps left it.
            dispenseEntity = await CreateWithUniqueColorPropertiesAsync(dispenseEntity).ConfigureAwait(true);
            dispenseEntity = CreateWithCustomColorName(dispenseEntity);

            return dispenseEntity;
        }

        /// <summary>
        /// Puts the custom word at the front of the color name. With customName "Custom", "Blue
        /// Custom" becomes "Custom Blue", "Custom Blue" is returned as it is, and "Blue" becomes
        /// "Custom Blue".
        /// </summary>
        private DispenseEntity WithCustomColorName(string customName, DispenseEntity dispenseEntity)
        {
            // Without a translation there is nothing to add, so the entity is returned unchanged.
            if (string.IsNullOrWhiteSpace(customName))
            {
                return dispenseEntity;
            }

            if (dispenseEntity.ColorName?.EndsWith(customName, StringComparison.InvariantCultureIgnoreCase) == true)
            {
                var newName = dispenseEntity.ColorName.Replace($" {customName}", string.Empty).Trim();

                return new DispenseEntity(dispenseEntity)
                {
                    ColorName = $"{customName} {newName}"
                };
            }

            // When ColorName is null, the text after the word falls back to ColorNumber1 and then
            // to ColorNumber2.
            return dispenseEntity.ColorName?.StartsWith(customName, StringComparison.InvariantCultureIgnoreCase) != true
                ? new DispenseEntity(dispenseEntity)
                {
                    ColorName = $"{customName} {dispenseEntity.ColorName ?? dispenseEntity.ColorNumber1 ?? dispenseEntity.ColorNumber2}"
                }
                : dispenseEntity;
        }
    }
}
