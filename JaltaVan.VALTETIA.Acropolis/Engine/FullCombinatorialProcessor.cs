/*
 * Searches for paint recipes that match a measured sample with a branch-and-bound walk over
 * colorant selections. Run resolves the product, fills paste prices through SetPastePricing, and
 * orders base paints with SortBasepaints. For each base paint it builds a candidate recipe and
 * hands it to the recursive Generate, which includes or excludes one colorant per level, optimizes
 * amounts through the multi-criteria optimizer and prunes on disquality. The search state lives in
 * fields: _mcoRecipe holds selection states, _productPhysicalModel the current base paint,
 * _matches the results, and _fcSettings.MaxDisquality the moving limit. The matches are then
 * de-duplicated, scored and ranked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Parameters = JaltaVan.VALTETIA.Acropolis.Parameters;              // namespace alias as usable replacement for legacy acropolis parameters
using Results = JaltaVan.VALTETIA.Acropolis.Results;                    // namespace alias as usable replacement for legacy acropolis results
using Productbank = JaltaVan.VALTETIA.Acropolis.Databases.Productbank;
using Optimization = JaltaVan.VALTETIA.Acropolis.Engine;                // namespace alias as usable replacement for legacy acropolis optimization
using Databases = JaltaVan.VALTETIA.Acropolis.Databases;
using Colormatching = JaltaVan.VALTETIA.Acropolis.Engine.Criteria;      // namespace alias as usable replacement for legacy acropolis match criteria
using Logging = JaltaVan.VALTETIA.Acropolis.Logging;                    // namespace alias as usable replacement for legacy acropolis logging

namespace JaltaVan.VALTETIA.Acropolis.Engine
{
    /// <summary>
    /// One instance runs searches for one sample, criteria set and database pair. Run reuses the
    /// instance fields on every call, and Generate mutates _mcoRecipe and _fcSettings while it
    /// recurses. With an original recipe the processor works in correction mode: the correction
    /// type then limits the base paints, the candidate pastes, their start states and their amount
    /// bounds.
    /// </summary>
    internal class FullCombinatorialProcessor
    {

        // Constants
        // ---------

        private const double FRACTIONROUNDOFFERROR = 1e-10;
        private const double INFINITE = 1E308;


        // Fields
        // ------
        
        private Optimization.MCO.MultiCriteriaOptimizer _mcOptimizer;
        /// <summary>
        /// Settings loaded from the parameters in the constructor. MaxDisquality is rewritten
        /// during a search: Run loosens it between rounds and sets it around the virtual
        /// correction, and Generate tightens it in dynamic mode.
        /// </summary>
        internal FullCombinatorialSettings _fcSettings;
        
        private JaltaVan.VALTETIA.Acropolis.Databases.IProductDatabase _productDB;
        private JaltaVan.VALTETIA.Acropolis.Databases.IRecipeDatabase _recipeDB;
        private JaltaVan.VALTETIA.Interfaces.IAcropolisParameters _parameters;
        private Results.MeasuredSample _sample;
        /// <summary>
        /// Accumulates accepted recipes over all base paints and rounds of one Run; Run clears it
        /// before the base-paint loop and the post-processing works on its contents.
        /// </summary>
        private Interfaces.IRecipeCollection _matches = new Results.RecipeCollection();
        /// <summary>
        /// Rebuilt for every base paint from that base paint's candidate recipe. Generate,
        /// PickForbiddenColorant and OptimizeRecipe read and flip each paste's optional, included
        /// or excluded state, always putting a flipped state back to optional before they return.
        /// </summary>
        private Optimization.MCO.MCORecipe _mcoRecipe;
        /// <summary>
        /// Physical model of the base paint in progress, set in Run before any bound computation;
        /// CalculateBoundsConstraints and TestPasteConstraints throw while it is still null.
        /// </summary>
        private JaltaVan.VALTETIA.Acropolis.Databases.Productbank.PhysicalModel _productPhysicalModel;
        
        /// <summary>
        /// Only changed when the constructor receives an original recipe; without one, the
        /// HasOrgRecipe checks keep this default from having any effect.
        /// </summary>
        private Enumerations.ColorCorrectionTypes _correctionType = Enumerations.ColorCorrectionTypes.RecipeIsMinimum;
        /// <summary>
        /// Reference recipe for correction mode, set once per base paint in Run.
        /// CalculateBoundsConstraints looks up each paste in it by name to get the original amounts
        /// and correction bounds.
        /// </summary>
        private JaltaVan.VALTETIA.Interfaces.IRecipe _originalVirtualRecipe;
        
        /// <summary>
        /// The colour-difference, metamerism and layer limits are copied once from the parameters
        /// and passed to the RecipesSelector, and the layer count also to the opacity calculation.
        /// </summary>
        private double _maxdEcmc;
        private double _maxMI;
        private int _maxLayerCount;
        /// <summary>
        /// Start of the current search; every Level element in the XML log carries the seconds
        /// elapsed since this time.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Running id for Optimize elements in the XML log; it is incremented on every Generate
        /// call, even when the call skips optimization.
        /// </summary>
        private int _combinatorialCount;
        
        /// <summary>
        /// A non-null value switches the processor into correction mode through HasOrgRecipe.
        /// </summary>
        private JaltaVan.VALTETIA.Interfaces.IRecipe _originalRecipe;

        /// <summary>
        /// Declared volatile so that a write made by AbortInProgress on another thread is seen by
        /// the loops and recursion of a running Run.
        /// </summary>
        private volatile bool _abortNow;



        // Constructors - Destructor
        // =========================

        internal FullCombinatorialProcessor(
            Results.MeasuredSample sample,
            JaltaVan.VALTETIA.Interfaces.ICriteriaSet optCriteria,
            JaltaVan.VALTETIA.Interfaces.ICriteriaSet preOptCriteria,
            JaltaVan.VALTETIA.Acropolis.Databases.IProductDatabase productDB,
            JaltaVan.VALTETIA.Acropolis.Databases.IRecipeDatabase recipeDB,
            JaltaVan.VALTETIA.Interfaces.IAcropolisParameters parameters,
            JaltaVan.VALTETIA.Interfaces.IRecipe originalRecipe,
            Enumerations.ColorCorrectionTypes correctionType)
        {



            // originalRecipe is the only reference argument not checked, because null selects the
            // plain matching mode.
            if (sample == null) { throw new ArgumentNullException("sample"); }
            if (optCriteria == null) { throw new ArgumentNullException("optCriteria"); }
            if (preOptCriteria == null) { throw new ArgumentNullException("preOptCriteria"); }
            if (productDB == null) { throw new ArgumentNullException("productDB"); }
            if (recipeDB == null) { throw new ArgumentNullException("recipeDB"); }
            if (parameters == null) { throw new ArgumentNullException("parameters"); }

            _parameters = parameters;
            _maxdEcmc = _parameters.Calculations.MaxdEcmc;
            _maxMI = _parameters.Calculations.MaxMi;
            _maxLayerCount = _parameters.Calculations.MaxLayerCount;

            _sample = sample;
            _productDB = productDB;
            _recipeDB = recipeDB;
            // Copies search options such as MaxDisquality, margins and dose limits out of the
            // parameters; Run and Generate read them from _fcSettings afterwards.
            _fcSettings.SetSettings(_parameters); // read settings from _parameters
            // The optimizer is built once and reused for every base paint and every node;
            // OptimizeRecipe sets its Sample and Constraints before each optimization.
            _mcOptimizer = new Optimization.MCO.MultiCriteriaOptimizer(optCriteria, preOptCriteria, sample, _parameters, _productDB);
            // correctionType is ignored when there is no original recipe, so plain matching always
            // keeps the RecipeIsMinimum default.
            if (originalRecipe != null)     // trigger correction mode
            {
                _originalRecipe = originalRecipe;
                _correctionType = correctionType;
            }

        }



        // Methods
        // -------

        #region Properties

        private bool HasOrgRecipe 
        { 
            get 
            { 
                // True exactly when the constructor received an original recipe.
                return _originalRecipe != null;
            } 
        }

        /// <summary>
        /// Only sets the flag. Run checks it before each base paint and Generate checks it at each
        /// node, and Run then returns null. Run clears the flag at its start, so an abort requested
        /// before Run starts is lost.
        /// </summary>
        internal void AbortInProgress()
        {
            _abortNow = true;
        }

        #endregion // Properties

        #region General

        /// <summary>
        /// Returns the best matches, at most as many as the RecipesSelector gives back for
        /// maxRecipesToReturn, or every match unfiltered in GetQuality mode, or null when aborted.
        /// pdbNoConstraints is only used to compute the basic qualities in the normal
        /// post-processing path.
        /// </summary>
        internal List<JaltaVan.VALTETIA.Interfaces.IRecipe> Run(int maxRecipesToReturn, Databases.IProductDatabase pdbNoConstraints)
        {
            if (pdbNoConstraints == null)
            {
                throw new ArgumentNullException("pdbNoConstraints");
            }
            if (_parameters == null)
            {
                throw new ArgumentNullException("_parameters");
            }

            if (maxRecipesToReturn <= 0) { throw new ArgumentOutOfRangeException("maxCount"); }
            _abortNow = false;
             
            // The finally block closes the XML logger even when a lookup or the optimizer throws;
            // on the normal path Close runs twice, once after the search loop and once here.
            try             // protects write of logfile when exceptions occur
            {
                

                // Default result bandwith
                //
                Results.PasteInfo.Bandwidth_c1 = _parameters.Calculations.BandwidthC1Fc;
                // These are static PasteInfo values, so they set the result bandwidth for every
                // recipe made afterwards in the process.
                Results.PasteInfo.Bandwidth_c2 = _parameters.Calculations.BandwidthC2Fc;


                    // Resolve the product
                    //

                
                    Productbank.Product product = _productDB.GetProduct((int)_parameters.Database.BrandId, (int)_parameters.Database.ProductId);
                    // A brand and product pair with no product stops the run before any logging or
                    // search begins.
                    if (product == null)
                        throw new ArgumentOutOfRangeException(
                            string.Format("No product found for product id:${0} brandId:${1}", _parameters.Database.ProductId, _parameters.Database.BrandId));


                    // Init the Pricing information for colorants
                    //
                    System.Collections.Generic.Dictionary<int, double> colorantPricing = _recipeDB.PricingData;
                    // The parameter value replaces the literal 30 at once; this default price goes
                    // to colorants with no pricing entry here, and to recipe pastes missing from
                    // pastesWithCost later.
                    double defaultPPL = 30;
                    defaultPPL = _parameters.Database.DefaultPasteCost;
                    List<JaltaVan.VALTETIA.Interfaces.IPasteInfo> pastesWithCost = new List<JaltaVan.VALTETIA.Interfaces.IPasteInfo>();
                    // Builds one price list of all non-base-paint colorants of the product with
                    // zero amount. SetPastePricing normalizes it, and the pricing loop after the
                    // selection states copies the results into each candidate recipe.
                    foreach (Productbank.Colerant col in product.Colorants.Values)
                    {
                        // Colorants of type "BP" are base paints and take no part in paste
                        // pricing.
                        if (col.Type != "BP") // non-Basepaint
                        {
                            double pricePerLitre = defaultPPL;
                            if (colorantPricing.ContainsKey(col.ID))
                            {
                                pricePerLitre = colorantPricing[col.ID];
                            }
                            Results.PasteInfo paste = new Results.PasteInfo(col.ID, col.Name, 0, pricePerLitre, pricePerLitre, 0);
                            pastesWithCost.Add(paste);
                        }
                    }
                    // SetPastePricing replaces non-positive prices with defaultPPL and sets
                    // QualityPricePerLiter, either flattened or equal to the plain price.
                    SetPastePricing(pastesWithCost, defaultPPL);

                    // Open logfile
                    //
                    Logging.XMLLogger.CreateLogger(_parameters.General.LoggingFolder, _parameters.Optimizer.FcLog);
                    // Extended criteria logging is a static switch, so it stays in force for later
                    // criteria calculations until something resets it.
                    Colormatching.CriteriaCalculator.ExtraLogging = _parameters.Optimizer.FcLogExtended;

                    // Now go through the physical model for this brandid+productid
                    //
                    //

                    _startTime = DateTime.Now;
                    // Starting at 1 makes the first Optimize element of this run carry id 1.
                    _combinatorialCount = 1;
                    _matches.Clear();

                    IList<int> excludedpastes = this._parameters.Calculations.ExcludedPasteIds;
                    IList<int> excludedbasepaints = this._parameters.Calculations.ExcludedBasepaintIds;

                    // Keys sort the base paints: general preference rules come first under
                    // negative keys, then the remaining product base paints in comparer order
                    // under keys 1, 2, and so on.
                    SortedList<int, JaltaVan.VALTETIA.Acropolis.Parameters.AcropolisBasepaintPreference> SortedBasePaints = SortBasepaints(product.PhysicalModels);

                    // Saved because the loosening rounds and the virtual correction both overwrite
                    // MaxDisquality; the saved value is restored after a virtual search and used
                    // for the final disquality filter.
                    double origMaxDisq = _fcSettings.MaxDisquality;

                    // At most three passes over the base paints: the first with the configured
                    // limit, and, when nothing was found and ReSearch and DynamicMaxDisquality are
                    // both on, a second with a raised limit and a third with no limit.
                    for (int dynroundcount = 0; dynroundcount < 3; dynroundcount++)
                    {
                        foreach (var basePaintRule in SortedBasePaints)
                        {
                            // The preference rule's BasepaintId selects the physical model, so a
                            // general preference rule must name a base paint present in this
                            // product's models.
                            JaltaVan.VALTETIA.Acropolis.Databases.Productbank.PhysicalModel ppm = product.PhysicalModels[basePaintRule.Value.BasepaintId];
                            // Abort only leaves the base-paint loop; the round loop still runs,
                            // but each later round breaks here at once before any work.
                            if (_abortNow) { break; }
                            // Must be set before any bound calculation, because
                            // TestPasteConstraints and CalculateBoundsConstraints read the base
                            // and paste colorants from this model.
                            _productPhysicalModel = ppm;

                            bool doBasepaint = true;
                            int ppmBasePaintId = _productDB.GetBasePaintID(ppm.BaseColorantName);
                            // Decides whether this base paint is searched. An excluded base paint
                            // runs only when it is the original recipe's base paint; in correction
                            // mode a base paint other than the original's never runs. Example:
                            // excluded ids [4], original base paint 4, so paint 4 runs and all
                            // others are skipped.
                            if (IsExcluded(ppmBasePaintId, excludedbasepaints))
                            {
                                if (HasOrgRecipe && ppmBasePaintId == _originalRecipe.BasePaintID)
                                {
                                    // accept as original recipe allows this basepaint
                                }
                                else
                                {
                                    doBasepaint = false;
                                }
                            }
                            else
                            { 
                                if (HasOrgRecipe && ppmBasePaintId != _originalRecipe.BasePaintID)
                                {
                                    doBasepaint = false;
                                }
                            }

                            if (doBasepaint)
                            {

                                JaltaVan.VALTETIA.Acropolis.Logging.XMLLogger.Log("<Basepaint name=\"" + ppm.BaseColorantName + "\">");

                                Results.Recipe recipe = new Results.Recipe();
                                recipe.BrandID = _productDB.BrandId;
                                recipe.ProductID = _productDB.ProductId;

                                
                                recipe.BasePaintID = _productDB.GetBasePaintID(ppm.BaseColorantName);
                                recipe.BasePaintPreference = basePaintRule.Value.Preference;
                                // CanSize is scaled by 1000 into CanSize_ml;
                                // CalculateBoundsConstraints divides by 1000 again, so CanSize 2.5
                                // gives 2500 ml here and a can factor of 2.5 there.
                                recipe.CanSize_ml = 1000 * _parameters.Calculations.CanSize;
                                recipe.BasePaintPrice = _recipeDB.BasePaintPrice(recipe);

                                // The physical model's base amount is scaled by the same CanSize,
                                // so it matches the can factor used for the fixed base-paint
                                // bound.
                                recipe.BasePaintAmount_ml = (ppm.BaseColorants[ppm.BasePaintID].BaseAmount_ml * _parameters.Calculations.CanSize);
                                
                                recipe.BasepaintPenalty = _productDB.GetBasepaintDqPenalty(recipe.BasePaintID);
                                recipe.Pastes = new List<Interfaces.IPasteInfo>();

                                // Correction mode starts from the original pastes, carrying over
                                // each paste's Amount_Shots value and its penalty, and possibly
                                // adds further candidates from the physical model.
                                if (HasOrgRecipe)
                                {
                                    List<Interfaces.IPasteInfo> recipeList = new List<Interfaces.IPasteInfo>();
                                    foreach (Interfaces.IPasteInfo originalPasteInRecipe in _originalRecipe.Pastes)
                                    {
                                        double paststeAmount_ml = originalPasteInRecipe.Amount_Shots;
                                        Results.PasteInfo paste = new Results.PasteInfo(originalPasteInRecipe.ID,
                                            paststeAmount_ml, 0, 0
                                            );

                                        paste.Name = originalPasteInRecipe.Name;
                                        paste.PastePenalty = _productDB.GetPasteDqPenalty(originalPasteInRecipe.ID);
                                        recipeList.Add(paste);
                                    }
                                    // Only RecipeIsMinimum and
                                    // RecipeIsVirtualAllowsColorantAddition reach this block, so
                                    // only those modes can add colorants that the original recipe
                                    // lacks.
                                    if (   _correctionType != Enumerations.ColorCorrectionTypes.RecipeIsMaximum
                                        && _correctionType != Enumerations.ColorCorrectionTypes.GetQuality                        // only rebalance, not addition of colorants allowed
                                        && _correctionType != Enumerations.ColorCorrectionTypes.RecipeIsVirtual                   // only rebalance, not addition of colorants allowed
                                        )
                                    {
                                        IDictionaryEnumerator Paste_iterator = (System.Collections.IDictionaryEnumerator)ppm.PasteColorants.GetEnumerator();

                                        while (Paste_iterator.MoveNext())
                                        {
                                            Productbank.PhysicalColorant pc = (Productbank.PhysicalColorant)Paste_iterator.Value;


                                            // check against the recipe items on the name
                                            //
                                            bool noSearchRequired = false;
                                            foreach (Interfaces.IPasteInfo item in _originalRecipe.Pastes)
                                            {
                                                // Names are compared without case, so a model
                                                // colorant spelt differently in case from an
                                                // original paste is still treated as already present
                                                // and is not added twice.
                                                if (item.Name.ToUpper() == pc.Name.ToUpper())
                                                {
                                                    // Don't search this, because original recipe contains this
                                                    //
                                                    noSearchRequired = true;
                                                    break;
                                                }
                                            }

                                            // search only in case colorant is not already part of the active recipe
                                            //
                                            if (!noSearchRequired)
                                            {
                                                int colId = _productDB.GetPasteID(pc.Name);
                                                // A new candidate must not be in the excluded paste
                                                // list and must pass TestPasteConstraints for the
                                                // current correction type.
                                                if (!IsExcluded(colId, excludedpastes))             // paste checking
                                                {
                                                    Results.PasteInfo paste = new Results.PasteInfo(colId,
                                                        0, 0, 0
                                                    );

                                                    paste.Name = pc.Name;
                                                    if (TestPasteConstraints(paste, recipe))
                                                    {
                                                        recipeList.Add(paste);
                                                    }
                                                }
                                            }
                                        }

                                    }
                                    recipe.Pastes = recipeList;

                                    // Init the Pricing information for cloned recipe once more
                                    //
                                    foreach (JaltaVan.VALTETIA.Interfaces.IPasteInfo paste in recipe.Pastes)
                                    {
                                        // Pastes without a pricing entry get 0 here; the pricing
                                        // loop after the selection states then sets PricePerLiter
                                        // and QualityPricePerLiter again from pastesWithCost or
                                        // the default.
                                        double pricePerLitre = 0;
                                        if (colorantPricing.ContainsKey(paste.ID))
                                        {
                                            pricePerLitre = colorantPricing[paste.ID];
                                        }
                                        paste.PricePerLiter = pricePerLitre;
                                    }

                                }
                                else    // No Orgrecipe
                                {
                                    // Plain matching: every non-excluded paste colorant of this
                                    // base paint's model becomes a candidate, priced from the
                                    // pricing data or 0, and then gets its disquality penalty.
                                    IDictionaryEnumerator Paste_iterator = (System.Collections.IDictionaryEnumerator)ppm.PasteColorants.GetEnumerator();
                                    while (Paste_iterator.MoveNext())
                                    {
                                        Productbank.PhysicalColorant pc = (Productbank.PhysicalColorant)Paste_iterator.Value;

                                        bool doPaste = true;
                                        int colId = _productDB.GetPasteID(pc.Name);
                                        if (IsExcluded(colId, excludedpastes)) 
                                        {
                                            doPaste = false;
                                        }
                                        if (doPaste)
                                        {
                                            double pricePerLitre = 0;
                                            if (colorantPricing.ContainsKey(colId))
                                            {
                                                pricePerLitre = colorantPricing[colId];
                                            }
                                            recipe.Pastes.Add(Results.Recipe.CreatePaste(_productDB, recipe,
                                                pc.Name,
                                                pricePerLitre));
                                            // The penalty goes on the paste CreatePaste has just
                                            // appended, which is the last item of the list.
                                            recipe.Pastes[recipe.Pastes.Count - 1].PastePenalty = _productDB.GetPasteDqPenalty(colId);
                                        }
                                    }
                                }

                                // Wraps the finished candidate list; from here on, paste indices
                                // in _mcoRecipe refer to the order of recipe.Pastes.
                                _mcoRecipe = new Optimization.MCO.MCORecipe(recipe);

                                // In this assembly the pastes are optional by default:
                                //
                                _mcoRecipe.SetColorantState(Optimization.MCO.ColorantSelectionStates.Optional, -1);

                                // Sets which pastes start included. Maximum, GetQuality and
                                // Minimum include every original paste; both virtual modes include
                                // only pastes with a positive correction lower bound, so the
                                // others stay optional and the search may drop them.
                                if (HasOrgRecipe)
                                {
                                    switch (_correctionType)
                                    {
                                        case Enumerations.ColorCorrectionTypes.RecipeIsMaximum:
                                        case Enumerations.ColorCorrectionTypes.GetQuality:
                                            { 
                                                foreach (Interfaces.IPasteInfo OrgRecipePaste in _originalRecipe.Pastes)
                                                {
                                                    int PasteIndex = Results.Recipe.GetPasteIndex(recipe, OrgRecipePaste.Name);
                                                    _mcoRecipe.SetColorantState(Optimization.MCO.ColorantSelectionStates.Included, PasteIndex);
                                                }
                                            }
                                            break;
                                        case Enumerations.ColorCorrectionTypes.RecipeIsMinimum:
                                            {
                                                foreach (Interfaces.IPasteInfo OrgRecipePaste in _originalRecipe.Pastes)
                                                {
                                                    int PasteIndex = Results.Recipe.GetPasteIndex(recipe, OrgRecipePaste.Name);
                                                    _mcoRecipe.SetColorantState(Optimization.MCO.ColorantSelectionStates.Included, PasteIndex);
                                                }
                                            }
                                            break;
                                        case Enumerations.ColorCorrectionTypes.RecipeIsVirtual:
                                        case Enumerations.ColorCorrectionTypes.RecipeIsVirtualAllowsColorantAddition:
                                            {
                                                foreach (Interfaces.IPasteInfo OrgRecipePaste in _originalRecipe.Pastes)
                                                {
                                                    if (OrgRecipePaste.CorrectionLowerBound_ml > 0.0)
                                                    {
                                                        int pasteIndex = Results.Recipe.GetPasteIndex(recipe, OrgRecipePaste.Name);
                                                        _mcoRecipe.SetColorantState(Optimization.MCO.ColorantSelectionStates.Included, pasteIndex);
                                                    }
                                                }
                                            }
                                            break;
                                    }
                                }

                                // Overwrites each candidate's prices with the normalized values
                                // from pastesWithCost, matched by ID; a paste without a match uses
                                // defaultPPL as both plain and quality price.
                                foreach (Interfaces.IPasteInfo paste in recipe.Pastes)
                                {
                                    bool foundCol = false;
                                    foreach (Interfaces.IPasteInfo defaultPaste in pastesWithCost)
                                    {
                                        if (paste.ID == defaultPaste.ID)
                                        {
                                            paste.PricePerLiter = defaultPaste.PricePerLiter;
                                            paste.QualityPricePerLiter = defaultPaste.QualityPricePerLiter;
                                            foundCol = true;
                                            break;
                                        }
                                    }
                                    if (!foundCol)
                                    {
                                        paste.PricePerLiter = defaultPPL;
                                        paste.QualityPricePerLiter = defaultPPL;
                                    }
                                }

                                JaltaVan.VALTETIA.Acropolis.Logging.XMLLogger.Log("<PasteOrder>" + GetPasteOrderString(recipe) + "</PasteOrder>");


                                if (HasOrgRecipe)
                                {
                                    // The sequence index points at the last included colorant, and
                                    // the reference recipe is taken before Generate changes any
                                    // state, so it holds the candidate set the correction began
                                    // with.
                                    _mcoRecipe.ColorantSequenceIndex = _mcoRecipe.IncludedColorantsCount - 1;
                                    _originalVirtualRecipe = _mcoRecipe.GetRecipeWithoutExcludedColorants(recipe);
                                    // NaN stays in place for RecipeIsMaximum and RecipeIsMinimum,
                                    // which compute no original score, so their log shows NaN.
                                    double DQresult = Double.NaN;

                                    if (_correctionType == Enumerations.ColorCorrectionTypes.GetQuality
                                        || _correctionType == Enumerations.ColorCorrectionTypes.RecipeIsVirtual
                                        || _correctionType == Enumerations.ColorCorrectionTypes.RecipeIsVirtualAllowsColorantAddition)
                                        {
                                        // Scores the unoptimized original: the bool array is all
                                        // false, and the amounts list the base paint first and
                                        // then each paste, in the order GetRecipeAmounts builds.
                                        DQresult = _mcOptimizer.CreateCalculator(recipe, new bool[recipe.Pastes.Count + 1], GetWeightTableType()).CalculateValue(GetRecipeAmounts(recipe), true);
                                    }
                                    JaltaVan.VALTETIA.Acropolis.Logging.XMLLogger.Log(String.Format("<Original_DQ>{0}</Original_DQ>", DQresult));
                                    switch (_correctionType)
                                    {
                                        // GetQuality runs no search; the recipe is stored with its
                                        // original score and only goes through the quality
                                        // calculations after the loop.
                                        case Enumerations.ColorCorrectionTypes.GetQuality:
                                            recipe.Qualities.OverallQuality = DQresult;
                                            recipe.Qualities.BasepaintPreference = recipe.BasePaintPreference;
                                            _matches.Recipes.Add(recipe);
                                            break;
                                        case Enumerations.ColorCorrectionTypes.RecipeIsMaximum:
                                            // Starting at the original paste count with
                                            // double.MinValue as parent result means the first
                                            // node is never pruned on entry and starts from the
                                            // original pastes already decided.
                                            this.Generate(_originalRecipe.Pastes.Count, recipe, double.MinValue, true, -1);
                                            break;
                                        case Enumerations.ColorCorrectionTypes.RecipeIsMinimum:   // generated to only one end result
                                            this.Generate(_originalRecipe.Pastes.Count, recipe, double.MinValue, true, -1);
                                            break;
                                        case Enumerations.ColorCorrectionTypes.RecipeIsVirtual:
                                        case Enumerations.ColorCorrectionTypes.RecipeIsVirtualAllowsColorantAddition:
                                            // correct limit according to quality original virtual
                                            _fcSettings.MaxDisquality = DQresult + 1e-8;  // correct limit according to quality original virtual +1e-8 for truly equal recipes

                                            // The level starts at the number of included
                                            // colorants, and the last included index serves only
                                            // as the name in the first log element.
                                            this.Generate(_mcoRecipe.IncludedColorantsCount, recipe, DQresult, true, _mcoRecipe.IncludedColorantsCount - 1);

                                            _fcSettings.MaxDisquality = origMaxDisq;                                                    // restore
                                            break;
                                    }
                                }
                                else
                                {
                                    // Plain mode starts at level 0 with no parent recipe and no
                                    // parent score, so every candidate paste is still undecided.
                                    this.Generate(0, null, double.MinValue, true, -1);                     // calc all level 0 children
                                }
                                JaltaVan.VALTETIA.Acropolis.Logging.XMLLogger.Log("</Basepaint>");
                            }
                        }

                        // when no recipe is found iterate, releasing the max criterion:
                        //      first round raises the max disquality
                        //      second round removes it fully
                        //
                        if ((_matches.RecipeCount != 0) || !_fcSettings.ReSearch  || !_fcSettings.DynamicMaxDisquality || dynroundcount>=2 )
                        {
                            // The search ends once any round has found a match, when loosening is
                            // not enabled, or after the third round.
                            break;
                        }
                        else
                        {
                            if (dynroundcount == 0)
                            {
                                // Example: a limit of 0.5 becomes 5, and a limit of 4 becomes 16;
                                // a limit of exactly 1 becomes 10.
                                if (_fcSettings.MaxDisquality <= 1)
                                    _fcSettings.MaxDisquality *= 10;
                                else
                                    _fcSettings.MaxDisquality *= _fcSettings.MaxDisquality;
                            }
                            if (dynroundcount == 1)
                            {
                                // The third round disables the disquality limit, so only pruning
                                // for constraints and colorant count remains.
                                _fcSettings.MaxDisquality = double.MaxValue;
                            }
                        }
                    }
                

                    Logging.XMLLogger.Close();

                    // An aborted run discards the matches found so far and returns no list at all.
                    if (_abortNow)
                    {
                        return null;
                    }

                    // Post-processing
                    //
                    if (_correctionType != Enumerations.ColorCorrectionTypes.GetQuality)
                    {
                        // All normal correction and matching modes share this path of
                        // de-duplication, filtering, scoring, sorting and selection.
                        JaltaVan.VALTETIA.Results.RecipeCollectionCalculator calculator = new JaltaVan.VALTETIA.Results.RecipeCollectionCalculator(_matches, _productDB, GetWeightTableType());

                        // Duplicates are likely because every base paint and every round adds its
                        // own matches to the same collection.
                        calculator.RemoveDoubles();                         // remove duplicate recipes

                        if (_correctionType == Enumerations.ColorCorrectionTypes.RecipeIsVirtual
                            || _correctionType==Enumerations.ColorCorrectionTypes.RecipeIsVirtualAllowsColorantAddition)
                        {
                            // Filters against the configured limit plus margin, not the tighter
                            // limit of the original's own score used during the search.
                            calculator.RemoveWithHighDisquality(origMaxDisq+_fcSettings.DisqualityMargin);
                        }
                        if (_correctionType == Enumerations.ColorCorrectionTypes.RecipeIsVirtualAllowsColorantAddition)
                        {
                            // Example: MaxRecipeColorants 5 and an original of 3 pastes allow at
                            // most 2 added colorants.
                            calculator.RemoveRecipesWithTooManyAdditionalColorants(_originalRecipe.Pastes, _fcSettings.MaxRecipeColorants-_originalRecipe.Pastes.Count);
                        }
                        
                        // Basic qualities use the unconstrained product database here, but
                        // _productDB in the GetQuality path.
                        calculator.CalculateBasicQualities(GetWeightTableType(), pdbNoConstraints, _sample.TlBackgroundReflections, _sample.TlLayerThickness);
                        calculator.CalculateExtendedQualities(_parameters.Optimizer.FcLocalCurrency2Euro, GetWeightTableType(), _parameters.Calculations.MaxDarkLightColorDifference, _parameters.Calculations.MaxLayerCount);
                        calculator.CalculateBasicDifferences(_sample);
                        calculator.CalculateExtendedDifferences(_sample);
                        calculator.CalculateOpacity(_maxLayerCount);
                        calculator.CalculateContrastRatio();


                        // Result is ordered based on DQ result
                        //
                        _matches.Recipes.Sort(new JaltaVan.VALTETIA.Acropolis.Collections.RecipeQualityComparer());

                        // select the best recipes
                        //
                        RecipesSelector recipesSelector = new RecipesSelector(_maxdEcmc, _maxMI, _maxLayerCount, JaltaVan.VALTETIA.Acropolis.Parameters.CalculationMethod.FullCombinatorial);
                        LogThis(new Logging.LogEntry(3, DateTime.Now, "FULLCOMBINATIORIAL", "OPTRESULT", "RECIPES", "Count: " + _matches.RecipeCount));

                        // Matches are sorted by quality first, so the selector receives them in
                        // ranked order.
                        return recipesSelector.GetBestRecipes(maxRecipesToReturn, _matches.Recipes);
                    }
                    else
                    {
                        // GetQuality returns the single scored original with robustness added,
                        // without de-duplication, sorting or selection by count.
                        JaltaVan.VALTETIA.Results.RecipeCollectionCalculator calculator2 = new JaltaVan.VALTETIA.Results.RecipeCollectionCalculator(_matches, _productDB, GetWeightTableType());
                        calculator2.CalculateBasicQualities(GetWeightTableType(), _productDB, _sample.TlBackgroundReflections, _sample.TlLayerThickness);
                        calculator2.CalculateExtendedQualities(
                                _parameters.Optimizer.FcLocalCurrency2Euro,
                                GetWeightTableType(), 
                                _parameters.Calculations.MaxDarkLightColorDifference, 
                                _parameters.Calculations.MaxLayerCount);
                        calculator2.CalculateBasicDifferences(_sample);
                        calculator2.CalculateExtendedDifferences(_sample);
                        calculator2.CalculateOpacity(_maxLayerCount);
                        calculator2.CalculateContrastRatio();
                        calculator2.CalculateRobustness(_parameters.Calculations.DispenserDosingStandardDeviation, _parameters.Calculations.DispenserRelativeDosingStandardDeviation);
                        return _matches.Recipes;
                    }
            }
            finally
            {
                Logging.XMLLogger.Close();
            }

        }

        /// <summary>
        /// Parses a comma-separated id list and keeps only positive integers. Example: "3, x, -2,
        /// 0, 7" gives [3, 7]; null or empty input gives an empty array.
        /// </summary>
        private int[] GetExclusionList(string ExclusionInput)
        {
            int[] retval = new int[0];
            if (!String.IsNullOrEmpty(ExclusionInput))
            {
                int count = 0;
                // The first pass blanks every entry that is not a positive integer and counts the
                // rest, so the result array can be sized exactly before the second pass fills it.
                string[] str = ExclusionInput.Split(',');
                for (int loop = 0; loop < str.Length; loop++)
                {
                    string convStr = str[loop].Trim();
                    int convInt = -1;
                    if (Int32.TryParse(convStr, out convInt))
                    {
                        if (convInt > 0)
                        {
                            str[loop] = convStr;
                            count++;
                        }
                        else
                        {
                            str[loop] = "";
                        }
                    }
                    else
                    {
                        str[loop] = "";
                    }
                }

                if (count > 0)
                {
                    retval = new int[count];
                    int pos = 0;
                    foreach (string item in str)
                    {
                        if (!String.IsNullOrEmpty(item))
                        {
                            retval[pos] = Convert.ToInt32(item);
                            pos++;
                        }
                    }
                }
            }
            return retval;
        }
        /// <summary>
        /// Linear search for the id; a null list throws rather than counting as empty.
        /// </summary>
        private bool IsExcluded(int item, IList<int> exclusiondata)
        {
            if (exclusiondata == null)
            {
                throw new ArgumentNullException("exclusiondata");
            }
            bool retval = false;
            foreach (int colId in exclusiondata)
            {
                if (colId == item)
                {
                    // access denied
                    retval = true;
                    break;
                }
            }
            return retval;
        }
        /// <summary>
        /// Sets QualityPricePerLiter for every paste. When flattening is on and needed, prices are
        /// mapped into a band around 1 and multiplied by scale; otherwise the plain price is
        /// copied. Any exception falls back to the plain prices, so the method never fails for the
        /// caller.
        /// </summary>
        private void SetPastePricing(List<JaltaVan.VALTETIA.Interfaces.IPasteInfo> pastes, double defaultprice)
        {
            if (pastes == null)
            {
                throw new ArgumentNullException("pastes");
            }
            if (_parameters == null)
            {
                throw new ArgumentNullException("_parameters");
            }

            // normalize on Euro's

            Logging.Logger.Log(new Logging.LogEntry(1, DateTime.Now, "FC-CheckColorantPricing",
                "PROGRESS", "FC-Run", "Start Check & Fix colorant pricing"));
            try
            {
                    bool flatten = _parameters.Optimizer.FcPastePriceFlatten;
                    double bottom = _parameters.Optimizer.FcPastePriceBottomLimit;
                    double upper = _parameters.Optimizer.FcPastePriceUpperLimit;
                    double scale = _parameters.Optimizer.FcPastePriceScaleToEuro;

                    // Keeps bottom below 1, upper above 1 and scale at least 1, so the band runs
                    // from bottom to upper with 1 as the value for the average price.
                    if (bottom >= 1.0)
                    {
                        bottom = 0.5;
                    }
                    if (upper <= 1.0)
                    {
                        upper = 2;
                    }
                    if (scale < 1.0)
                    {
                        scale = 1;
                    }
                    Logging.Logger.Log(new Logging.LogEntry(1, DateTime.Now, "FC-CheckColorantPricing",
                        "PROGRESS", "FC-Run", "Check Inputs: Flatten[" + flatten.ToString() + "]"
                        + " BottomValue [" + bottom.ToString() + "]"
                        + " UpperValue [" + upper.ToString() + "]"
                        + " FactorToEuro [" + scale.ToString() + "]"
                        ));

                    // upperskew is the room above 1 and bottomskew the room below 1; with bottom
                    // 0.5 and upper 2 both are 1.0 and 0.5.
                    double upperskew = upper - 1.0;
                    double bottomskew = 1.0 - bottom;

                    // minprice starts at double.MaxValue so the first paste always sets it.
                    double avgprice = 0;
                    double maxprice = 0;
                    double minprice = double.MaxValue;

                    int count = 0;
                    foreach (Interfaces.IPasteInfo paste in pastes)
                    {
                        count++;
                        if (paste.PricePerLiter <=0.0)
                        {
                            Logging.Logger.Log(new Logging.LogEntry(1, DateTime.Now, "FC-CheckColorantPricing",
                                "PROGRESS", "FC-Run", "Found Colorant without PPL: " + paste.Name + "/" + paste.ID
                                    + " PricePerLiter set to default ("+ defaultprice.ToString()+")"));
                            paste.PricePerLiter = defaultprice;
                        }
                        Logging.Logger.Log(new Logging.LogEntry(3, DateTime.Now, "FC-CheckColorantPricing",
                            "PROGRESS", "FC-Run", "Found Colorant: " + paste.Name + "/" + paste.ID
                                + " PricePerLiter: " + paste.PricePerLiter.ToString() 
                            ));
                        avgprice += paste.PricePerLiter;
                        if (paste.PricePerLiter>maxprice)
                        {
                            maxprice = paste.PricePerLiter;
                        }
                        if (paste.PricePerLiter < minprice)
                        {
                            minprice = paste.PricePerLiter;
                        }
                    }
                    // With no pastes, count is 0 and the average becomes NaN; min and max stay at
                    // their start values, so the flatten test below then switches flattening off.
                    avgprice = avgprice / count;
                    Logging.Logger.Log(new Logging.LogEntry(1, DateTime.Now, "FC-CheckColorantPricing",
                        "PROGRESS", "FC-Run", "Colorant-PPL: Min/Max/Avg: " + minprice.ToString()+"/"+maxprice.ToString()+"/"+avgprice.ToString()));

                    if (flatten)
                    {
                        double flattenBottom = bottom * scale;
                        double flattenUpper = upper * scale;

                        // Flattening is skipped when every price already lies in the scaled band,
                        // for example prices 0.6 to 1.8 with bottom 0.5, upper 2 and scale 1.
                        if (minprice >= flattenBottom && maxprice <= flattenUpper)
                        {
                            Logging.Logger.Log(new Logging.LogEntry(1, DateTime.Now, "FC-CheckColorantPricing",
                                "PROGRESS", "FC-Run", "Flattening is not needed: the prices are already in the specified target ranges"));
                            flatten = false;
                        }

                    }
                    if (flatten)
                    {
                        Logging.Logger.Log(new Logging.LogEntry(1, DateTime.Now, "FC-CheckColorantPricing",
                            "PROGRESS", "FC-Run", "Colorant-PPL will be normalized to euro values."));
                        // calculate the transformed quality prices into euros
                        //
                        foreach (Interfaces.IPasteInfo paste in pastes)
                        {
                            // Worked example with prices 10, 30 and 50 (average 30), bottom 0.5,
                            // upper 2 and scale 1: 50 maps to 1.667, 30 maps to 1.0 and 10 maps to
                            // 0.667.
                            double f = 1.0;

                            if (paste.PricePerLiter > avgprice)
                            {
                                if (maxprice - avgprice <= 0)
                                {
                                    paste.QualityPricePerLiter = 1.0;
                                }
                                else
                                {
                                    // Position between the average and the maximum, from 0 to 1;
                                    // for 50 this is (50 - 30) / (50 - 30) = 1.
                                    f = paste.PricePerLiter - avgprice;
                                    f = f /(maxprice - avgprice);   // 0..1 positive

                                    // test for the wide horizon skew within an area of 1/n .. n
                                    //
                                    double f2 = paste.PricePerLiter / avgprice - 1.0;
                                    // The relative excess over the average caps f; for 50 this is
                                    // 50 / 30 - 1 = 0.667, which is smaller than 1 and so replaces
                                    // it.
                                    if (f > f2)
                                    {
                                        f = f2;
                                    }

                                    // Maps f into the range 1 to upper; for 50: 1 + 1.0 × 0.667 =
                                    // 1.667.
                                    f = upperskew * f;
                                    f++;      
                                    paste.QualityPricePerLiter = f;
                                }
                            }
                            else if (paste.PricePerLiter < avgprice)
                            {
                                if (avgprice - minprice <= 0)
                                {
                                    paste.QualityPricePerLiter = 1.0;
                                }
                                else
                                {
                                    // Position between the minimum and the average; for 10 this is
                                    // (10 - 10) / (30 - 10) = 0.
                                    f = paste.PricePerLiter - minprice;
                                    f = f / (avgprice - minprice);

                                    // The price ratio to the average is a floor for f; for 10 it
                                    // is 0.333, which is larger than 0 and so replaces it.
                                    double f2 = paste.PricePerLiter / avgprice;
                                    if (f < f2)
                                    {
                                        f = f2;
                                    }
                                    // Maps f into the range bottom to 1; for 10: 0.5 × 0.333 + 0.5
                                    // = 0.667.
                                    f = bottomskew * f;
                                    f = f + (1.0 - bottomskew);
                                    paste.QualityPricePerLiter = f;
                                }
                            }
                            else
                            {
                                // A price exactly at the average maps to 1, the centre of the
                                // band.
                                paste.QualityPricePerLiter = 1.0;
                            }

                            // scale it to a euro like unit
                            //
                            paste.QualityPricePerLiter = paste.QualityPricePerLiter * scale;

                            Logging.Logger.Log(new Logging.LogEntry(3, DateTime.Now, "FC-CheckColorantPricing",
                            "PROGRESS", "FC-Run", "Colorant: " + paste.Name + "/" + paste.ID
                                + " PricePerLiter was : " + paste.PricePerLiter.ToString()
                                + " Normalized PPL is: " + paste.QualityPricePerLiter.ToString()
                            ));
                        }

                    }
                    else
                    {
                        Logging.Logger.Log(new Logging.LogEntry(1, DateTime.Now, "FC-CheckColorantPricing",
                            "PROGRESS", "FC-Run", "Colorant-PPL will be used directly (no flattening)."));
                        foreach (Interfaces.IPasteInfo paste in pastes)
                        {
                            paste.QualityPricePerLiter = paste.PricePerLiter;
                        }
                    }
            }
            catch (Exception ex)
            {
                Logging.Logger.Log(new Logging.LogEntry(1, DateTime.Now, "FC-CheckColorantPricing",
                        "PROGRESS", "FC-Run", "Error during price check: "
                        + ex.Message + ", trace: " + ex.StackTrace
                        ));
                Logging.Logger.Log(new Logging.LogEntry(1, DateTime.Now, "FC-CheckColorantPricing",
                        "PROGRESS", "FC-Run", "-> standard PPLs will be used instead"
                        ));
                // Reached on any exception in the normalization, including one thrown halfway
                // through the paste loop, so every paste ends with its plain price.
                foreach (Interfaces.IPasteInfo paste in pastes)
                {
                    paste.QualityPricePerLiter = paste.PricePerLiter;
                }

            }
            Logging.Logger.Log(new Logging.LogEntry(1, DateTime.Now, "FC-CheckColorantPricing",
                                "PROGRESS", "FC-Run", "End Check & Fix colorant pricing"));
        }

        #endregion // General

        #region Helper methods

        /// <summary>
        /// Any weight table setting other than External maps to Internal.
        /// </summary>
        private JaltaVan.Valviza.ColorCalculations.Interop.WeightTableTypes GetWeightTableType()
        {
            if (_parameters == null)
            {
                throw new ArgumentNullException("_parameters");
            }
            // The mapping is two-way only, so a new parameter value would also become Internal.
            return (_parameters.Calculations.WeightTableType != AcropolisParameterEnumerations.WeightTableTypes.External) ?
                Valviza.ColorCalculations.Interop.WeightTableTypes.Internal : Valviza.ColorCalculations.Interop.WeightTableTypes.External;
        }

        /// <summary>
        /// Joins paste names in recipe order with ", ", as in "Red, Blue, Black"; a recipe with no
        /// pastes gives an empty string.
        /// </summary>
        private string GetPasteOrderString(JaltaVan.VALTETIA.Interfaces.IRecipe recipe)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }
            
            // iterates recipe and produces a string stating the order of the pastes (= the enrolled colorants)
            //
            StringBuilder sb = new StringBuilder(recipe.Pastes.Count * 5);      // rough typical max string length

            string divider = "";
            for (int pos = 0; pos < recipe.Pastes.Count; pos++)
            {
                sb.Append(divider);
                sb.Append(recipe.Pastes[pos].Name);
                divider = ", ";
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns base-paint preference rules keyed so that SortedList order is the search order.
        /// General rules from the parameters come first under the negated preference; product base
        /// paints not named there follow under keys 1, 2 and so on, in comparer order.
        /// </summary>
        private SortedList<int, JaltaVan.VALTETIA.Acropolis.Parameters.AcropolisBasepaintPreference> SortBasepaints(Productbank.PhysicalModelCollection ppmList)
        {
            if (ppmList == null)
            {
                throw new ArgumentNullException("ppmList");
            }
            if (_parameters == null)
            {
                throw new ArgumentNullException("_parameters");
            }
            // sorts basepaints to iterate the basepaints from low cost to high cost

            List<JaltaVan.VALTETIA.Acropolis.Databases.Productbank.PhysicalModel> basepaints = new List<JaltaVan.VALTETIA.Acropolis.Databases.Productbank.PhysicalModel>(ppmList.Count);
            foreach (JaltaVan.VALTETIA.Acropolis.Databases.Productbank.PhysicalModel model in ppmList.Values)
            {
                basepaints.Add(model);
            }
            // The comparer fixes the order of the product base paints, which decides the positive
            // keys handed out below.
            basepaints.Sort(new JaltaVan.VALTETIA.Acropolis.Collections.PPMBasepaintSValueComparer());

            SortedList<int, JaltaVan.VALTETIA.Acropolis.Parameters.AcropolisBasepaintPreference> result =
                new SortedList<int, JaltaVan.VALTETIA.Acropolis.Parameters.AcropolisBasepaintPreference>();

            // copy general rules with negative preferences
            //
            foreach (JaltaVan.VALTETIA.Acropolis.Parameters.AcropolisBasepaintPreference preferenceRule in _parameters.Calculations.PreferredBasepaints)
            {
                // The name is written back into the rule object from the parameters, so the
                // parameters' collection keeps the name after the call.
                preferenceRule.Name = _productDB.GetBasePaintName(preferenceRule.BasepaintId);
                // Example: general preferences 1 and 2 get keys -1 and -2, so the rule with
                // preference 2 comes first. Two rules with equal preference cannot both be added,
                // because SortedList.Add throws on a duplicate key.
                result.Add(-preferenceRule.Preference, preferenceRule);
            }

            // merge product dependent rules with positive preferences, starting at 1
            //
            int BasepaintPreferenceCounter = 1;
            // Base paints already covered by a general rule are matched by colorant name and
            // skipped, so no base paint gets two entries.
            for (int ppmIndex = 0; ppmIndex < basepaints.Count; ppmIndex++)
            {
                string colorantname = basepaints[ppmIndex].BaseColorantName;
                if (!_parameters.Calculations.PreferredBasepaints.ContainsBasepaintName(colorantname))
                {
                    JaltaVan.VALTETIA.Acropolis.Parameters.AcropolisBasepaintPreference preferenceItem = new JaltaVan.VALTETIA.Acropolis.Parameters.AcropolisBasepaintPreference();
                    preferenceItem.Name = colorantname;
                    preferenceItem.BasepaintId = (int)basepaints[ppmIndex].BasePaintID;
                    // The counter starts at 1 and only advances for added base paints, so keys
                    // never collide with one another and only collide with general rules whose
                    // preference is negative.
                    preferenceItem.Preference = BasepaintPreferenceCounter++;
                    result.Add(preferenceItem.Preference, preferenceItem);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the amount vector the optimizer uses: index 0 is the base paint, and index i + 1
        /// is paste i of the recipe.
        /// </summary>
        private double[] GetRecipeAmounts(JaltaVan.VALTETIA.Interfaces.IRecipe recipe)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }
            double[] result = new double[recipe.Pastes.Count + 1];
            result[0] = recipe.BasePaintAmount_ml;
            int index = 1;
            foreach (Interfaces.IPasteInfo paste in recipe.Pastes)
            {
                result[index++] = paste.Amount_ml;
            }
            return result;
        }

        #endregion // Helper methods

        #region Recursion

        /// <summary>
        /// One node of the branch and bound over optional colorants. It may optimize the current
        /// selection, records a match at a leaf, and otherwise picks one colorant and recurses
        /// first with it included and then with it excluded. Callers must leave _mcoRecipe as they
        /// found it. parentResult double.MinValue means no score from the parent, and the return
        /// value is the last child's result, the previous colorant on an early stop, or -1.
        /// </summary>
        private int Generate(int level, JaltaVan.VALTETIA.Interfaces.IRecipe parentRecipe, double parentResult, bool include, int prevBranchColorant)
        {
            if (_mcoRecipe == null) { throw new ArgumentNullException("_mcoRecipe"); }

            double result = 0.0;
            // Keeps the entry level, which gives the child level and the closing log tag after
            // level is reassigned.
            int previousBranch = level;
            // A node becomes a leaf once its depth reaches the colorant count of _mcoRecipe.
            bool leaf = (level >= _mcoRecipe.ColorantCount);

            DateTime gentime = DateTime.Now;
            Logging.XMLLogger.IncCombinationsProcessed();

            string sequenceString = _mcoRecipe.SequenceString();

            Logging.XMLLogger.Log("<Level" + level.ToString("00") + " selection=\"" + sequenceString + "\" name=\"" + ((include)? "INCL ": "EXCL ") + ((prevBranchColorant>=0)?_mcoRecipe.GetPasteName(prevBranchColorant):string.Empty) + "\" timer=\"" + (DateTime.Now - _startTime).TotalSeconds.ToString() + "\">");
            LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "START", "Level: " + level.ToString() + " Selection: " + _mcoRecipe.SequenceString() + " Name: " + ((include) ? "INCL " : "EXCL ") + ((prevBranchColorant >= 0) ? _mcoRecipe.GetPasteName(prevBranchColorant) : string.Empty)));

            // A parent already at or above limit plus margin prunes this whole subtree unless
            // RelaxedOptimization is set. This relies on children not scoring better than the
            // parent, which the warning further down reports when it happens.
            if (parentResult != double.MinValue)
            {
                if (!_fcSettings.RelaxedOptimization)
                {
                    if (parentResult >= (_fcSettings.MaxDisquality+_fcSettings.DisqualityMargin))
                    {
                        Logging.XMLLogger.Log("<Stop>Parent result " + parentResult.ToString("0.00000") + " >= " + (_fcSettings.MaxDisquality + _fcSettings.DisqualityMargin).ToString("0.00000") + "</Stop>");
                        Logging.XMLLogger.Log("</Level" + level.ToString("00") + ">");
                        LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "STOP", String.Format("Parent result: {0} >= {1}", parentResult.ToString("0.00000"), (_fcSettings.MaxDisquality + _fcSettings.DisqualityMargin).ToString("0.00000"))));
                        return prevBranchColorant;
                    }
                }
            }

            bool evalIncludingBranch = true;
            bool evalExcludingBranch = true;

            // Abort or a leaf closes both branches; a leaf can still be optimized and recorded.
            if (_abortNow || leaf)
            {
                evalIncludingBranch = false;
                evalExcludingBranch = false;
            }

            // Once the included count equals MaxRecipeColorants, no further colorant may be added,
            // but excluding colorants is still explored.
            if (_mcoRecipe.IncludedColorantsCount == _fcSettings.MaxRecipeColorants)
            {
                evalIncludingBranch = false;
                Logging.XMLLogger.Log("<Prune text=\"Prune INCL due to MaxRecipeColorantCount\"/>");
                LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "PRUNE", "Prune INCL due to MaxRecipeColorant"));
            }

            // An optional colorant whose inclusion breaks the product constraints may only be
            // excluded. It also becomes the branching colorant for this node, so the search
            // resolves it first.
            int pickForbiddenColorant = PickForbiddenColorant();
            if (pickForbiddenColorant != -1)
            {
                evalIncludingBranch = false;
                Logging.XMLLogger.Log("<Prune text=\"Prune INCL due to forbidden colorant\"/>");
                LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "PRUNE", "Prune INCL due to forbidden colorant"));
            }

            bool dooptimization = true;
            // With LeavesOnly set, inner nodes skip optimization and pass the parent's recipe and
            // score down unchanged.
            if (_fcSettings.LeavesOnly && !leaf)
            {
                dooptimization = false;
                Logging.XMLLogger.Log("<SkipOptimization reason=\"Not a leaf\"/>");
                LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "OPTIMIZATION", "Skip optimization: not a leaf"));
            }

            // When exactly one branch remains open, this node is not optimized and its child gets
            // the parent's recipe and score.
            if (evalIncludingBranch != evalExcludingBranch)
            {
                dooptimization = false;
                Logging.XMLLogger.Log("<SkipOptimization reason=\"single branch\"/>");
                LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "OPTIMIZATION", "Skip optimization: single branch"));
            }

            JaltaVan.VALTETIA.Interfaces.IRecipe optimalrecipe = null;
            // The id is taken before the decision, so skipped nodes still use up a number.
            Logging.XMLLogger.Log("<Optimize id=\"" + _combinatorialCount++.ToString() + "\">");
            if (dooptimization)
            {
                // Optimization starts from the parent's optimized recipe minus the currently
                // excluded colorants; the parent is null at the root of plain mode.
                optimalrecipe = _mcoRecipe.GetRecipeWithoutExcludedColorants(parentRecipe);
                LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "OPTIMIZATION", "Recipe state=initial " + Results.Recipe.ContentStringExtended(optimalrecipe)));
                                
                if (OptimizeRecipe(optimalrecipe, leaf, out result))
                {
                    LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "OPTIMIZATION", "Recipe state=optimized rounding=" + leaf + " " + Results.Recipe.ContentStringExtended(optimalrecipe) + " Result: " + result));
                }
                else
                {
                    if (_mcOptimizer.LastError.Length>0)
                    {
                        Logging.XMLLogger.Log("OptimizeRecipe(" + Results.Recipe.ContentStringExtended(optimalrecipe) + ") unsuccessful:" + _mcOptimizer.LastError);
                        LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "OPTIMIZATION", "Optimize Recipe(" + Results.Recipe.ContentStringExtended(optimalrecipe) + ") unsuccessful:" + _mcOptimizer.LastError));
                    }
                    else
                    {
                        Logging.XMLLogger.Log("OptimizeRecipe(" + Results.Recipe.ContentStringExtended(optimalrecipe) + ") unsuccessful: no better match");
                        LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "OPTIMIZATION", "Optimize Recipe(" + Results.Recipe.ContentStringExtended(optimalrecipe) + ") unsuccessful: no better match"));
                    }
                    // Replaces the -1 set by OptimizeRecipe on failure, so later checks treat this
                    // node as having no score.
                    result = double.MinValue;                               // marks that no optimized recipe is available
                }
            }
            else // No optimizing
            {
                Logging.XMLLogger.Log("No optimization");
                result = double.MinValue;
            }
            Logging.XMLLogger.Log("</Optimize>");

            if (dooptimization)
            {
                if (result != double.MinValue)       // only when a recipe was actually present and accepted
                {
                    Logging.XMLLogger.Log("<result>" + result.ToString("0.000000") + "</result>");
                }

                int prvResult = -1;
                Logging.XMLLogger.Log("<PRVresult>" + prvResult.ToString("0.000000") + "</PRVresult>");

                Logging.XMLLogger.Log("<Branch excl=\"" + evalExcludingBranch.ToString() + "\" incl=\"" + evalIncludingBranch.ToString() + "\"/>");
            }

            // A score at or above limit plus margin closes both branches; double.MinValue never
            // meets this test, so unscored nodes keep branching.
            if (result >= (_fcSettings.MaxDisquality + _fcSettings.DisqualityMargin))
            {
                evalIncludingBranch = false;
                evalExcludingBranch = false;
            }
            if (leaf)
            {

                // A leaf with undecided colorants records nothing, so only fully decided
                // selections become matches.
                if (_mcoRecipe.OptionalColorantsCount > 0)
                {
                    return -1;
                }

                if (result != double.MinValue) // a result could not be calculated, e.g. because paste is off constraint
                {
                    // Acceptance includes the boundary: with limit 2.0 and margin 0.1, a score of
                    // exactly 2.1 is still stored.
                    if (result <= (_fcSettings.MaxDisquality + _fcSettings.DisqualityMargin))
                    {

                        optimalrecipe.Name = Results.Recipe.ContentStringNames(optimalrecipe);
                        optimalrecipe.Rounding=Enumerations.RoundingState.BranchAndBound;
                        optimalrecipe.Qualities.OverallQuality = result;
                        optimalrecipe.Qualities.BasepaintPreference = optimalrecipe.BasePaintPreference;

                        _matches.Recipes.Add(optimalrecipe);
                        // Dynamic mode tightens the limit to each accepted score. Example: limit
                        // 2.0, margin 0.1 and a match at 1.4 give a new limit of 1.4, so later
                        // leaves must score at most 1.5.
                        if (_fcSettings.DynamicMaxDisquality)
                        {
                            
                            _fcSettings.MaxDisquality = result;

                            Logging.XMLLogger.Log("<CriterionChange criterion=\"" + _fcSettings.MaxDisquality.ToString() + "\"/>");
                            LogThis(new Logging.LogEntry(3, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "SETTINGS", "Criterion Change: MaxDisquality=" + _fcSettings.MaxDisquality.ToString()));
                        }
                        Logging.XMLLogger.Log("<OK RecipeFound=\"" + Results.Recipe.ContentStringExtended(optimalrecipe) + "\" result=\"" + result.ToString("0.0000") + "\"/>");
                        LogThis(new Logging.LogEntry(2, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "RESULT", "OK RecipeFound=" + Results.Recipe.ContentStringExtended(optimalrecipe) + " result=" + result.ToString("0.0000")));
                    }
                    else
                    {
                        Logging.XMLLogger.Log("<NOK RecipeFound=\"" + Results.Recipe.ContentStringExtended(optimalrecipe) + "\" result=\"" + result.ToString("0.0000") + "\"/>");
                        LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "RESULT", "Not OK RecipeFound=" + Results.Recipe.ContentStringExtended(optimalrecipe) + " result=" + result.ToString("0.0000")));
                    }
                }
                else
                {
                    if (optimalrecipe == null)
                    {
                        Logging.XMLLogger.Log("<NOK OptimizerFailure=\"\" result=\"\"/>");
                        LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "FAIL", "Not OK OptimizerFailure"));
                    }
                    else
                    {
                        Logging.XMLLogger.Log("<NOK OptimizerFailure=\"" + Results.Recipe.ContentStringExtended(optimalrecipe) + "\" result=\"" + result.ToString("0.0000") + "\"/>");
                        LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "RESULT", "Not OK OptimizerFailure=" + Results.Recipe.ContentStringExtended(optimalrecipe) + " result=" + result.ToString("0.0000")));
                    }
                    
                }
            }

            

            // Only compares when both scores exist; a child better than its parent by more than
            // 0.01 is logged because it goes against the parent-based pruning above.
            if (parentResult != double.MinValue && result != double.MinValue)
            {
                if ((result < parentResult-0.01) && !_fcSettings.RelaxedOptimization)
                {
                    Logging.XMLLogger.Log("<Warning>Generate: result got better (" + parentResult.ToString("0.000") + " -> " + result.ToString("0.000") + ") \"</Warning>");
                    LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "RESULT", "Warning Generate: result got better (" + parentResult.ToString("0.000") + " -> " + result.ToString("0.000")));
                }
            }

            // The branching colorant is the forbidden one if there is one. Otherwise it is the
            // optional paste with the largest amount in this node's optimized recipe, or in the
            // parent recipe without excluded colorants when this node was not optimized.
            if (evalIncludingBranch || evalExcludingBranch)
            {
                if (pickForbiddenColorant == -1)
                {
                    if (optimalrecipe == null)
                    {
                        pickForbiddenColorant = PickBranchingColorant(_mcoRecipe.GetRecipeWithoutExcludedColorants(parentRecipe));
                    }
                    else
                    {
                        pickForbiddenColorant = PickBranchingColorant(optimalrecipe);
                    }
                }
                // With no optional paste left to branch on, the node ends here even if both
                // branches were open.
                if (pickForbiddenColorant == -1)
                {
                    evalIncludingBranch = false;
                    evalExcludingBranch = false;
                    Logging.XMLLogger.Log("<Prune text=\"Prune EXCL + INCL: no colorant to branch on\"/>");
                    LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "PRUNE", "Prune EXCL & INCL: no colorant to branch on"));
                }
            }
            // Each child sits exactly one level deeper than this node, whichever start level Run
            // passed in.
            level = previousBranch + 1;

            Logging.XMLLogger.Log("<Elapsed seconds=\"" + (DateTime.Now - gentime).TotalSeconds.ToString() + "\"/>");

            // the including branch is only followed when the extended recipe keeps to the constraints
            //
            if (evalIncludingBranch)
            {
                // Includes the colorant for a moment, builds the resulting recipe and sets it back
                // to optional before testing, so the state is unchanged when the include branch is
                // pruned.
                _mcoRecipe.SetColorantAsIncluded(pickForbiddenColorant);
                JaltaVan.VALTETIA.Interfaces.IRecipe fakeRecipe = _mcoRecipe.GetRecipeWithIncludedColorants(null);
                _mcoRecipe.SetColorantAsOptional(pickForbiddenColorant);
                if (Violates_Constraints(fakeRecipe))
                {
                    evalIncludingBranch = false;
                    Logging.XMLLogger.Log("<Prune text=\"Prune INCL due to constraints\"/>");
                    LogThis(new Logging.LogEntry(4, DateTime.Now, "FULLCOMBINATORIAL", "GENERATE", "PRUNE", "Prune INCL due to constraints"));
                }
            }

            // Holds -1 unless a child runs; when both children run, the exclude child's value
            // replaces the include child's.
            int branchResult = -1;

            if (evalIncludingBranch)
            {
                // INCL branch
                _mcoRecipe.SetColorantAsIncluded(pickForbiddenColorant);
                if (optimalrecipe == null)
                {
                    // An unscored node passes its parent's recipe and score down, so the pruning
                    // check at the child's entry still uses the last real score.
                    branchResult = Generate(level, parentRecipe, parentResult, true, pickForbiddenColorant);
                }
                else
                {
                    branchResult = Generate(level, optimalrecipe, result, true, pickForbiddenColorant);
                }
                // Putting the colorant back to optional before the exclude branch keeps each
                // branch's state independent and restores the caller's state.
                _mcoRecipe.SetColorantAsOptional(pickForbiddenColorant);
            }

            if (evalExcludingBranch)
            {
                // EXCL branch
                _mcoRecipe.SetColorantAsExcluded(pickForbiddenColorant);
                if (optimalrecipe == null)
                {
                    branchResult = Generate(level, parentRecipe, parentResult, false, pickForbiddenColorant);
                }
                else
                {
                    branchResult = Generate(level, optimalrecipe, result, false, pickForbiddenColorant);
                }
                // After both branches the colorant is optional again, so the state of _mcoRecipe
                // on return equals the state on entry.
                _mcoRecipe.SetColorantAsOptional(pickForbiddenColorant);
            }

            Logging.XMLLogger.Log("</Level" + previousBranch.ToString("00") + ">");

            return branchResult;
        }


#endregion

        /// <summary>
        /// Sends an entry to the general logger, separate from the XML search log.
        /// </summary>
        private void LogThis(JaltaVan.VALTETIA.Acropolis.Logging.LogEntry logRecord)
        {
            JaltaVan.VALTETIA.Acropolis.Logging.Logger.Log(logRecord);
        }

        #region Colorant / Recipe processing/selecting

        /// <summary>
        /// Returns the index of the first optional paste, in recipe order, whose inclusion with the
        /// currently included colorants breaks the product constraints, or -1 when none does.
        /// </summary>
        private int PickForbiddenColorant()
        {
            if (_mcoRecipe == null) { throw new ArgumentNullException("_mcoRecipe"); }

            for (int ix = 0; ix < _mcoRecipe.Recipe.Pastes.Count; ix++)
            {
                if (_mcoRecipe.IsOptional(ix))
                {
                    // Includes for a moment and sets back to optional right after building the
                    // test recipe, so the search state is unchanged on return.
                    _mcoRecipe.SetColorantAsIncluded(ix);
                    JaltaVan.VALTETIA.Interfaces.IRecipe fakeRecipe = _mcoRecipe.GetRecipeWithIncludedColorants(null);
                    _mcoRecipe.SetColorantAsOptional(ix);
                    if (Violates_Constraints(fakeRecipe))
                    {
                        return ix;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the full-recipe index of the optional paste with the largest amount in the given
        /// recipe, keeping the first of equal amounts; a null recipe or one without optional pastes
        /// gives -1. Example: optional A 0.0, B 1.2, C 1.2 selects B.
        /// </summary>
        private int PickBranchingColorant(JaltaVan.VALTETIA.Interfaces.IRecipe optrecipe)
        {
            if (optrecipe == null)
            {
                return -1;
            }
            if (_mcoRecipe == null) { throw new ArgumentNullException("_mcoRecipe"); }

            string optPaste = String.Empty;
            // Starting at -1, any paste with a non-negative amount replaces the initial value.
            double optvalue = -1;

            foreach (Interfaces.IPasteInfo paste in optrecipe.Pastes)
            {
                int pasteIndex = Results.Recipe.GetPasteIndex(_mcoRecipe.Recipe, paste.Name);

                // Indices are found by name in the full candidate recipe, because optimized
                // recipes may lack excluded pastes and so have different positions.
                if (_mcoRecipe.IsOptional(pasteIndex))
                {
                    if (optPaste == String.Empty)
                    {
                        optPaste = paste.Name;
                    }
                    if (optvalue < paste.Amount_ml)
                    {
                        optvalue = paste.Amount_ml;
                        optPaste = paste.Name;
                    }
                }
            }
            if (optPaste == String.Empty)
            {
                return -1;
            }

            return Results.Recipe.GetPasteIndex(_mcoRecipe.Recipe, optPaste);
        }

        /// <summary>
        /// With Ignore_P_P_constraints set, no recipe counts as violating; otherwise the product
        /// database's recipe check decides.
        /// </summary>
        private bool Violates_Constraints(JaltaVan.VALTETIA.Interfaces.IRecipe recipe)
        {
            return !_fcSettings.Ignore_P_P_constraints && !_productDB.IsValidRecipe(recipe);
        }

        /// <summary>
        /// Tests the recipe plus one extra paste on a copy: every existing paste is set to 0.1
        /// shots and the new paste is appended at price 0. The method returns the database check of
        /// that copy as it comes, or false when the constraints are ignored.
        /// </summary>
        private bool Violates_Constraints(JaltaVan.VALTETIA.Interfaces.IPasteInfo paste, JaltaVan.VALTETIA.Interfaces.IRecipe recipe)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }

            if (!_fcSettings.Ignore_P_P_constraints)
            {
                if (paste == null) { throw new ArgumentNullException("paste"); }
                // Working on a copy leaves the caller's recipe and amounts untouched.
                JaltaVan.VALTETIA.Interfaces.IRecipe recipecopy = Results.Recipe.Copy(recipe);
                for (int cpos = 0; cpos < recipecopy.Pastes.Count; cpos++)
                {
                    recipecopy.Pastes[cpos].Amount_Shots = 0.1;
                }
                recipecopy.Pastes.Add(Results.Recipe.CreatePaste(_productDB, recipecopy, paste.Name, 0.0));
                return _productDB.IsValidRecipe(recipecopy);
            }
            return false;
        }

        /// <summary>
        /// Resolves the index in the full candidate recipe of _mcoRecipe and defers to the paste
        /// overload.
        /// </summary>
        private bool Violates_Constraints(int colorantIndex, JaltaVan.VALTETIA.Interfaces.IRecipe recipe)
        {
            if (_parameters == null)
            {
                throw new ArgumentNullException("_parameters");
            }
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }
            if (_mcoRecipe == null)
            {
                throw new ArgumentNullException("_mcoRecipe");
            }
            if ((colorantIndex < 0) || colorantIndex > _mcoRecipe.Recipe.Pastes.Count)
            {
                throw new ArgumentOutOfRangeException("colorantIndex");
            }

            Interfaces.IPasteInfo paste = _mcoRecipe.Recipe.Pastes[colorantIndex];
            return Violates_Constraints(paste, recipe);
            
        }

        /// <summary>
        /// Optimizes one node's recipe in place. Rounding applies only at leaves, optional pastes
        /// may drop to zero, and the search's current MaxDisquality is passed to the optimizer. On
        /// success the returned score is recomputed from the cleaned amounts; on failure the result
        /// is -1.
        /// </summary>
        private bool OptimizeRecipe(JaltaVan.VALTETIA.Interfaces.IRecipe recipe, bool isLeaf, out double result)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }
            if (_mcoRecipe == null) { throw new ArgumentNullException("_mcoRecipe"); }
            if (_parameters == null) { throw new ArgumentNullException("_parameters"); }

            Logging.XMLLogger.IncOptimizerRuns();

            bool retval = false;
            double roundingResolution = 0.0;
            // Inner nodes optimize unrounded amounts; rounding to RoundingAmount_ml happens only
            // for the final selections at leaves.
            if (isLeaf)
            {
                roundingResolution = _fcSettings.RoundingAmount_ml;
            }

            // Bounds are built fresh for every call, because the paste set and the correction
            // bounds differ from node to node.
            JaltaVan.VALTETIA.Acropolis.Engine.MCO.BoundConstraints boundConstraints = CalculateBoundsConstraints(recipe);

            // Create optionality array. It is special in that the first element reflects the basepaint
            //
            bool[] optionalInform = new bool[recipe.Pastes.Count + 1];
            // Index 0 stands for the base paint, which is never optional, so paste i sits at index
            // i + 1, as in the bound arrays.
            optionalInform[0] = false;
            for (int i = 0; i < recipe.Pastes.Count; i++)
            {
                optionalInform[i + 1] = false;
                Interfaces.IPasteInfo paste = recipe.Pastes[i];
                int pasteIndex = Results.Recipe.GetPasteIndex(_mcoRecipe.Recipe, paste.Name);
                if (_mcoRecipe.IsOptional(pasteIndex))
                {
                    optionalInform[i + 1] = true;
                    // An optional paste's lower bound drops to 0 so the optimizer may leave it out
                    // instead of being forced to the minimum dose.
                    boundConstraints.LowerBounds[i + 1] = 0D;
                }
            }


            // set Optimizer values
            _mcOptimizer.Sample = _sample;
            // The optimizer is shared, so its sample and bounds must be set again before each
            // call.
            _mcOptimizer.Constraints = boundConstraints;
            recipe.DoseStDev = _parameters.Calculations.DispenserDosingStandardDeviation;
            recipe.RelDoseStDev = _parameters.Calculations.DispenserRelativeDosingStandardDeviation;

            if (_mcOptimizer.Optimize(recipe, _fcSettings.MinDoseAmount_ml, roundingResolution, _fcSettings.MaxDisquality, optionalInform, _mcoRecipe.GetExcludedState(), this.GetWeightTableType()))
            {
                // post calc result
                double[] amounts = new double[recipe.Pastes.Count + 1];
                amounts[0] = recipe.BasePaintAmount_ml;

                for (int i = 0; i < recipe.Pastes.Count; ++i) 
                {
                    Interfaces.IPasteInfo paste = recipe.Pastes[i];
                    // Amounts below 1e-10 are set to exactly 0 before scoring, so tiny leftovers
                    // do not count as dosed pastes.
                    if (paste.Amount_ml < FRACTIONROUNDOFFERROR) // zero out fractional parts here
                        paste.Amount_ml = 0.0;
                    amounts[i+1] = paste.Amount_ml;				
                }
                // The returned score comes from the cleaned amount vector, not from the
                // optimizer's last internal state.
                result = _mcOptimizer.GetQuality(amounts);
                Logging.XMLLogger.Log("<Opt iter=\"" + _mcOptimizer.CurrentIteration.ToString() + "\" rslt=\"" + result.ToString() + "\"/>");
                retval = true;
            }
            else
            {
                // The -1 is never used as a score, since Generate replaces it with
                // double.MinValue.
                result = -1;                                // let the result look messy when not optimized
                retval= false;
            }
            return retval;
        }

        /// <summary>
        /// Builds per-index amount bounds: index 0 fixes the base paint, and each paste gets
        /// physical limits scaled to the can, narrowed by the correction mode. Sum bounds are the
        /// base amount plus the base colorant's paste range. Example: CanSize_ml 2500 gives factor
        /// 2.5, so Minpaste 0.4 and MinDose 0.5 give lower bound 1.0, and Maxpaste 20 gives upper
        /// bound 50.
        /// </summary>
        private JaltaVan.VALTETIA.Acropolis.Engine.MCO.BoundConstraints CalculateBoundsConstraints(JaltaVan.VALTETIA.Interfaces.IRecipe recipe)
        {
            if (_productPhysicalModel == null)
            {
                throw new ArgumentNullException("_productPhysicalModel");
            }
            JaltaVan.VALTETIA.Acropolis.Engine.MCO.BoundConstraints boundConstraints = 
                new JaltaVan.VALTETIA.Acropolis.Engine.MCO.BoundConstraints(recipe.Pastes.Count + 1, _mcOptimizer.Settings.InitialFraction);

            // The base colorant comes from the current physical model, so Run must have set
            // _productPhysicalModel for this base paint.
            JaltaVan.VALTETIA.Acropolis.Databases.Productbank.PhysicalColorant baseColorant = _productPhysicalModel.BaseColorants[recipe.BasePaintID];
            double canFactor = recipe.CanSize_ml / 1000.0;
            // Lower and upper bounds are equal, so the base paint amount is fixed and only paste
            // amounts are optimized.
            boundConstraints.LowerBounds[0] = canFactor * baseColorant.BaseAmount_ml;
            boundConstraints.UpperBounds[0] = boundConstraints.LowerBounds[0];
            // Total paste limits come from the base colorant and later shift by the base amount
            // into absolute sum bounds.
            double lowerSum = canFactor * baseColorant.Minpaste_ml;
            double upperSum = canFactor * baseColorant.Maxpaste_ml;

            for (int i = 1; i < recipe.Pastes.Count + 1; ++i)
            {
                Interfaces.IPasteInfo recipePaste = recipe.Pastes[i - 1];
                JaltaVan.VALTETIA.Acropolis.Databases.Productbank.PhysicalColorant physPaste = _productPhysicalModel.PasteColorants[recipePaste.ID];

                // Every paste has at least the minimum dose as lower bound, and also the scaled
                // physical minimum when that is higher.
                double lowerBound = _fcSettings.MinDoseAmount_ml;

                if (HasOrgRecipe)
                {
                    if (_originalVirtualRecipe == null) { throw new ArgumentNullException("_originalVirtualRecipe"); }
                    double upperBound = (physPaste.Maxpaste_ml) * canFactor;
                    // In correction mode the physical range is the start; GetQuality matches no
                    // case below and keeps it unchanged.
                    lowerBound = Math.Max(_fcSettings.MinDoseAmount_ml, ((physPaste.Minpaste_ml) * canFactor));                           // here just set the absolute min
                    switch (_correctionType)
                    {
                        // RecipeIsMaximum caps each paste at its original amount, but never below
                        // the lower bound; an original amount of 0.2 ml with a lower bound of 0.5
                        // ml gives bounds 0.5 to 0.5.
                        case Enumerations.ColorCorrectionTypes.RecipeIsMaximum:
                            recipePaste = JaltaVan.VALTETIA.Acropolis.Results.Recipe.GetPaste(_originalVirtualRecipe, recipePaste.Name);
                            upperBound = recipePaste.Amount_ml;
                            if (upperBound < lowerBound)
                            {
                                upperBound = lowerBound;
                            }
                            break;
                        // RecipeIsMinimum raises each lower bound to the original amount and lifts
                        // the upper bound to match it where needed; pastes with a positive
                        // original amount get a physical lower bound flag.
                        case Enumerations.ColorCorrectionTypes.RecipeIsMinimum:
                            recipePaste = JaltaVan.VALTETIA.Acropolis.Results.Recipe.GetPaste(_originalVirtualRecipe, recipePaste.Name);
                            if (recipePaste.Amount_ml > lowerBound)
                            {
                                lowerBound = recipePaste.Amount_ml;
                            }
                            if (upperBound < lowerBound)
                            {
                                upperBound = lowerBound;
                            }
                            if (recipePaste.Amount_ml > 0)
                            {
                                boundConstraints.LowerBoundIsPhysicalBound[i] = true;
                            }
                            break;
                        // Virtual modes intersect the physical range with the paste's correction
                        // range, and the upper bound is then lifted to the lower bound when the
                        // two do not overlap.
                        case Enumerations.ColorCorrectionTypes.RecipeIsVirtual:
                        case Enumerations.ColorCorrectionTypes.RecipeIsVirtualAllowsColorantAddition:
                            recipePaste = JaltaVan.VALTETIA.Acropolis.Results.Recipe.GetPaste(_originalVirtualRecipe, recipePaste.Name);
                            lowerBound = Math.Max(lowerBound, recipePaste.CorrectionLowerBound_ml);
                            if (recipePaste.CorrectionUpperBound_ml < upperBound)
                            {
                                upperBound = recipePaste.CorrectionUpperBound_ml;
                            }
                            if (upperBound < lowerBound)
                            {
                                upperBound = lowerBound;
                            }
                            break;
                    }
                    boundConstraints.LowerBounds[i] = lowerBound;
                    boundConstraints.UpperBounds[i] = upperBound;
                }
                else
                {
                    // Plain mode uses the scaled physical range, with the minimum dose as the
                    // lowest possible lower bound.
                    boundConstraints.LowerBounds[i] = Math.Max(lowerBound, ((physPaste.Minpaste_ml) * canFactor));
                    boundConstraints.UpperBounds[i] = (physPaste.Maxpaste_ml) * canFactor;
                }
            }

            // Sum bounds include the fixed base amount, so they bound the whole recipe volume, not
            // just the pastes.
            boundConstraints.LowerSumBound = recipe.BasePaintAmount_ml + lowerSum;
            boundConstraints.UpperSumBound = recipe.BasePaintAmount_ml + upperSum;
            
            return boundConstraints;
        }
        
        /// <summary>
        /// Decides whether a colorant missing from the original may join the candidates. Plain
        /// matching and RecipeIsMinimum always accept it; the virtual modes accept it when its
        /// correction range overlaps the range from the minimum dose up to UpperBound times the
        /// base amount; other types return false.
        /// </summary>
        private bool TestPasteConstraints(Interfaces.IPasteInfo paste, JaltaVan.VALTETIA.Interfaces.IRecipe recipe)
        {
            if (_productPhysicalModel == null)
            {
                throw new ArgumentNullException("_productPhysicalModel");
            }
            bool retval = false;
            JaltaVan.VALTETIA.Acropolis.Engine.MCO.BoundConstraints boundConstraints = 
                new JaltaVan.VALTETIA.Acropolis.Engine.MCO.BoundConstraints(1, _mcOptimizer.Settings.InitialFraction);

            JaltaVan.VALTETIA.Acropolis.Databases.Productbank.PhysicalColorant baseColorant = _productPhysicalModel.BaseColorants[recipe.BasePaintID];
            double canFactor = recipe.CanSize_ml / 1000D;
            boundConstraints.LowerBounds[0] = canFactor * baseColorant.BaseAmount_ml;
            boundConstraints.UpperBounds[0] = boundConstraints.LowerBounds[0];

            JaltaVan.VALTETIA.Acropolis.Databases.Productbank.PhysicalColorant physPaste = _productPhysicalModel.PasteColorants[paste.ID];
            double lowerBound = _fcSettings.MinDoseAmount_ml;

            if (HasOrgRecipe)
            {
                // Unlike CalculateBoundsConstraints, the upper bound here is UpperBound times the
                // fixed base amount, not Maxpaste_ml times the can factor.
                double upperBound = (physPaste.UpperBound * boundConstraints.UpperBounds[0]);
                lowerBound = Math.Max(_fcSettings.MinDoseAmount_ml, ((physPaste.Minpaste_ml) * (recipe.CanSize_ml / 1000D)));                           // here just set the absolute min
                switch (_correctionType)
                {
                    case Enumerations.ColorCorrectionTypes.RecipeIsMinimum:
                        retval = true;
                        break;
                    case Enumerations.ColorCorrectionTypes.RecipeIsVirtual:
                    case Enumerations.ColorCorrectionTypes.RecipeIsVirtualAllowsColorantAddition:
                        // The two ranges overlap when each lower end lies at or below the other
                        // range's upper end, for example [0.5, 4] and [3, 6].
                        if ((lowerBound <= paste.CorrectionUpperBound_ml) 
                            && (paste.CorrectionLowerBound_ml <= upperBound))
                        {
                            retval = true;
                        }
                        break;
                }
            }
            else
            {
                retval = true;
            }
            return retval;
        }
        #endregion // Colorant / Recipe processing/selecting

    }
}
