/*
 * Fits the amounts of a recipe (base paint first, then each paste) by running a core numerical
 * optimizer against a set of criteria, and can then search for rounded amounts by branch and
 * bound. The constructor stores the database, sample, criteria sets and settings, but the
 * Constraints property must also be assigned before Optimize, because every run reads its
 * per-ingredient bounds and the rounding search pins and restores them. Optimize either runs
 * ExecuteOptimization once and writes the result into the recipe, or calls BranchAndBound, which
 * re-optimizes recursively while fixing one ingredient at a time to a rounded value and keeps the
 * best fully rounded amounts. Fields such as _amounts, _recipe, _optionals and _constraints are
 * shared working state read and overwritten by all these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.VALTETIA.Acropolis.Databases;
using JaltaVan.VALTETIA.Acropolis.Engine.Criteria;
using JaltaVan.VALTETIA.Acropolis.Logging;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.VALTETIA.Interfaces;
using JaltaVan.VALTETIA.Optimizers.Core;
using JaltaVan.VALTETIA.Results;
using JaltaVan.Valviza.ColorCalculations.Interop;

namespace JaltaVan.VALTETIA.Acropolis.Engine.MCO
{
    internal class MultiCriteriaOptimizer
    {
        private const double ETA = 1e-14;

        /// <summary>
        /// Criteria that the main optimization run minimizes; the public constructor refuses null
        /// through the OptCriteria setter.
        /// </summary>
        private ICriteriaSet _optCriteria;

        /// <summary>
        /// Optional criteria for a preliminary run, used only when smart start did not produce the
        /// starting point; may be null.
        /// </summary>
        private ICriteriaSet _preOptCriteria;

        private MeasuredSample _sample;

        /// <summary>
        /// Per-ingredient lower and upper bounds plus bounds on the total; BranchAndBound
        /// overwrites single entries while exploring a branch and puts the old values back
        /// afterwards.
        /// </summary>
        private BoundConstraints _constraints;
        /// <summary>
        /// One optimizer instance reused for every run, so its settings, value calculator and
        /// parameters are replaced before each start.
        /// </summary>
        private CoreOpt _coreOptimizer = new CoreOpt();

        private IRecipe _recipe;

        /// <summary>
        /// Working amounts in the layout built by GetAmounts (index 0 base paint, then pastes);
        /// replaced by the optimizer's parameters after each successful run.
        /// </summary>
        private double[] _amounts;

        /// <summary>
        /// Copy of the amounts of the best fully rounded recipe found so far in branch and bound.
        /// </summary>
        private double[] _roundedAmounts;

        /// <summary>
        /// Flags handed to every CriteriaCalculator built by CreateCriteriaCalculator.
        /// </summary>
        private bool[] _optionals;

        private bool[] _excludeds;

        /// <summary>
        /// Passed to each RecipeCalculator created for a criteria calculator.
        /// </summary>
        private WeightTableTypes _weightTableType;

        private IProductDatabase _pdb;

        internal MultiCriteriaOptimizerSettings Settings = new MultiCriteriaOptimizerSettings();

        /// <summary>
        /// Messages are prefixed on the way out, so a failed run reads for example
        /// "Optimize:ExecuteOptimization: no feasible starting solution".
        /// </summary>
        private string _lastError = string.Empty;

        /// <summary>
        /// Leaves the criteria sets, sample and database unassigned, unlike the public constructor,
        /// which checks and stores them.
        /// </summary>
        internal MultiCriteriaOptimizer()
        {
        }

        /// <summary>
        /// All arguments except preOptCriteria are checked for null before anything is stored.
        /// </summary>
        public MultiCriteriaOptimizer(ICriteriaSet optCriteria, ICriteriaSet preOptCriteria, MeasuredSample sample, IAcropolisParameters parameters, IProductDatabase pdb)
        {
            if (optCriteria == null)
            {
                throw new ArgumentNullException("optCriteria");
            }
            if (sample == null)
            {
                throw new ArgumentNullException("sample");
            }
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }
            if (pdb == null)
            {
                throw new ArgumentNullException("pdb");
            }
            _pdb = pdb;
            Sample = sample;
            OptCriteria = optCriteria;
            PreOptCriteria = preOptCriteria;
            Settings.SetSettings(parameters);
            // Takes the optimizer's current settings object, overwrites its fields from parameters
            // and assigns it back.
            CoreSettings = SetCoreOptSettings(parameters, CoreSettings);
        }

        /// <summary>
        /// Returns true only when amounts were written back into the recipe. A roundingAmount of
        /// exactly 0.0 selects one continuous run; any other value starts branch and bound, where
        /// maxDisquality is the first upper bound on the residual variance, so a rounded recipe
        /// scoring at or above it is pruned. The optionals, exclusions and weight table stay in
        /// fields for later calculator creation.
        /// </summary>
        internal bool Optimize(IRecipe recipe, double minAmount, double roundingAmount, double maxDisquality, bool[] optionals, bool[] excludeds, WeightTableTypes weightTableType)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }
            // Core optimizer logging is started only when enabled, while Stop is called at the end
            // either way.
            if (Settings.LogCoreOpt)
            {
                _coreOptimizer.Logger.LogFilePath = Settings.LogFilePath;
                _coreOptimizer.Logger.Start();
            }
            _recipe = recipe;
            bool flag = false;
            _amounts = GetAmounts(recipe);
            _optionals = optionals;
            _excludeds = excludeds;
            _weightTableType = weightTableType;
            // Precondition: the Constraints property must have been set, otherwise Optimize
            // throws.
            if (_constraints == null)
            {
                throw new Exception("Constraints usage not implemented");
            }
            if (roundingAmount == 0.0)
            {
                if (ExecuteOptimization().Succeeded)
                {
                    if (SetAmounts(_amounts, _recipe))
                    {
                        flag = true;
                    }
                    else
                    {
                        flag = false;
                        // SetAmounts fails only when the amount count does not match the recipe's
                        // pastes plus one.
                        _lastError = "AmountIntoRecipe:" + _lastError;
                    }
                }
                else
                {
                    flag = false;
                    _lastError = "Optimize:" + _lastError;
                }
            }
            else
            {
                recipe.ToString();
                XMLLogger.Log("<BnB>");
                // Shrinks each time BranchAndBound records a better rounded recipe, tightening
                // pruning for the rest of the search.
                double bestAnswer = maxDisquality;
                bool skipOptimization = false;
                // Starts at level 0 with skipOptimization false, so the root node always runs a
                // full optimization.
                if (BranchAndBound(0, minAmount, roundingAmount, ref bestAnswer, skipOptimization))
                {
                    // _amounts itself is restored to unrounded values while unwinding, so the best
                    // rounded copy is taken from _roundedAmounts.
                    _amounts = _roundedAmounts;
                    XMLLogger.Log("<Text>BnB successful: " + RecipeString() + " [" + bestAnswer.ToString("0.000") + "]</Text>");
                    Recipe.UpdateAmountsFromArray(recipe, _amounts);
                    flag = true;
                }
                else
                {
                    flag = false;
                    XMLLogger.Log("<Text>BnB failed</Text>");
                }
                XMLLogger.Log("</BnB>");
            }
            _coreOptimizer.Logger.Stop();
            return flag;
        }

        /// <summary>
        /// Proxies the settings object of the core optimizer.
        /// </summary>
        private CoreOptSettings CoreSettings
        {
            get
            {
                return _coreOptimizer.Settings;
            }
            set
            {
                _coreOptimizer.Settings = value;
            }
        }

        private ICriteriaSet OptCriteria
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("OptCriteria");
                }
                _optCriteria = value;
            }
        }

        private ICriteriaSet PreOptCriteria
        {
            set
            {
                _preOptCriteria = value;
            }
        }

        internal MeasuredSample Sample
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Sample");
                }
                _sample = value;
            }
        }

        internal BoundConstraints Constraints
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Constraints");
                }
                _constraints = value;
            }
        }

        internal string LastError
        {
            get
            {
                return _lastError;
            }
        }

        /// <summary>
        /// Evaluates the amounts with whatever value calculator is installed on the core optimizer
        /// at the time, which after ExecuteOptimization is the one built from the main criteria.
        /// </summary>
        internal double GetQuality(double[] amounts)
        {
            return _coreOptimizer.ValueCalculator.CalculateValue(amounts, true);
        }

        internal double CurrentIteration
        {
            get
            {
                return _coreOptimizer.CurrentIteration;
            }
        }

        /// <summary>
        /// Gets a feasible start, loads it into the core optimizer, optionally runs a preliminary
        /// pass and then the main pass, and on success copies the optimizer's parameters into
        /// _amounts. ArithmeticException turns into a failed result with _lastError set; any other
        /// exception is wrapped with the start mode in its message.
        /// </summary>
        private ExecuteOptimizationResult ExecuteOptimization()
        {
            ExecuteOptimizationResult result = default(ExecuteOptimizationResult);
            result.Succeeded = false;
            result.ResidualVariance = 0.0;
            string text = string.Empty;
            try
            {
                InitializeAmountsResult initializeAmountsResult = InitializeAmounts();
                if (initializeAmountsResult.Succeeded)
                {
                    // Records whether smart start ("ss,") or the other start path ("fsp,") was
                    // used, for the wrapped exception message.
                    text = (initializeAmountsResult.SmartStartSuccesfull ? "ss," : "fsp,");
                    InitializeOptimizer();
                    WriteDebugInfo("initial");
                    // The preliminary pass runs only when smart start failed and at least one
                    // pre-optimization criterion is enabled.
                    if (!initializeAmountsResult.SmartStartSuccesfull && _preOptCriteria != null && _preOptCriteria.EnabledCount > 0)
                    {
                        _coreOptimizer.ValueCalculator = CreateCriteriaCalculator(_preOptCriteria);
                        double minimumFunctionChange = _coreOptimizer.Settings.MinimumFunctionChange;
                        // Loosens the stop criterion a hundredfold for the preliminary pass, e.g.
                        // 1e-6 becomes 1e-4, and restores it right after so the main pass uses the
                        // configured value.
                        _coreOptimizer.MinimumFunctionChange = 100.0 * minimumFunctionChange;
                        _coreOptimizer.Start();
                        _coreOptimizer.MinimumFunctionChange = minimumFunctionChange;
                    }
                    // The main pass is started without reloading parameters, so after a
                    // preliminary pass it continues from where that pass stopped.
                    _coreOptimizer.ValueCalculator = CreateCriteriaCalculator(_optCriteria);
                    _coreOptimizer.Start();
                    // A negative return code marks failure; zero and positive codes count as
                    // success.
                    if (_coreOptimizer.ReturnCode >= 0)
                    {
                        result.ResidualVariance = _coreOptimizer.ResidualVariance;
                        _amounts = _coreOptimizer.GetParameters();
                        result.Succeeded = true;
                    }
                    else
                    {
                        _lastError = "ExecuteOptimization: optimizer: " + _coreOptimizer.ReturnText();
                    }
                    WriteDebugInfo("final");
                    XMLLogger.Log("OptResult:" + _coreOptimizer.ReturnText());
                }
                else
                {
                    _lastError = "ExecuteOptimization: no feasible starting solution";
                }
                return result;
            }
            catch (ArithmeticException ex)
            {
                result.Succeeded = false;
                _lastError = "ExecuteOptimization: " + ex.Message;
                return result;
            }
            catch (Exception ex2)
            {
                throw new ApplicationException("ExecuteOptimization(" + text + ")", ex2);
            }
        }

        /// <summary>
        /// Builds a main-criteria calculator for another recipe by swapping _recipe and _optionals
        /// in and restoring them afterwards; _weightTableType, however, keeps the new value.
        /// </summary>
        internal ICoreValueCalculator CreateCalculator(IRecipe recipe, bool[] optionals, WeightTableTypes weightTableType)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }
            _weightTableType = weightTableType;
            IRecipe recipe2 = _recipe;
            bool[] optionals2 = _optionals;
            _recipe = recipe;
            _optionals = optionals;
            ICoreValueCalculator result = CreateCriteriaCalculator(_optCriteria);
            _recipe = recipe2;
            _optionals = optionals2;
            return result;
        }

        private ICoreValueCalculator CreateCriteriaCalculator(ICriteriaSet criteria)
        {
            if (criteria == null)
            {
                throw new ArgumentNullException("criteria");
            }
            // A fresh RecipeCalculator is made per call, so calculators do not share recipe
            // calculation state.
            RecipeCalculator calc = new RecipeCalculator(this._weightTableType, this._pdb);
            return new CriteriaCalculator(this._pdb,
                calc,
                _recipe, _sample, criteria, Settings.LocalCurrency2Euro, Settings.DoseStDev, Settings.RelDoseStDev, Settings.MaxLayerCount, _optionals);
        }

        /// <summary>
        /// Recursive rounding search. Each level optimizes the current bounds (or skips that when
        /// lazy), picks a still-free ingredient, and tries its rounded-down and rounded-up values
        /// by pinning both bounds to them and recursing. When no ingredient is free the amounts are
        /// fully rounded and are recorded as the new best. Returns true when this subtree found a
        /// recipe better than bestAnswer.
        /// </summary>
        private bool BranchAndBound(int level, double minAmount, double roundingAmount, ref double bestAnswer, bool skipOptimization)
        {
            bool flag = false;
            try
            {
                XMLLogger.Log("<Level l=\"" + level.ToString("0") + "\">");
                int num = -1;
                BranchAndBoundResult branchAndBound_Optimize_Result = BranchAndBound_Optimize(level, minAmount, roundingAmount, bestAnswer, skipOptimization);
                if (branchAndBound_Optimize_Result.Succeeded)
                {
                    // Chosen again after optimizing because the optimizer may have moved the
                    // amounts.
                    num = Pick_BnB_Colorant(minAmount, roundingAmount);
                    // No free ingredient left means every amount is pinned, i.e. the recipe is
                    // fully rounded and beat bestAnswer.
                    if (num < 0)
                    {
                        XMLLogger.Log("<Text>Rounded recipe found: " + RecipeString() + " [" + branchAndBound_Optimize_Result.Answer.ToString() + "]</Text>");
                        _roundedAmounts = new double[_amounts.Length];
                        _amounts.CopyTo(_roundedAmounts, 0);
                        bestAnswer = branchAndBound_Optimize_Result.Answer;
                        return true;
                    }
                }
                else
                {
                    return false;
                }
                XMLLogger.Log(string.Format("<Text>Branching index={0}</Text>", num));
                // The unrounded value and both bounds are saved so they can be restored after each
                // branch.
                double num2 = _amounts[num];
                double amount = _constraints.LowerBounds[num];
                double amount2 = _constraints.UpperBounds[num];
                // With a physical lower bound the rounding grid starts at that bound instead of
                // zero: bound 2, step 0.5 and amount 3.3 give 3.0 down and 3.5 up.
                double nonRoundableAmount = _constraints.LowerBoundIsPhysicalBound[num] ? amount : 0.0;
                double num3 = RoundAmount(num2, roundingAmount, nonRoundableAmount, false);
                double num4 = RoundAmount(num2, roundingAmount, nonRoundableAmount, true);
                double num5 = num3 - nonRoundableAmount;
                double num6 = num4 - nonRoundableAmount;
                // A nonzero rounded amount not above minAmount is lifted to exactly minAmount
                // above the grid origin: step 0.1, minAmount 0.25 and amount 0.23 give 0.2 down,
                // lifted to 0.25, and 0.3 up unchanged; a down value of zero stays zero.
                if (num5 > 0.0 && num5 <= minAmount)
                {
                    num3 = nonRoundableAmount + minAmount;
                }
                if (num6 > 0.0 && num6 <= minAmount)
                {
                    num4 = nonRoundableAmount + minAmount;
                }
                branchAndBound_Optimize_Result = BranchAndBound_SetBranching(roundingAmount, num2, num3, num4, amount, amount2, branchAndBound_Optimize_Result);
                // Set only when the first branch succeeds; it decides whether a lazy second branch
                // is skipped.
                bool flag2 = false;
                for (int i = 0; i < branchAndBound_Optimize_Result.NrBranches; i++)
                {
                    _amounts[num] = branchAndBound_Optimize_Result.RoundedVolumes[i];
                    if (branchAndBound_Optimize_Result.NrBranches == 1)
                    {
                        XMLLogger.Log("<Text>Fix: " + (_amounts[num] / 0.61612500000000004).ToString("0.000") + "</Text>");
                    }
                    else if (_amounts[num] > num2)
                    {
                        XMLLogger.Log("<Text>Up: " + (_amounts[num] / 0.61612500000000004).ToString("0.000") + "</Text>");
                    }
                    else
                    {
                        XMLLogger.Log("<Text>Down: " + (_amounts[num] / 0.61612500000000004).ToString("0.000") + "</Text>");
                    }
                    // Candidates outside the current bounds are not explored; an accepted
                    // candidate pins the ingredient by making both bounds equal to it.
                    if (_amounts[num] >= _constraints.LowerBounds[num] && _amounts[num] <= _constraints.UpperBounds[num])
                    {
                        _constraints.LowerBounds[num] = _amounts[num];
                        _constraints.UpperBounds[num] = _amounts[num];
                        // In lazy mode the child level reuses the parent's result instead of
                        // re-optimizing, as long as it still has a free ingredient.
                        if (BranchAndBound(level + 1, minAmount, roundingAmount, ref bestAnswer, branchAndBound_Optimize_Result.LazyBranchAndBound))
                        {
                            XMLLogger.Log("<Branch>OK</Branch>");
                            flag = true;
                            if (i == 0)
                            {
                                flag2 = true;
                            }
                        }
                        // Restores amount and bounds so the next branch and the caller see the
                        // state from before this branch.
                        _amounts[num] = num2;
                        _constraints.LowerBounds[num] = amount;
                        _constraints.UpperBounds[num] = amount2;
                    }
                    else
                    {
                        XMLLogger.Log("<Branch>NOK:infeasable (round-lower=" + (_amounts[num] - _constraints.LowerBounds[num]).ToString("0.0E+00") + ", upper-round=" + (_constraints.UpperBounds[num] - _amounts[num]).ToString("0.0E+00") + "</Branch>");
                    }
                    // Lazy mode applies when the first candidate lies close to the unrounded
                    // value: if that branch succeeded the second one is skipped, otherwise
                    // laziness is switched off so the second branch's child re-optimizes.
                    if (i == 0 && branchAndBound_Optimize_Result.LazyBranchAndBound)
                    {
                        if (flag2)
                        {
                            XMLLogger.Log("<Branch>Lazy:skipped</Branch>");
                            break;
                        }
                        branchAndBound_Optimize_Result.LazyBranchAndBound = false;
                        XMLLogger.Log("<Branch>Lazy:cancelled</Branch>");
                    }
                }
                return flag;
            }
            catch (Exception ex)
            {
                XMLLogger.Log("<Exception>" + ex.Message + "</Exception>");
                throw ex;
            }
            finally
            {
                // Runs on every exit path, including exceptions, so each Level element is closed
                // in the log.
                XMLLogger.Log("</Level>");
            }
        }

        /// <summary>
        /// Runs an optimization unless skipOptimization is set and some ingredient is still free;
        /// when skipped, Answer is the current bestAnswer and the node counts as successful.
        /// Otherwise the node succeeds only when the optimization succeeded and its residual
        /// variance is strictly below bestAnswer.
        /// </summary>
        private BranchAndBoundResult BranchAndBound_Optimize(int level, double minAmount, double roundingAmount, double bestAnswer, bool skipOptimization)
        {
            BranchAndBoundResult result = default(BranchAndBoundResult);
            // Two slots for the branch candidates filled in by BranchAndBound_SetBranching.
            result.RoundedVolumes = new double[2];
            result.Succeeded = false;
            result.ColorantIndex = Pick_BnB_Colorant(minAmount, roundingAmount);
            if (!skipOptimization || result.ColorantIndex < 0)
            {
                ExecuteOptimizationResult executeOptimization_Result = ExecuteOptimization();
                result.Answer = executeOptimization_Result.ResidualVariance;
                if (executeOptimization_Result.Succeeded)
                {
                    // Equal scores are pruned too, so only strict improvements continue.
                    if (result.Answer >= bestAnswer)
                    {
                        XMLLogger.Log(
                            "<Opt>Q=" + result.Answer.ToString("0.0000") + " .gt. " +
                            (bestAnswer > 1000000.0 ? bestAnswer.ToString("0.0E+00") : bestAnswer.ToString("0.0000")) +
                            ": prune</Opt>");
                    }
                    else
                    {
                        XMLLogger.Log(
                            "<Opt>" + RecipeString() + " :Q=" + result.Answer.ToString("0.0000") + " .lt. " +
                            (bestAnswer > 1000000.0 ? bestAnswer.ToString("0.0E+00") : bestAnswer.ToString("0.0000")) +
                            ": continue</Opt>");
                        result.Succeeded = true;
                    }
                }
                else
                {
                    XMLLogger.Log("<Opt>Error:" + _lastError + "</Opt>");
                }
            }
            else
            {
                result.Answer = bestAnswer;
                result.Succeeded = true;
            }
            return result;
        }

        /// <summary>
        /// Orders the two candidates and decides the branch count. Rounding down goes first only
        /// when it is strictly closer and not below the lower bound: 3.3 with candidates 3.0 and
        /// 3.5 puts 3.5 first. With BranchThreshold 0.1 the lazy tolerance is about 0.33, so 3.5
        /// (off by 0.2) makes the node lazy with two branches.
        /// </summary>
        private BranchAndBoundResult BranchAndBound_SetBranching(double roundingAmount, double backupVolume, double downroundedVolume, double uproundedVolume, double lowerBound, double upperbound, BranchAndBoundResult babResult)
        {
            if (backupVolume - downroundedVolume < uproundedVolume - backupVolume && downroundedVolume >= lowerBound)
            {
                babResult.RoundedVolumes[0] = downroundedVolume;
                babResult.RoundedVolumes[1] = uproundedVolume;
            }
            else
            {
                babResult.RoundedVolumes[0] = uproundedVolume;
                babResult.RoundedVolumes[1] = downroundedVolume;
            }
            if (Math.Abs(backupVolume - babResult.RoundedVolumes[0]) < 1E-14 + Settings.BranchThreshold * backupVolume)
            {
                babResult.LazyBranchAndBound = true;
                // An amount already on the grid equals its down value, leaving a single branch.
                if (Math.Abs(backupVolume - babResult.RoundedVolumes[0]) < 1E-14)
                {
                    babResult.NrBranches = 1;
                }
                else
                {
                    babResult.NrBranches = 2;
                }
            }
            else
            {
                babResult.LazyBranchAndBound = false;
                babResult.NrBranches = 2;
            }
            return babResult;
        }

        /// <summary>
        /// Among ingredients whose bounds are not pinned, returns the one whose distance to its
        /// nearest grid point, relative to its amount, is largest; ties keep the earlier index and
        /// -1 means all are pinned. Amount 3.3 on a 0.5 grid from zero is 0.2 from 3.5, scoring
        /// about 0.061; a zero amount scores 1.0, and an amount on the grid scores 0.
        /// </summary>
        private int Pick_BnB_Colorant(double minAmount, double roundingAmount)
        {
            int num = -1;
            double num2 = 0.0;
            for (int i = 0; i < _amounts.Length; i++)
            {
                if (_constraints.LowerBounds[i] < _constraints.UpperBounds[i])
                {
                    double num3 = _amounts[i] - RoundAmount(_amounts[i], roundingAmount, _constraints.LowerBoundIsPhysicalBound[i] ? _constraints.LowerBounds[i] : 0.0, false);
                    double num4 = RoundAmount(_amounts[i], roundingAmount, _constraints.LowerBoundIsPhysicalBound[i] ? _constraints.LowerBounds[i] : 0.0, true) - _amounts[i];
                    double num5 = 0.0;
                    if (_amounts[i] == 0.0)
                    {
                        num5 = 1.0;
                    }
                    else if (num3 < num4)
                    {
                        num5 = num3 / _amounts[i];
                    }
                    else
                    {
                        num5 = num4 / _amounts[i];
                    }
                    if (num < 0)
                    {
                        num = i;
                        num2 = num5;
                    }
                    else if (num5 > num2)
                    {
                        num = i;
                        num2 = num5;
                    }
                }
            }
            if (num == -1)
            {
                XMLLogger.Log("<PickBnB>-1</PickBnB>");
            }
            else
            {
                XMLLogger.Log("<PickBnB>" + (num + 1).ToString() + "</PickBnB>");
            }
            return num;
        }

        private InitializeAmountsResult InitializeAmounts()
        {
            InitializeAmountsResult initializeAmountsResult = _constraints.StartingPoint(_amounts, Settings.SmartStart);
            // _amounts is replaced even when no starting point was found.
            _amounts = initializeAmountsResult.Amounts;
            if (!initializeAmountsResult.Succeeded)
            {
                _lastError = "Optimize: could not initialize ingredient amounts";
            }
            return initializeAmountsResult;
        }

        /// <summary>
        /// Loads count, scaling, sum bounds, start values and per-parameter bounds into the core
        /// optimizer; a parameter scale of 1% of the largest amount is set before the loop and
        /// again for every index from 1 upward.
        /// </summary>
        private void InitializeOptimizer()
        {
            _coreOptimizer.SetNrParameters(_amounts.Length);
            _coreOptimizer.SetParameterScale(_amounts.Max() *.01);
            _coreOptimizer.SetLowerSumBound(_constraints.LowerSumBound);
            _coreOptimizer.SetUpperSumBound(_constraints.UpperSumBound);
            for (int i = 0; i < _amounts.Length; i++)
            {
                _coreOptimizer.SetParameter(i, _amounts[i]);
                _coreOptimizer.SetLowerBound(i, _constraints.LowerBounds[i]);
                _coreOptimizer.SetUpperBound(i, _constraints.UpperBounds[i]);
                if (i > 0)
                    _coreOptimizer.SetParameterScale(i, _amounts.Max() * .01);
            }
        }

        /// <summary>
        /// Index 0 holds the base paint and index i+1 paste i, so 3 pastes give an array of length
        /// 4.
        /// </summary>
        private double[] GetAmounts(IRecipe recipe)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }
            double[] array = new double[recipe.Pastes.Count + 1];
            array[0] = recipe.BasePaintAmount_ml;
            for (int i = 0; i < recipe.Pastes.Count; i++)
            {
                array[i + 1] = recipe.Pastes[i].Amount_ml;
            }
            return array;
        }

        /// <summary>
        /// Writes amounts back in the GetAmounts layout, or returns false without any change when
        /// the lengths differ.
        /// </summary>
        private bool SetAmounts(double[] amounts, IRecipe recipe)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }
            if (recipe != null && recipe.Pastes.Count + 1 == amounts.Length)
            {
                recipe.BasePaintAmount_ml = amounts[0];
                for (int i = 0; i < recipe.Pastes.Count; i++)
                {
                    recipe.Pastes[i].Amount_ml = amounts[i + 1];
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rounds the part above nonRoundableAmount to a multiple of roundingAmount. Upward
        /// rounding always adds a step, even on the grid: amount 3.0 with step 0.5 and origin 0
        /// gives 3.0 down and 3.5 up.
        /// </summary>
        private double RoundAmount(double amount, double roundingAmount, double nonRoundableAmount, bool up)
        {
            double num = amount - nonRoundableAmount;
            if (up)
            {
                return nonRoundableAmount + roundingAmount * (1.0 + Math.Floor(num / roundingAmount));
            }
            return nonRoundableAmount + roundingAmount * Math.Floor(num / roundingAmount);
        }

        /// <summary>
        /// Logs the total bounds as entry 0, then lower, current and upper value for each
        /// ingredient with a 1-based index.
        /// </summary>
        private void WriteDebugInfo(string state)
        {
            XMLLogger.Log("<Parameters state=\"" + state + "\">");
            XMLLogger.Log("<MinStartMax Index=\" 0\">" + FormatParameterState(_constraints.LowerSumBound) + " / Total / " + FormatParameterState(_constraints.UpperSumBound) + "</MinStartMax>");
            for (int i = 0; i < _amounts.Length; i++)
            {
                XMLLogger.Log("<MinStartMax Index=\" " + (i + 1).ToString() + "\">" + FormatParameterState(_constraints.LowerBounds[i]) + " / " + FormatParameterState(_amounts[i]) + " / " + FormatParameterState(_constraints.UpperBounds[i]) + "</MinStartMax>");
            }
            XMLLogger.Log("</Parameters>");
        }

        /// <summary>
        /// Positive values lose leading zeros, so 0.25 prints as ".25"; zero is returned as "0"
        /// directly because trimming would leave nothing.
        /// </summary>
        private string FormatParameterState(double toFormat)
        {
            if (toFormat < 0.0)
            {
                return toFormat.ToString();
            }
            if (toFormat == 0.0)
            {
                return "0";
            }
            return toFormat.ToString().TrimStart(new char[]
            {
                '0'
            });
        }

        /// <summary>
        /// Builds a one-line log view of the amounts joined by " + ", marking pinned ingredients
        /// with "#" when the amount equals the pinned value and "?" otherwise.
        /// </summary>
        private string RecipeString()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(200);
            for (int i = 0; i < _amounts.Length; i++)
            {
                string value = "";
                if (_constraints.LowerBounds[i] == _constraints.UpperBounds[i])
                {
                    if (_amounts[i] == _constraints.LowerBounds[i])
                    {
                        value = "#";
                    }
                    else
                    {
                        value = "?";
                    }
                }
                stringBuilder.Append(value);
                stringBuilder.Append((_amounts[i] / 0.6161).ToString("0.00"));
                stringBuilder.Append(value);
                if (i + 1 < _amounts.Length)
                {
                    stringBuilder.Append(" + ");
                }
            }
            return stringBuilder.ToString();
        }

        private CoreOptSettings SetCoreOptSettings(IAcropolisParameters parameters, CoreOptSettings settings)
        {
            settings.AutoSD = parameters.Optimizer.CoreOptAutoSd;
            settings.ConstraintTolerance = parameters.Optimizer.CoreOptConstraintTolerance;
            settings.Convergence = parameters.Optimizer.CoreOptConvergence;
            settings.FunctionComplexity = parameters.Optimizer.CoreOptFunctionComplexity;
            settings.FunctionScale = parameters.Optimizer.CoreOptFunctionScale;
            // The Hessian scale is the configured factor multiplied by the can size.
            settings.HessianScale = parameters.Optimizer.CoreOptHessiaScale
                                    * parameters.Calculations.CanSize;
            settings.MaximumParameterChange = parameters.Optimizer.CoreOptMaximumParameterChange;
            settings.MaxIterations = parameters.Optimizer.CoreOptMaxIterations;
            settings.MinimumFunctionChange = parameters.Optimizer.CoreOptMinimumFunctionChange;
            settings.MinimumParameterChange = parameters.Optimizer.CoreOptMinimumParameterChange;
            settings.MinimumSlope = parameters.Optimizer.CoreOptMinimumSlope;
            // Maps the derivative method; any value not listed leaves the setting already in the
            // object.
            switch (parameters.Optimizer.CoreOptNumericalDerivativeMethod)
            {
                case AcropolisParameterEnumerations.CoreOptNumericalDerivativeMethods.Fast:
                    settings.NumericalDerivativeMethod = NumericalDerivMethods.Fast;
                    break;
                case AcropolisParameterEnumerations.CoreOptNumericalDerivativeMethods.Normal:
                    settings.NumericalDerivativeMethod = NumericalDerivMethods.Normal;
                    break;
                case AcropolisParameterEnumerations.CoreOptNumericalDerivativeMethods.Precise:
                    settings.NumericalDerivativeMethod = NumericalDerivMethods.Precise;
                    break;
            }
            return settings;
        }
    }
}
