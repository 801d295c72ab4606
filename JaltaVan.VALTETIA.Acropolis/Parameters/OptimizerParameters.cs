/*
 * Holds the optimizer settings in three groups, prefixed CoreOpt, Fc and Mco. Each property keeps
 * a private field with a default. Every assignment is routed through a base-class check
 * (CheckBoolean, CheckGtZero, CheckGeZero, CheckGt, CheckRangeExcludingBounds, CheckEnumeration or
 * Check), which receives the property name, the current value and the new value. The field changes
 * only when the check returns true, so a rejected value leaves the previous one in place. Update
 * copies another instance into this one through the same setters, so each incoming value is
 * checked again.
 */
namespace JaltaVan.VALTETIA.Acropolis.Parameters {
	public class OptimizerParameters : AcropolisParametersBase {

		#region constructors

		/// <summary>
		/// The public constructor always passes false to the base; only code inside this assembly
		/// can choose the flag, through the internal overload.
		/// </summary>
		public OptimizerParameters() : base(false) { }

		internal OptimizerParameters(bool isInternal) : base(isInternal) { }

		#endregion constructors

		#region properties

		private bool _coreOptAutoSd=true;
		public bool CoreOptAutoSd {
			get{return _coreOptAutoSd;}
			set {
				if (CheckBoolean("CoreOptAutoSd", _coreOptAutoSd, value)) {
					_coreOptAutoSd=value;
				}
			}
		}

		/// <summary>
		/// Most numeric settings in this class go through CheckGtZero, but CoreOptFunctionScale and
		/// both Mco values use CheckGeZero, so they are validated by a different check than their
		/// neighbours.
		/// </summary>
		private double _coreOptConstraintTolerance=1e-9;
		public double CoreOptConstraintTolerance {
			get{return _coreOptConstraintTolerance;}
			set {
				if (CheckGtZero("CoreOptConstraintTolerance", _coreOptConstraintTolerance, value)) {
					_coreOptConstraintTolerance=value;
				}
			}
		}

		/// <summary>
		/// The default of 1e-15 is six orders of magnitude tighter than the 1e-9 constraint
		/// tolerance above.
		/// </summary>
		private double _coreOptConvergence=1e-15;
		public double CoreOptConvergence {
			get{return _coreOptConvergence;}
			set {
				if (CheckGtZero("CoreOptConvergence", _coreOptConvergence, value)) {
					_coreOptConvergence=value;
				}
			}
		}

		private double _coreOptFunctionComplexity=1.0;
		public double CoreOptFunctionComplexity {
			get{return _coreOptFunctionComplexity;}
			set {
				if (CheckGtZero("CoreOptFunctionComplexity", _coreOptFunctionComplexity, value)) {
					_coreOptFunctionComplexity=value;
				}
			}
		}

		private double _coreOptFunctionScale=10.0;
		public double CoreOptFunctionScale {
			get{return _coreOptFunctionScale;}
			set {
				if (CheckGeZero("CoreOptFunctionScale", _coreOptFunctionScale, value)) {
					_coreOptFunctionScale=value;
				}
			}
		}

		/// <summary>
		/// The property is spelled CoreOptHessiaScale, and that spelling is passed to the check and
		/// used by Update; only the backing field reads Hessian.
		/// </summary>
		private double _coreOptHessianScale=100.0;
		public double CoreOptHessiaScale {
			get{return _coreOptHessianScale;}
			set {
				if (CheckGtZero("CoreOptHessiaScale", _coreOptHessianScale, value)) {
					_coreOptHessianScale=value;
				}
			}
		}

		private bool _coreOptLog;
		public bool CoreOptLog {
			get{return _coreOptLog;}
			set {
				if (CheckBoolean("CoreOptLog", _coreOptLog, value)) {
					_coreOptLog=value;
				}
			}
		}

		private double _coreOptMaximumParameterChange=100.0;
		public double CoreOptMaximumParameterChange {
			get{return _coreOptMaximumParameterChange;}
			set {
				if (CheckGtZero("CoreOptMaximumParameterChange", _coreOptMaximumParameterChange, value)) {
					_coreOptMaximumParameterChange=value;
				}
			}
		}

