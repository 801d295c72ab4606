/*
 * Holds the full-combinatorial optimizer settings as plain fields, and SetSettings fills them in
 * one pass from the Optimizer and Calculations sections of an IAcropolisParameters instance.
 * Because this is a struct, each copy keeps its own values, so SetSettings must be called on the
 * same instance that is read later.
 */
using JaltaVan.VALTETIA.Acropolis.Engine.Criteria;
using JaltaVan.VALTETIA.Acropolis.Logging;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.VALTETIA.Interfaces;
using JaltaVan.VALTETIA.Results;

#pragma warning disable 1591

namespace JaltaVan.VALTETIA.Acropolis.Engine
{
    internal struct FullCombinatorialSettings
    {
		#region FC Settings
		
		internal int MaxRecipeColorants;
        internal double MaxDisquality;
        internal double DisqualityMargin;
	    internal bool DynamicMaxDisquality;
		internal double MinDoseAmount_ml;
	    internal double RoundingAmount_ml;
	    internal bool ReSearch;
	    internal bool SmartStart;
		internal bool RelaxedOptimization;
		internal bool LeavesOnly;
	    internal bool Ignore_BP_P_constraints;
	    internal bool Ignore_P_P_constraints;
	    internal bool Ignore_P_constraints;
		
		#endregion
		
        /// <summary>
        /// Overwrites all thirteen fields, so no value from an earlier call is left behind.
        /// </summary>
        internal void SetSettings(Interfaces.IAcropolisParameters parms)
        {
	        DynamicMaxDisquality = parms.Optimizer.FcDynamicMaxDisquality;
	        Ignore_BP_P_constraints = parms.Optimizer.FcIgnoreBpPConstraints;
	        Ignore_P_constraints = parms.Optimizer.FcIgnorePConstraints;
	        Ignore_P_P_constraints = parms.Optimizer.FcIgnorePpConstraints;
	        LeavesOnly = parms.Optimizer.FcLeavesOnly;
	        MaxDisquality = parms.Optimizer.FcMaxDisquality;
	        DisqualityMargin = parms.Optimizer.FcDisqualityMargin;
	        MaxRecipeColorants = parms.Optimizer.FcMaxRecipeColorants;
	        // The dose amount is scaled by the same 0.616125 factor that PickAndTypeProcessor
	        // applies to these parameters, so both types work with matching millilitre minimums.
	        MinDoseAmount_ml = parms.Calculations.MinDoseAmount  * 0.616125;
	        RelaxedOptimization = parms.Optimizer.FcRelaxedOptimization;
	        ReSearch = parms.Optimizer.FcResearch;
	        // RoundingAmount_ml is taken from MinDoseFraction and scaled by the same factor as the
	        // dose amount above.
	        RoundingAmount_ml = parms.Calculations.MinDoseFraction * 0.616125;
	        SmartStart = parms.Optimizer.FcSmartStart;
		}
	}
}
