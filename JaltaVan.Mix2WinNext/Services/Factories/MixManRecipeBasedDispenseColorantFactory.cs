/*
 * Converts a MixMan recipe and its brand colorants into DispenseColorant objects, one per recipe
 * colorant. Volume, density, colour and the do-not-dispense flag come from the tinting-system
 * colorant, and the can size comes from the recipe. The work runs lazily as the result is
 * enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
using JaltaVan.Mix2WinNext.Services.Contracts.Factories;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Factories
{
	public class MixManRecipeBasedDispenseColorantFactory : IMixManRecipeBasedDispenseColorantFactory
	{
		private readonly ITintingSystemService _tintingSystemService;

		public MixManRecipeBasedDispenseColorantFactory(ITintingSystemService tintingSystemService)
		{
			_tintingSystemService = tintingSystemService;
		}

		public IEnumerable<DispenseColorant> Construct(RecipeWithBrandColorants input)
		{
			input.ThrowArgumentNullIfNull(nameof(input));

			foreach (var col in input.Recipe.RecipeColorants)
			{
				// The display name comes from the matching brand colorant; First throws an
				// InvalidOperationException when no brand colorant matches.
				string name = input.BrandColorants.First(e => e.ColorantId == col.ColorantId).Name;

				// The shot size depends only on the recipe's tinting system, so every colorant in
				// the recipe gets the same value.
				var shotsize = _tintingSystemService.GetShotSizeForTintingSystem(input.Recipe.TintingSystemId);
				var color = new RgbColor(col.TintingSystemColorant.Colorant.Rgb);

				var dispenseColorant = new DispenseColorant(col.ColorantId,
															name,
															col.Volume,
															col.TintingSystemColorant.DoNotDispense,
															col.TintingSystemColorant.Colorant.Density,
															input.Recipe.Cansize,
															shotsize,
															color.ToRgbHexString(0)
															);

				yield return dispenseColorant;
			}
		}
	}
}