		/// <summary>
		/// This is an int, so the check and the default of 2500 count whole iterations.
		/// </summary>
		private int _coreOptMaxIterations=2500;
		public int CoreOptMaxIterations {
			get{return _coreOptMaxIterations;}
			set {
				if (CheckGtZero("CoreOptMaxIterations", _coreOptMaxIterations, value)) {
					_coreOptMaxIterations=value;
				}
			}
		}

		/// <summary>
		/// Both minimum change limits default to 1e-7, well above the 3e-12 minimum slope below.
		/// </summary>
		private double _coreOptMinimumFunctionChange=0.0000001;
		public double CoreOptMinimumFunctionChange {
			get{return _coreOptMinimumFunctionChange;}
			set {
				if (CheckGtZero("CoreOptMinimumFunctionChange", _coreOptMinimumFunctionChange, value)) {
					_coreOptMinimumFunctionChange=value;
				}
			}
		}

		private double _coreOptMinimumParameterChange=0.0000001;
		public double CoreOptMinimumParameterChange {
			get{return _coreOptMinimumParameterChange;}
			set {
				if (CheckGtZero("CoreOptMinimumParameterChange", _coreOptMinimumParameterChange, value)) {
					_coreOptMinimumParameterChange=value;
				}
			}
		}

		private double _coreOptMinimumSlope=0.000000000003;
		public double CoreOptMinimumSlope {
			get{return _coreOptMinimumSlope;}
			set {
				if (CheckGtZero("CoreOptMinimumSlope", _coreOptMinimumSlope, value)) {
					_coreOptMinimumSlope=value;
				}
			}
		}

		/// <summary>
		/// The field has no initializer, so it starts at the enum's zero value, Fast; any other
		/// member, including Invalid, can be stored only if CheckEnumeration returns true.
		/// </summary>
		private AcropolisParameterEnumerations.CoreOptNumericalDerivativeMethods _coreOptNumericalDerivativeMethod;
		public AcropolisParameterEnumerations.CoreOptNumericalDerivativeMethods CoreOptNumericalDerivativeMethod {
			get{return _coreOptNumericalDerivativeMethod;}
			set {
				if (CheckEnumeration("CoreOptNumericalDerivativeMethod", _coreOptNumericalDerivativeMethod, value)) {
					_coreOptNumericalDerivativeMethod=value;
				}
			}
		}

		/// <summary>
		/// Of the Fc flags, only this one, FcSmartStart and FcPastePriceFlatten start true; the
		/// rest start false.
		/// </summary>
		private bool _fcDynamicMaxDisquality=true;
		public bool FcDynamicMaxDisquality {
			get{return _fcDynamicMaxDisquality;}
			set {
				if (CheckBoolean("FcDynamicMaxDisquality", _fcDynamicMaxDisquality, value)) {
					_fcDynamicMaxDisquality=value;
				}
			}
		}

		private bool _fcIgnoreBpPConstraints;
		public bool FcIgnoreBpPConstraints {
			get{return _fcIgnoreBpPConstraints;}
			set {
				if (CheckBoolean("FcIgnoreBpPConstraints", _fcIgnoreBpPConstraints, value)) {
					_fcIgnoreBpPConstraints=value;
				}
			}
		}

		private bool _fcIgnorePConstraints;
		public bool FcIgnorePConstraints {
			get{return _fcIgnorePConstraints;}
			set {
				if (CheckBoolean("FcIgnorePConstraints", _fcIgnorePConstraints, value)) {
					_fcIgnorePConstraints=value;
				}
			}
		}

		private bool _fcIgnorePpConstraints;
		public bool FcIgnorePpConstraints {
			get{return _fcIgnorePpConstraints;}
			set {
				if (CheckBoolean("FcIgnorePPConstraints", _fcIgnorePpConstraints, value)) {
					_fcIgnorePpConstraints=value;
				}
			}
		}

		private bool _fcLeavesOnly;
		public bool FcLeavesOnly {
			get{return _fcLeavesOnly;}
			set {
				if (CheckBoolean("FcLeavesOnly", _fcLeavesOnly, value)) {
					_fcLeavesOnly=value;
				}
			}
		}

		private double _fcLocalCurrency2Euro=1.0;
		public double FcLocalCurrency2Euro {
			get{return _fcLocalCurrency2Euro;}
			set {
				if (CheckGtZero("FcLocalCurrency2Euro", _fcLocalCurrency2Euro, value)) {
					_fcLocalCurrency2Euro=value;
				}
			}
		}

