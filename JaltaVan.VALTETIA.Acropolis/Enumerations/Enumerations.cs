/*
 * Shared enums for rounding state, ingredient kind, color correction type and K/S selection;
 * several declare aliases that share another member's value.
 */
namespace JaltaVan.VALTETIA.Acropolis.Enumerations {
	#region recipe database
	public enum RoundingState {NotRounded, Database, BranchAndBound}
	#endregion

	#region product values
	/// <summary>
	/// Paint and Volumic equal Basepaint (0), and Paste and Surfacic equal Colorant (1), so a
	/// switch cannot list two names of one value as separate cases.
	/// </summary>
	public enum IngredientType { Basepaint, Colorant, Paint = Basepaint, Paste = Colorant, Volumic = Basepaint, Surfacic = Colorant }
	#endregion

	#region weight table
	public enum ColorCorrectionTypes { Unknown, RecipeIsMinimum, RecipeIsVirtual, RecipeIsVirtualAllowsColorantAddition, RecipeIsMaximum, GetQuality, Full, Underdosage, Overdosage, NoCorrection, MatchAppearanceOnly = RecipeIsVirtualAllowsColorantAddition, SelectedColorWithRecipeTargetY = RecipeIsVirtual}
	public enum KSType { K, S, KS_K = K, KS_S = S }
	#endregion
}
