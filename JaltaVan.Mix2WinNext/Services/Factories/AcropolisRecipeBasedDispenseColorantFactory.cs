/*
 * Turns a recipe's pastes into DispenseColorant objects for a selected brand, matching each paste
 * by ID against the brand's colorants to get its density and RGB colour. Callers either pass
 * corrected can and shot sizes or use the overload that supplies default ones, and both overloads
 * stream from one shared iterator. Because every method here is an iterator, the null checks and
 * lookups run only when the sequence is enumerated, not when Construct is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.VALTETIA.Interfaces;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Services.Contracts.Factories;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Factories
{
	public class AcropolisRecipeBasedDispenseColorantFactory : IAcropolisRecipeBasedDispenseColorantFactory
	{
		private readonly IRecipeService _recipeService;

		public AcropolisRecipeBasedDispenseColorantFactory(IRecipeService recipeService)
		{
			_recipeService = recipeService;
		}

		public IEnumerable<DispenseColorant> Construct(IRecipe input, ExtendedBrand selectedBrand, Cansize correctedCansize, Shotsize correctedShotsize)
		{
			correctedCansize.ThrowArgumentNullIfNull(nameof(correctedCansize));
			correctedShotsize.ThrowArgumentNullIfNull(nameof(correctedShotsize));

			foreach (var item in ConstructInternal(input, selectedBrand, correctedCansize, correctedShotsize))
			{
				yield return item;
			}
		}

		public IEnumerable<DispenseColorant> Construct(IRecipe input, ExtendedBrand selectedBrand)
		{
			var correctedCansize = new Cansize
				{
					Unit = new Unit
						{
							IsVolume = true,
							ConversionFactor = 1
						},
					Contents = (double)1
				};
			var correctedShotsize = new Shotsize { Amount = 0.616125, Unit = new Unit { ConversionFactor = 0.001, IsVolume = true } };

			foreach (var item in ConstructInternal(input, selectedBrand, correctedCansize, correctedShotsize))
			{
				yield return item;
			}
		}

		private IEnumerable<DispenseColorant> ConstructInternal(IRecipe input, ExtendedBrand selectedBrand, Cansize cansize, Shotsize shotsize)
		{
			input.ThrowArgumentNullIfNull(nameof(input));

			foreach (var paste in input.Pastes)
			{
				// The brand's colorants are requested from the recipe service for each paste and
				// matched on ColorantId equal to paste.ID; if IDs repeat, the first match wins.
				BrandColorant brandColorant = _recipeService.GetBrandColorants(selectedBrand).FirstOrDefault(bc => bc.ColorantId == paste.ID);
				// A paste with no matching brand colorant stops enumeration with an
				// ArgumentException, and items already yielded stay with the caller.
				if (brandColorant is null) throw new ArgumentException($"Colorant {paste.Name} not found in {selectedBrand}");

				var color = new RgbColor(brandColorant.Colorant.Rgb);

				// The amount is given in shots, and the do-not-dispense flag is always false here;
				// the colorant's RGB value goes through RgbColor into a hex string.
				var dispenseColorant = new DispenseColorant(paste.ID, paste.Name, paste.Amount_Shots, false, brandColorant.Colorant.Density, cansize, shotsize, color.ToRgbHexString(0));

				yield return dispenseColorant;
			}
		}
	}
}