		private bool _fcLog;
		public bool FcLog {
			get{return _fcLog;}
			set {
				if (CheckBoolean("FcLog", _fcLog, value)) {
					_fcLog=value;
				}
			}
		}

		private bool _fcLogExtended;
		public bool FcLogExtended {
			get{return _fcLogExtended;}
			set {
				if (CheckBoolean("FcLogExtended", _fcLogExtended, value)) {
					_fcLogExtended=value;
				}
			}
		}

		private double _fcMaxDisquality=10.0;
		public double FcMaxDisquality {
			get{return _fcMaxDisquality;}
			set {
				if (CheckGtZero("FcMaxDisquality", _fcMaxDisquality, value)) {
					_fcMaxDisquality=value;
				}
			}
		}

		/// <summary>
		/// This is the only property validated by the plain Check with no bound, and the only
		/// double without an initializer, so it starts at 0.0.
		/// </summary>
		private double _fcDisqualityMargin;
		public double FcDisqualityMargin {
			get{return _fcDisqualityMargin;}
			set {
				if (Check("FcDisqualityMargin", _fcDisqualityMargin, value)) {
					_fcDisqualityMargin=value;
				}
			}
		}

		/// <summary>
		/// The default of 5 is an int and is checked with CheckGtZero, like the iteration limit.
		/// </summary>
		private int _fcMaxRecipeColorants=5;
		public int FcMaxRecipeColorants {
			get{return _fcMaxRecipeColorants;}
			set {
				if (CheckGtZero("FcMaxRecipeColorants", _fcMaxRecipeColorants, value)) {
					_fcMaxRecipeColorants=value;
				}
			}
		}

		private bool _fcRelaxedOptimization;
		public bool FcRelaxedOptimization {
			get{return _fcRelaxedOptimization;}
			set {
				if (CheckBoolean("FcRelaxedOptimization", _fcRelaxedOptimization, value)) {
					_fcRelaxedOptimization=value;
				}
			}
		}

		private bool _fcResearch;
		public bool FcResearch {
			get{return _fcResearch;}
			set {
				if (CheckBoolean("FcResearch", _fcResearch, value)) {
					_fcResearch=value;
				}
			}
		}

		private bool _fcSmartStart = true;
		public bool FcSmartStart {
			get {return _fcSmartStart;}
			set {
				if (CheckBoolean("FcSmartStart", _fcSmartStart, value)) {
					_fcSmartStart = value;
				}
			}
		}

		private bool _fcPastePriceFlatten=true;
		public bool FcPastePriceFlatten {
			get{return _fcPastePriceFlatten;}
			set {
				if (CheckBoolean("FcPastePriceFlatten", _fcPastePriceFlatten, value)) {
					_fcPastePriceFlatten=value;
				}
			}
		}

		/// <summary>
		/// The bounds 0.0 and 1.0 are handed to CheckRangeExcludingBounds, and the default of 0.5
		/// sits halfway between them.
		/// </summary>
		private double _fcPastePriceBottomLimit=0.5;
		public double FcPastePriceBottomLimit {
			get{return _fcPastePriceBottomLimit;}
			set {
				if (CheckRangeExcludingBounds("FcPastePriceBottomLimit", _fcPastePriceBottomLimit, value, 0.0, 1.0)) {
					_fcPastePriceBottomLimit=value;
				}
			}
		}

		/// <summary>
		/// Both the upper limit (default 2.7) and the scale to euro (default 30.0) pass 1.0 as the
		/// threshold to CheckGt.
		/// </summary>
		private double _fcPastePriceUpperLimit=2.7;
		public double FcPastePriceUpperLimit {
			get{return _fcPastePriceUpperLimit;}
			set {
				if (CheckGt("FcPastePriceUpperLimit", _fcPastePriceUpperLimit, value, 1.0)) {
					_fcPastePriceUpperLimit=value;
				}
			}
		}

		private double _fcPastePriceScaleToEuro=30.0;
		public double FcPastePriceScaleToEuro {
			get{return _fcPastePriceScaleToEuro;}
			set {
				if (CheckGt("FcPastePriceScaleToEuro", _fcPastePriceScaleToEuro, value, 1.0)) {
					_fcPastePriceScaleToEuro=value;
				}
			}
		}

