/*
 * Undefined is 0 and therefore the default; Spectro is another name for FullCombinatorial (4).
 */
namespace JaltaVan.VALTETIA.Acropolis.Parameters {
	public enum CalculationMethod { Undefined, PickRecipe, PickAndCalculate, PickAndTryColo, FullCombinatorial, Spectro = FullCombinatorial }
}
