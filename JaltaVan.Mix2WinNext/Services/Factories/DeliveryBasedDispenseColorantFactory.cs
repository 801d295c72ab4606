/*
 * Builds DispenseColorant objects from a recorded delivery, one per delivered colorant, and reuses
 * the delivery's can size, RGB values, shot counts and do-not-dispense flags. The shot size comes
 * from the delivery's tinting system, and densities come from the own-colours brand's colorants.
 * The work runs lazily as the sequence is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Services.Contracts.Factories;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Factories
{
	public class DeliveryBasedDispenseColorantFactory : IDeliveryBasedDispenseColorantFactory
	{
		private readonly ITintingSystemService _tintingSystemService;
		private readonly IRecipeService _recipeService;
		private readonly IBrandsService _brandsService;

		public DeliveryBasedDispenseColorantFactory(ITintingSystemService tintingSystemService, IRecipeService recipeService, IBrandsService brandsService)
		{
			_tintingSystemService = tintingSystemService;
			_recipeService = recipeService;
			_brandsService = brandsService;
		}

		public IEnumerable<DispenseColorant> Construct(Delivery delivery)
		{
			delivery.ThrowArgumentNullIfNull(nameof(delivery));

			Shotsize shotsize = _tintingSystemService.GetShotSizeForTintingSystem(delivery.TintingSystemId);

			// First throws an InvalidOperationException when no brand is marked IsOwnColors.
			var ownColors = _brandsService.GetBrands(false).First(b => b.IsOwnColors);
			// The own-colours entry takes the delivery's brand ID before any colorant lookup, so
			// the GetBrandColorants call below receives that ID.
			ownColors.Brand.BrandId = delivery.BrandId;

			foreach (var deliveredColorant in delivery.DeliveredColorants)
			{
				// The density is null when no brand colorant matches the delivered colorant's ID.
				var density = _recipeService.GetBrandColorants(ownColors).FirstOrDefault(c => c.ColorantId == deliveredColorant.ColorantId)?.Colorant.Density;

				var dispenseColorant = new DispenseColorant(deliveredColorant.ColorantId,
															deliveredColorant.Name,
															deliveredColorant.Shots,
															deliveredColorant.DoNotDispense,
															density,
															delivery.CanSize,
															shotsize,
															deliveredColorant.Rgb
															);

				yield return dispenseColorant;
			}
		}
	}
}
