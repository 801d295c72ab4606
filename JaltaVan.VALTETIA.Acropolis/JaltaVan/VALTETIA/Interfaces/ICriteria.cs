/*
 * Declares the criterion functions and the contract for one weighted criterion: which function it
 * evaluates, its weight and weighing formula, an enabled flag, a relevance value and a name.
 */
namespace JaltaVan.VALTETIA.Interfaces {
	/// <summary>
	/// Eighteen distinct values run from HidingThickness = 0 to Undefined = 17, and the later names
	/// are aliases: DecorativeMCA equals dEcmcA10 (3), and Robustness equals Robustnuss (9).
	/// Enum.ToString on such a value may return either name.
	/// </summary>
	public enum CriterionFunction {HidingThickness
								  ,dEcmcD6510_1_1_5
								  ,dEcmcD6510
								  ,dEcmcA10
								  ,dEcmcTL8410
								  ,MI
								  ,NumberOfPastes
								  ,Price
								  ,BasePref
								  ,Robustnuss
								  ,ColorInconsistancy
								  ,Opacity
								  ,ContrastRatio
								  ,SumAbsDeltaReflection
		                          ,DosignErrorDe100
		                          ,dHue_D65
                                  ,IngredientPenalty
                                  ,Undefined
                                  ,BasepaintPreference = BasePref
                                  ,ColorInconstancyIndex = ColorInconsistancy
                                  ,DecorativeMCA = dEcmcA10
                                  ,DecorativeMCD65_10 = dEcmcD6510
                                  ,DecorativeMCTL84_10 = dEcmcTL8410
                                  ,DecorativeMCD6510Dehue = dEcmcD6510_1_1_5
                                  ,DhueCIEDE2000 = dHue_D65
                                  ,DosingErrorDE00 = DosignErrorDe100
                                  ,IngredientsPenalty = IngredientPenalty
                                  ,MaterialInconstancyIndex = MI
                                  ,OpacityThickness = Opacity
                                  ,Robustness = Robustnuss
                                  ,SumAbsoluteDeltaReflection = SumAbsDeltaReflection
	}

	public interface ICriteria {
		#region properties
		CriterionFunction Function {get;set;}
		double Weight {get;set;}
		WeighingFormula WeighingFormula {get;set;}
		bool Enabled {get;set;}
		double Relevance {get;set;}
		string Name {get;set;}
		#endregion
	}
}
