namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
	public enum InShopCalculationType
	{
		No = 1,
		Yes,
		YesExceptNotFeasible,
		YesUnlessRecipeExists
	}
}
