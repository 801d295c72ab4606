/*
 * Volume, Weight and Gram are aliases with the same values as milliliter and grams.
 */
namespace JaltaVan.Mix2WinNext.Entities.Dispense
{
	public enum ShotsizeUnit
	{
		milliliter,
		grams,
		Pump,
		Volume = milliliter,
		Weight = grams,
		Gram = grams
	}
}