		/// <summary>
		/// Both Mco values default to 0.1 and use the same CheckGeZero check as
		/// CoreOptFunctionScale.
		/// </summary>
		private double _mcoBranchThreshold=0.1;
		public double McoBranchThreshold {
			get{return _mcoBranchThreshold;}
			set {
				if (CheckGeZero("McoBranchThreshold", _mcoBranchThreshold, value)) {
					_mcoBranchThreshold=value;
				}
			}
		}

		private double _mcoInitialFraction=0.1;
		public double McoInitialFraction {
			get{return _mcoInitialFraction;}
			set {
				if (CheckGeZero("McoInitialFraction", _mcoInitialFraction, value)) {
					_mcoInitialFraction=value;
				}
			}
		}

		#endregion properties

		#region methods
		/// <summary>
		/// Copies all 33 properties through their setters rather than the fields. If a check
		/// returns false, that property keeps its current value while the rest are still copied; if
		/// a check throws, the properties assigned before it have already changed. A null argument
		/// throws NullReferenceException on the first read. A property added to the class is not
		/// copied unless a line is added here.
		/// </summary>
		public void Update(OptimizerParameters newOptimizerParameters) {
			CoreOptAutoSd=newOptimizerParameters.CoreOptAutoSd;
			CoreOptConstraintTolerance=newOptimizerParameters.CoreOptConstraintTolerance;
			CoreOptConvergence=newOptimizerParameters.CoreOptConvergence;
			CoreOptFunctionComplexity=newOptimizerParameters.CoreOptFunctionComplexity;
			CoreOptFunctionScale=newOptimizerParameters.CoreOptFunctionScale;
			CoreOptHessiaScale=newOptimizerParameters.CoreOptHessiaScale;
			CoreOptLog=newOptimizerParameters.CoreOptLog;
			CoreOptMaxIterations=newOptimizerParameters.CoreOptMaxIterations;
			CoreOptMaximumParameterChange=newOptimizerParameters.CoreOptMaximumParameterChange;
			CoreOptMinimumFunctionChange=newOptimizerParameters.CoreOptMinimumFunctionChange;
			CoreOptMinimumSlope=newOptimizerParameters.CoreOptMinimumSlope;
			CoreOptMinimumParameterChange=newOptimizerParameters.CoreOptMinimumParameterChange;
			CoreOptNumericalDerivativeMethod=newOptimizerParameters.CoreOptNumericalDerivativeMethod;
			FcDisqualityMargin=newOptimizerParameters.FcDisqualityMargin;
			FcDynamicMaxDisquality=newOptimizerParameters.FcDynamicMaxDisquality;
			FcIgnoreBpPConstraints=newOptimizerParameters.FcIgnoreBpPConstraints;
			FcIgnorePConstraints=newOptimizerParameters.FcIgnorePConstraints;
			FcIgnorePpConstraints=newOptimizerParameters.FcIgnorePpConstraints;
			FcLeavesOnly=newOptimizerParameters.FcLeavesOnly;
			FcLocalCurrency2Euro=newOptimizerParameters.FcLocalCurrency2Euro;
			FcLog=newOptimizerParameters.FcLog;
			FcLogExtended=newOptimizerParameters.FcLogExtended;
			FcMaxDisquality=newOptimizerParameters.FcMaxDisquality;
			FcMaxRecipeColorants=newOptimizerParameters.FcMaxRecipeColorants;
			FcPastePriceBottomLimit=newOptimizerParameters.FcPastePriceBottomLimit;
			FcPastePriceFlatten=newOptimizerParameters.FcPastePriceFlatten;
			FcPastePriceScaleToEuro=newOptimizerParameters.FcPastePriceScaleToEuro;
			FcPastePriceUpperLimit=newOptimizerParameters.FcPastePriceUpperLimit;
			FcRelaxedOptimization=newOptimizerParameters.FcRelaxedOptimization;
			FcResearch=newOptimizerParameters.FcResearch;
			FcSmartStart=newOptimizerParameters.FcSmartStart;
			McoBranchThreshold=newOptimizerParameters.McoBranchThreshold;
			McoInitialFraction=newOptimizerParameters.McoInitialFraction;
		}
		#endregion methods
	}
}
