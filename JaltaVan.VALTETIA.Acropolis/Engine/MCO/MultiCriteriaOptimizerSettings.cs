/*
 * Holds the optimizer's tuning values, copied by SetSettings from the optimizer, general and
 * calculation groups of the parameters. Fields are plain and unset until SetSettings runs, so they
 * read as zero, false or null before that.
 */
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Engine.MCO
{
    internal class MultiCriteriaOptimizerSettings
    {
        internal double InitialFraction;

        internal double BranchThreshold;

        internal double MaxDisquality;

        internal bool SmartStart;

        internal bool LogCoreOpt;

        internal string LogFilePath;

        internal double LocalCurrency2Euro;

        internal double DoseStDev;

        internal double RelDoseStDev;

        internal int MaxLayerCount;

        /// <summary>
        /// Overwrites all ten fields, so calling it again replaces earlier values completely.
        /// </summary>
        internal void SetSettings(IAcropolisParameters parameters)
        {
            BranchThreshold = parameters.Optimizer.McoBranchThreshold;
            InitialFraction = parameters.Optimizer.McoInitialFraction;
            SmartStart = parameters.Optimizer.FcSmartStart;
            MaxDisquality = parameters.Optimizer.FcMaxDisquality;
            LogCoreOpt = parameters.Optimizer.CoreOptLog;
            LogFilePath = parameters.General.LoggingFolder;
            LocalCurrency2Euro = parameters.Optimizer.FcLocalCurrency2Euro;
            DoseStDev = parameters.Calculations.DispenserDosingStandardDeviation;
            RelDoseStDev = parameters.Calculations.DispenserRelativeDosingStandardDeviation;
            MaxLayerCount = parameters.Calculations.MaxLayerCount;
        }
    }
}
