/*
 * Numbers in-shop calculation modes from 1; Legacy through Off reuse values 1 to 4.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
	public enum InShopCalculationType
	{
		No = 1,
		Yes,
		YesExceptNotFeasible,
		YesUnlessRecipeExists,
		StockedRgb,
		NotStockedRgb,
		Legacy = No,
		AutoMix = Yes,
		FastMix = YesExceptNotFeasible,
		Off = YesUnlessRecipeExists
	}
}
