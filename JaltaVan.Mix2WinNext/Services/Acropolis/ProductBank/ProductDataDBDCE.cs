/*
 * Builds an in-memory product database for a recipe optimizer and then answers lookups from it.
 * Build runs the brand database queries for one product's basepaints, colorants and brand colorant
 * names. It turns their percentages and penalties into filter constraints, then fills keyed
 * dictionaries of standards, backgrounds, absolute S, basepaints, pastes, prices, basepaint–paste
 * constraints and paste–paste constraint lists. The public lookup and interface methods index
 * those dictionaries, so Build, with Parameters set, must run before them. GetProduct and GetKS
 * lazily assemble and cache a Product with one PhysicalModel per basepaint and its K/S data.
 * Setting Abort during Build stops it and clears the collections, and the price summaries are
 * computed once under _priceLock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using JaltaVan.VALTETIA.Acropolis;
using JaltaVan.VALTETIA.Acropolis.Databases;
using JaltaVan.VALTETIA.Acropolis.Databases.Productbank;
using JaltaVan.VALTETIA.Acropolis.Enumerations;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.VALTETIA.Interfaces;
using JaltaVan.Valviza.ColorCalculations;
using JaltaVan.Valviza.ColorSpaces;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Acropolis.Constraints;
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.Constraints;
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.ProductBank;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using CSharpFunctionalExtensions;
using Product = JaltaVan.VALTETIA.Acropolis.Databases.Productbank.Product;
using BrandProduct = JaltaVan.Mix2WinNext.Database.Brand.Entities.Product;
using Color = JaltaVan.Valviza.ColorSpaces.Color;

namespace JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank
{
    /// <summary>
    /// Class for DCE access to Product Bank
    /// </summary>
    internal class ProductDataDBDCE : IProductDatabase, IRecipeDatabase
    {
        #region Membervariables

        /// <summary>
        /// Shot-size converters for the Mixman and ml shot types; CreatePpm converts stored
        /// basepaint and paste limits with MmShots as the source and MlShots as the target.
        /// </summary>
        private static readonly ICaRMAShotSize MmShots = CaRMAShotSizes.GetShotType(ShotTypes.Mixman);

        /// <summary>
        /// _ml shots.
        /// </summary>
        private static readonly ICaRMAShotSize MlShots = CaRMAShotSizes.GetShotType(ShotTypes.ml);

        /// <summary>
        /// _use custom prices.
        /// </summary>
        private bool _useCustomPrices;

        /// <summary>
        /// Cached product
        /// </summary>
        private Product _cachedProduct;

        /// <summary>
        /// _basepaints per name.
        /// </summary>
        private readonly Dictionary<string, CaRMAPdbBasepaints> _basepaints = new Dictionary<string, CaRMAPdbBasepaints>();

        /// <summary>
        /// _basepaints prices per basepaint and cansize.
        /// </summary>
        private readonly Dictionary<string, CaRMAPdbBasepaints_Price> _basepaintsPrice = new Dictionary<string, CaRMAPdbBasepaints_Price>();

        /// <summary>
        /// _basepaint-paste constraints per basepaint and pastes.
        /// </summary>
        private readonly Dictionary<string, CaRMAPdbBP_PConstraints> _bppConstraints = new Dictionary<string, CaRMAPdbBP_PConstraints>();

        /// <summary>
        /// _colorants prices per paste.
        /// </summary>
        private readonly Dictionary<string, CaRMAPdbColorants_Price> _colorantsPrice = new Dictionary<string, CaRMAPdbColorants_Price>();

        /// <summary>
        /// _paste-paste constraints.
        /// </summary>
        private readonly Dictionary<string, CaRMAPdbP_PConstraints> _ppConstraints = new Dictionary<string, CaRMAPdbP_PConstraints>();

        /// <summary>
        /// _dictppconstraints.
        /// </summary>
        private readonly Dictionary<string, List<CaRMAPdbP_PConstraints>> _dictppConstraints = new Dictionary<string, List<CaRMAPdbP_PConstraints>>();

        /// <summary>
        /// _pastes.
        /// </summary>
        private readonly Dictionary<string, CaRMAPdbPastes> _pastes = new Dictionary<string, CaRMAPdbPastes>();

        /// <summary>
        /// _backgrounds.
        /// </summary>
        private Dictionary<int, CaRMAPdbBackgrounds> _backgrounds = new Dictionary<int, CaRMAPdbBackgrounds>();

        /// <summary>
        /// _absolute s.
        /// </summary>
        private Dictionary<int, double[]> _absoluteS = new Dictionary<int, double[]>();

        /// <summary>
        /// _constraints collection.
        /// </summary>
        private IRecipeFilterConstraintsCollection _constraintsCollection = new RecipeFilterConstraintsCollection();

        /// <summary>
        /// _apply gloss correction.
        /// </summary>
        private bool _applyGlossCorrection = true;

        /// <summary>
        /// _lock pdb.
        /// </summary>
        private readonly object _lockPdb = new object();

        /// <summary>
        /// _price lock.
        /// </summary>
        private readonly object _priceLock = new object();

        /// <summary>
        /// The brands service.
        /// </summary>
        private readonly IBrandsService _brandsService;

        /// <summary>
        /// The brand factory.
        /// </summary>
        private readonly IContextFactory<BrandDbContext> _brandFactory;

        /// <summary>
        /// The prices service.
        /// </summary>
        private readonly IPricesService _pricesService;

        /// <summary>
        /// The query handler invoker.
        /// </summary>
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;

        /// <summary>
        /// _average basepaint price per liter.
        /// </summary>
        private double _averageBasepaintPricePerLiter;

        /// <summary>
        /// _basepaint pricing info.
        /// </summary>
        private Dictionary<int, Dictionary<int, double>> _basepaintPricingInfo = new Dictionary<int, Dictionary<int, double>>();

        /// <summary>
        /// _highest basepaint price per liter.
        /// </summary>
        private double _highestBasepaintPricePerLiter;

        /// <summary>
        /// _is initialized.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// _lowest basepaint price per liter.
        /// </summary>
        private double _lowestBasepaintPricePerLiter;

        /// <summary>
        /// _pricing info.
        /// </summary>
        private Dictionary<int, double> _pricingInfo = new Dictionary<int, double>();

        /// <summary>
        /// Cache the KSData
        /// </summary>
        private readonly Dictionary<int, KSData> _cachedKS = new Dictionary<int, KSData>();

        /// <summary>
        /// _standards.
        /// </summary>
        private Dictionary<int, CaRMAPdbStandards> _standards = new Dictionary<int, CaRMAPdbStandards>();

        #endregion Membervariables

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductDataDBDCE"/> class.
        /// </summary>
        /// <param name="brand">
        /// The brands.
        /// </param>
        public ProductDataDBDCE(
            IBrandsService brandsService,
            IContextFactory<BrandDbContext> brandFactory,
            IPricesService pricesService,
            ExtendedBrand brand,
            IQueryHandlerInvoker queryHandlerInvoker)
        {
            // Collaborators are kept for the life of the instance; only the query invoker and the
            // prices service are called in the code below.
            _brandsService = brandsService;
            _brandFactory = brandFactory;
            _pricesService = pricesService;
            _queryHandlerInvoker = queryHandlerInvoker;

            // ExtendedBrand is passed into every query that Build and
            // LoadColorantCombinationConstraints run; BrandId starts from the brand and is
            // overwritten by Build.
            ExtendedBrand = brand;
            BrandId = brand.Brand.BrandId;
        }

        /// <summary>
        /// Gets or sets the constraints.
        /// </summary>
        internal IRecipeFilterConstraintsCollection Constraints
        {
            // Replaces the collection that LoadConstraints fills and Build reads. Build checks it
            // for null in several places, and setting it after Build does not rebuild the
            // dictionaries already derived from it.
            set { _constraintsCollection = value; }
        }

        /// <summary>
        /// Sets a value indicating whether apply gloss correction.
        /// </summary>
        internal bool ApplyGlossCorrection
        {
            set { _applyGlossCorrection = value; }
        }

        /// <summary>
        /// Sets a value indicating whether use custom prices.
        /// </summary>
        internal bool UseCustomPrices
        {
            set { _useCustomPrices = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether abort.
        /// </summary>
        internal bool Abort { get; set; }

        /// <summary>
        /// Gets or sets the extended brand.
        /// </summary>
        internal ExtendedBrand ExtendedBrand { get; set; }

        /// <summary>
        /// Loads the product constraints.
        /// </summary>
        /// <param name="basepaints">
        /// The basepaints.
        /// </param>
        /// <param name="colorants">
        /// The colorants.
        /// </param>
        /// <param name="colorantNames">
        /// The brand colorant names.
        /// </param>
        private void LoadConstraints(
            IList<ProductBasepaint> basepaints,
            IList<ProductColorant> colorants,
            IList<BrandColorant> colorantNames)
        {
            // The ml shot type is handed down because every percentage limit is first turned into
            // ml per liter and then converted from ml into Mixman units.
            ICaRMAShotSize shotSizesInML = CaRMAShotSizes.GetShotType(ShotTypes.ml);

            // Order matters: colorant constraints must exist before amount constraints only by
            // name, but the amount loader writes defaults and then overwrites them, and
            // combination sets are added last under their own keys.
            LoadBasepaintConstraints(basepaints, shotSizesInML);
            LoadColorantConstraints(colorants, colorantNames);
            LoadColorantAmountConstraints(basepaints, colorants, colorantNames, shotSizesInML);
            // Combination constraints use a basepaint-name-plus-combination key, separate from the
            // '#' keys written by the amount loader, so the two never overwrite each other unless
            // names collide.
            LoadColorantCombinationConstraints(basepaints, colorantNames);
        }

        /// <summary>
        /// Loads the basepaint constraints.
        /// </summary>
        /// <param name="basepaints">
        /// The basepaints.
        /// </param>
        /// <param name="shotSizesInML">
        /// The shot sizes in ml.
        /// </param>
        private void LoadBasepaintConstraints(
            IList<ProductBasepaint> basepaints,
            ICaRMAShotSize shotSizesInML)
        {
            // Each basepaint yields one constraint for a fixed "1 L" can; a later basepaint with
            // the same name overwrites the earlier entry because the key is built from the name.
            foreach (ProductBasepaint basepaint in basepaints)
            {
                // BaseAmount is the basepaint percentage divided by 100, so 95 percent becomes
                // 0.95 in liter units; the penalty falls back to 0 when none is stored.
                var basepaintConstraint = new RecipeFilterConstraintOnBasepaint
                {
                    BasepaintName = basepaint.Name,
                    CanSizeName = "1 L",
                    BaseAmount = basepaint.BasepaintPercentage / 100,
                    BasepaintUnits = CaRMACanSizes.GetCanType(CanTypes.Liter),
                    ColorantUnits = CaRMAShotSizes.GetShotType(ShotTypes.Mixman),
                    BasepaintPenalty = basepaint.Penalty ?? 0
                };

                // A limit is set only when the percentage exists. p percent of a liter is p × 10
                // ml, e.g. 5 percent gives 50 ml, which is then converted from ml to Mixman shots.
                if (basepaint.MinColorantPercentage.HasValue)
                {
                    basepaintConstraint.MinimumColorantAmountPerLiter = shotSizesInML.ConvertAmount(
                        (basepaint.MinColorantPercentage.Value / 100) * 1000,
                        CaRMAShotSizes.GetShotType(ShotTypes.Mixman));
                }

                // When either limit stays null, Build later skips this basepaint entirely (see the
                // null check before a basepaint is created).
                if (basepaint.MaxColorantPercentage.HasValue)
                {
                    basepaintConstraint.MaximumColorantAmountPerLiter = shotSizesInML.ConvertAmount(
                        (basepaint.MaxColorantPercentage.Value / 100) * 1000,
                        CaRMAShotSizes.GetShotType(ShotTypes.Mixman));
                }

                // Key is the basepaint name, an underscore and the can size name, e.g. "<name>_1
                // L".
                _constraintsCollection.ConstraintsOnBasepaint[basepaint.Name + '_' + basepaintConstraint.CanSizeName] = basepaintConstraint;
            }
        }

        /// <summary>
        /// Loads the colorant constraints.
        /// </summary>
        /// <param name="colorants">
        /// The colorants.
        /// </param>
        /// <param name="colorantNames">
        /// The colorant names.
        /// </param>
        private void LoadColorantConstraints(
            IList<ProductColorant> colorants,
            IList<BrandColorant> colorantNames)
        {
            // One constraint per colorant, keyed by brand colorant name, so two colorants sharing
            // a name leave only the last one.
            foreach (ProductColorant colorant in colorants)
            {
                // First throws InvalidOperationException when the colorant id has no brand
                // colorant, which stops the whole load.
                string colorantName = colorantNames.Where(e => e.ColorantId == colorant.ColorantId).First().Name;
                var colorantConstraint = new RecipeFilterConstraintOnColorant
                {
                    ColorantName = colorantName,
                    Key = colorantName,
                    BasepaintUnits = CaRMACanSizes.GetCanType(CanTypes.Liter),
                    ColorantUnits = CaRMAShotSizes.GetShotType(ShotTypes.Mixman),
                    ColorantPenalty = colorant.Penalty ?? 0
                };

                _constraintsCollection.ConstraintsOnColorant[colorantName] = colorantConstraint;
            }
        }

        /// <summary>
        /// Loads the colorant amount constraints.
        /// </summary>
        /// <param name="basepaints">
        /// The basepaints.
        /// </param>
        /// <param name="colorants">
        /// The colorants.
        /// </param>
        /// <param name="colorantNames">
        /// The colorant names.
        /// </param>
        /// <param name="shotSizesInML">
        /// The shot sizes in ml.
        /// </param>
        private void LoadColorantAmountConstraints(
            IList<ProductBasepaint> basepaints,
            IList<ProductColorant> colorants,
            IList<BrandColorant> colorantNames,
            ICaRMAShotSize shotSizesInML)
        {
            // Load default colorant amount constraints, for when the  product basepaint does not hold any colorant amount constraints
            foreach (ProductBasepaint basepaint in basepaints)
            {
                // First pass writes an unlimited default for every basepaint × colorant pair under
                // the key "basepaint@colorant", so pairs without explicit dosage rows still have
                // an entry.
                foreach (ProductColorant colorant in colorants)
                {
                    string colorantName = colorantNames.Where(e => e.ColorantId == colorant.ColorantId).First().Name;
                    var colorantAmount = new RecipeFilterConstraintOnColorantAmounts
                    {
                        ColorantName = colorantName,
                        BasepaintName = basepaint.Name,
                        BasepaintUnits = CaRMACanSizes.GetCanType(CanTypes.Liter),
                        ColorantUnits = CaRMAShotSizes.GetShotType(ShotTypes.Mixman),
                        Key = basepaint.Name + '@' + colorantName
                    };

                    _constraintsCollection.ConstraintsOnColorantAmounts[colorantAmount.Key] = colorantAmount;
                }
            }

            // Second pass walks the explicit dosage rows of each colorant and overwrites the
            // matching defaults.
            foreach (ProductColorant colorant in colorants)
            {
                string colorantName = colorantNames.Where(e => e.ColorantId == colorant.ColorantId).First().Name;

                foreach (ProductBasepaintConstraint colorantDosageConstraint in colorant.ProductBasepaintConstraints)
                {
                    var colorantAmount = new RecipeFilterConstraintOnColorantAmounts
                    {
                        ColorantName = colorantName,
                        BasepaintName = colorantDosageConstraint.ProductBasepaint.Name,
                        BasepaintUnits = CaRMACanSizes.GetCanType(CanTypes.Liter),
                        ColorantUnits = CaRMAShotSizes.GetShotType(ShotTypes.Mixman)
                    };

                    // Same conversion as for basepaints: p percent of a liter, as p × 10 ml,
                    // converted into Mixman units; a missing percentage leaves that side null.
                    if (colorantDosageConstraint.MinColorantPercentage.HasValue)
                    {
                        colorantAmount.MinimumColorantAmountPerLiter = shotSizesInML.ConvertAmount(
                            (colorantDosageConstraint.MinColorantPercentage.Value / 100) * 1000,
                            CaRMAShotSizes.GetShotType(ShotTypes.Mixman));
                    }

                    if (colorantDosageConstraint.MaxColorantPercentage.HasValue)
                    {
                        colorantAmount.MaximumColorantAmountPerLiter = shotSizesInML.ConvertAmount(
                            (colorantDosageConstraint.MaxColorantPercentage.Value / 100) * 1000,
                            CaRMAShotSizes.GetShotType(ShotTypes.Mixman));
                    }

                    // The key matches the default's format, so the explicit row replaces the
                    // default for that pair.
                    colorantAmount.Key = colorantDosageConstraint.ProductBasepaint.Name + '@' + colorantName;
                    _constraintsCollection.ConstraintsOnColorantAmounts[colorantAmount.Key] = colorantAmount;

                    // Each dosage row also writes a combination entry under "basepaint#colorant"
                    // that Build reads when deciding whether a paste may be used with a basepaint.
                    var colorantCombinationAllowed = new RecipeFilterConstraintOnColorantCombination();

                    string colorantCombinationKey = colorantDosageConstraint.ProductBasepaint.Name + '#' + colorantName;
                    // The pair counts as allowed only if at least one limit is present; a dosage
                    // row with both percentages empty marks the colorant as not allowed on that
                    // basepaint.
                    colorantCombinationAllowed.CombinationAllowed = colorantAmount.MinimumColorantAmountPerLiter.HasValue || colorantAmount.MaximumColorantAmountPerLiter.HasValue;
                    _constraintsCollection.ConstraintsOnColorantCombination[colorantCombinationKey] = colorantCombinationAllowed;
                }
            }
        }

        /// <summary>
        /// Loads the colorant combination constraints.
        /// </summary>
        /// <param name="basepaints">
        /// The basepaints.
        /// </param>
        /// <param name="colorantNames">
        /// The colorant names.
        /// </param>
        private void LoadColorantCombinationConstraints(
            IList<ProductBasepaint> basepaints,
            IList<BrandColorant> colorantNames)
        {
            // Maps each basepaint id to the combination strings of sets attached to it; seeding
            // every id lets the second pass index the map for each basepaint without a missing
            // key.
            var setErrors = new Dictionary<int, List<string>>();

            foreach (ProductBasepaint basepaint in basepaints)
            {
                setErrors[basepaint.ProductBasepaintId] = new List<string>();
            }

            // Blocks on the async query through Result; ProductId must already be set, which Build
            // does before calling LoadConstraints.
            List<ProductColorantConstraint> productColorantConstraints = _queryHandlerInvoker.InvokeAsync(new FindProductColorantConstraintsQuery(ExtendedBrand, ProductId)).Result;
            // Only sets belonging to the current product are considered, each set id once.
            var sets = productColorantConstraints.Where(e => e.ProductId == ProductId).Select(e => e.ColorantSetId).Distinct();

            foreach (int setId in sets)
            {
                var colorants = productColorantConstraints.Where(e => e.ColorantSetId == setId);
                // A set holds at most six colorant names; a seventh row in one set would raise
                // IndexOutOfRangeException on the array write.
                string[] names = new string[6];
                string combination = string.Empty;
                int colorantsInSet = 0;
                foreach (ProductColorantConstraint colorant in colorants)
                {
                    string colorantName = colorantNames.Where(e => e.ColorantId == colorant.ColorantId).First().Name;

                    // Names are joined with '@' in query order, e.g. colorants A then B give
                    // "A@B".
                    if (combination.Length > 0)
                    {
                        combination += '@';
                    }

                    combination += colorantName;
                    names[colorantsInSet++] = colorantName;
                }

                if (!string.IsNullOrWhiteSpace(combination))
                {
                    // The set's basepaint is taken from its first row and recorded only if that
                    // basepaint was passed in.
                    int basePaintId = colorants.First().ProductBasepaintId;

                    if (setErrors.Keys.Contains(basePaintId))
                    {
                        setErrors[basePaintId].Add(combination);
                    }
                }
            }

            // Second pass rebuilds each combination string and decides whether the set applies to
            // every basepaint ("*") or to one named basepaint.
            foreach (int setId in sets)
            {
                string basepaint = "*";

                var colorants = productColorantConstraints.Where(e => e.ColorantSetId == setId);
                string[] names = new string[6];
                string combination = string.Empty;
                int colorantsInSet = 0;

                foreach (ProductColorantConstraint colorant in colorants)
                {
                    string colorantName = colorantNames.Where(e => e.ColorantId == colorant.ColorantId).First().Name;

                    if (combination.Length > 0)
                    {
                        combination += '@';
                    }

                    combination += colorantName;
                    names[colorantsInSet++] = colorantName;
                }

                if (!string.IsNullOrWhiteSpace(combination))
                {
                    // The combination is global only if every basepaint recorded it. For
                    // basepaints 1 and 2 with a set "A@B" on 1 only, basepaint 2 lacks it, so the
                    // entry is bound to basepaint 1's name.
                    bool error = true;

                    foreach (ProductBasepaint basePaint in basepaints)
                    {
                        if (!setErrors[basePaint.ProductBasepaintId].Contains(combination))
                        {
                            error = false;
                        }
                    }

                    // If every basepaint has the same combination, basepaint stays "*"; with an
                    // empty basepaint list the loop never runs and the entry is also "*".
                    int basePaintId = colorants.First().ProductBasepaintId;

                    if (!error)
                    {
                        basepaint = basepaints.Where(e => e.ProductBasepaintId == basePaintId).First().Name;
                    }

                    // Key is the basepaint name directly followed by the combination, e.g. "*A@B";
                    // the names array carries up to six colorants, empty slots staying null.
                    var colorantCombinationNotAllowed = new RecipeFilterConstraintOnColorantCombination(true, false, false, basepaint, names);
                    _constraintsCollection.ConstraintsOnColorantCombination[basepaint + combination] = colorantCombinationNotAllowed;
                }
            }
        }

        /// <summary>
        /// Entry point that fills all dictionaries for one product. It runs once per instance and
        /// needs Parameters; when Parameters is null it returns without marking the instance
        /// initialized, so a later call can still build.
        /// </summary>
        internal void Build(int brandId, int productId, Color targetColor)
        {
            if (_isInitialized || Parameters == null)
            {
                return;
            }

            // The flag is set before any query, so a product that is not found or a build that is
            // aborted is not attempted again on this instance.
            _isInitialized = true;
            BrandId = brandId;
            ProductId = productId;

            // The product is only checked for existence; when it is missing, the dictionaries stay
            // empty and later indexed lookups throw KeyNotFoundException.
            Maybe<BrandProduct> getProduct = _queryHandlerInvoker.InvokeAsync(new GetProductQuery(ExtendedBrand, productId, true)).Result;
            if (getProduct.HasNoValue)
            {
                return;
            }

            // targetColor is passed to the basepaint query; EnsurePastePricing calls Build with
            // null here.
            List<ProductBasepaint> productBasePaints = _queryHandlerInvoker.InvokeAsync(new FindProductBasepaintsQuery(ExtendedBrand, productId, targetColor)).Result;
            List<ProductColorant> productColorants = _queryHandlerInvoker.InvokeAsync(new FindProductColorantsQuery(ExtendedBrand, productId)).Result;
            List<BrandColorant> colorantNames = _queryHandlerInvoker.InvokeAsync(new FindBrandColorantsAsyncQuery(ExtendedBrand)).Result;

            // Constraints are loaded outside the try, so an exception there skips the Abort
            // cleanup in finally.
            LoadConstraints(productBasePaints, productColorants, colorantNames);

            try
            {
                // Basepaints without a KS row are skipped, so they get no standard, background or
                // absolute S, and nothing below creates a basepaint entry for them.
                foreach (ProductBasepaint productBasePaint in productBasePaints)
                {
                    ProductBasepaintKS pbpKS = productBasePaint.ProductBasepaintKS;
                    if (pbpKS == null)
                    {
                        continue;
                    }

                    // Gloss correction defaults to the stored value or NaN; when Gloss2014Units is
                    // present, the calculator result divided by 100 replaces it.
                    double glossCorrection = pbpKS.GlossCorrection ?? double.NaN;
                    if (pbpKS.Gloss2014Units != null)
                    {
                        double glosstc = 0;
                        Calculator calculator = new Calculator();
                        calculator.GetGlossCorrectionUsingGloss2014((double)pbpKS.Gloss2014Units, ref glosstc);
                        glossCorrection = glosstc / 100;
                    }

                    // The standard reuses the basepaint id and is named "PBP" plus the id, e.g.
                    // "PBP12".
                    _standards[productBasePaint.ProductBasepaintId] = new CaRMAPdbStandards(
                        productBasePaint.ProductBasepaintId,
                        string.Format("PBP{0}", productBasePaint.ProductBasepaintId),
                        pbpKS.SaundersonAlpha,
                        pbpKS.SaundersonK1,
                        pbpKS.SaundersonK2,
                        glossCorrection,
                        pbpKS.WetFilmThickness ?? double.NaN);

                    // Sixteen values cover 400 to 700 nm in 20 nm steps ((700 − 400) / 20 + 1 =
                    // 16); the Light columns feed reflectionBlack and the Dark columns feed
                    // reflectionWhite, as named here.
                    var reflectionBlack = new[]
                    {
                        pbpKS.Light400,
                        pbpKS.Light420,
                        pbpKS.Light440,
                        pbpKS.Light460,
                        pbpKS.Light480,
                        pbpKS.Light500,
                        pbpKS.Light520,
                        pbpKS.Light540,
                        pbpKS.Light560,
                        pbpKS.Light580,
                        pbpKS.Light600,
                        pbpKS.Light620,
                        pbpKS.Light640,
                        pbpKS.Light660,
                        pbpKS.Light680,
                        pbpKS.Light700
                    };

                    var reflectionWhite = new[]
                    {
                        pbpKS.Dark400,
                        pbpKS.Dark420,
                        pbpKS.Dark440,
                        pbpKS.Dark460,
                        pbpKS.Dark480,
                        pbpKS.Dark500,
                        pbpKS.Dark520,
                        pbpKS.Dark540,
                        pbpKS.Dark560,
                        pbpKS.Dark580,
                        pbpKS.Dark600,
                        pbpKS.Dark620,
                        pbpKS.Dark640,
                        pbpKS.Dark660,
                        pbpKS.Dark680,
                        pbpKS.Dark700
                    };

                    // The background pairs both reflectance arrays with the basepaint's standard;
                    // GetBackGrounds later reads them as LightReflectance and DarkReflectance.
                    _backgrounds[productBasePaint.ProductBasepaintId] = new CaRMAPdbBackgrounds(
                        _standards[productBasePaint.ProductBasepaintId],
                        reflectionBlack,
                        reflectionWhite,
                        400,
                        20,
                        700);

                    // Absolute S per wavelength; GetKS multiplies every K and S value by these at
                    // the same index.
                    _absoluteS[productBasePaint.ProductBasepaintId] = new[]
                    {
                        pbpKS.AbsS400,
                        pbpKS.AbsS420,
                        pbpKS.AbsS440,
                        pbpKS.AbsS460,
                        pbpKS.AbsS480,
                        pbpKS.AbsS500,
                        pbpKS.AbsS520,
                        pbpKS.AbsS540,
                        pbpKS.AbsS560,
                        pbpKS.AbsS580,
                        pbpKS.AbsS600,
                        pbpKS.AbsS620,
                        pbpKS.AbsS640,
                        pbpKS.AbsS660,
                        pbpKS.AbsS680,
                        pbpKS.AbsS700
                    };
                }

                // Names whose constraints are switched off; a colorant whose name is in either
                // list is left out of the pastes.
                var defectBasepaints = new List<string>();
                var defectColorants = new List<string>();

                if (_constraintsCollection != null)
                {
                    // Abort is checked per entry; returning here still runs the finally block,
                    // which clears everything.
                    foreach (IRecipeFilterConstraintOnColorant colorant in _constraintsCollection.ConstraintsOnColorant.Values)
                    {
                        if (Abort)
                        {
                            return;
                        }

                        if (!colorant.ApplyConstraint)
                        {
                            defectColorants.Add(colorant.ColorantName);
                        }
                    }
                }

                // Can sizes are derived from the basepaint constraints' can size names; with the
                // constraints built by LoadBasepaintConstraints every name is "1 L".
                var canSizes = new Dictionary<string, CaRMAPdbCanSizes>();
                int id = 1;

                if (_constraintsCollection != null)
                {
                    if (Abort)
                    {
                        return;
                    }

                    foreach (IRecipeFilterConstraintOnBasepaint basepaint in _constraintsCollection.ConstraintsOnBasepaint.Values)
                    {
                        if (basepaint.CanSizeName != null)
                        {
                            // "1 L" splits into "1" and "L", giving contents 1.0 and unit "L";
                            // names that do not split into two parts are ignored, and a
                            // non-numeric first part throws FormatException.
                            string[] values = basepaint.CanSizeName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (values.Length == 2)
                            {
                                var canSize = new CaRMAPdbCanSizes(
                                    id,
                                    double.Parse(values[0], CultureInfo.InvariantCulture.NumberFormat),
                                    values[1]);

                                // AddItem keeps the first can size for a key; the id counter
                                // advances after every parsed name.
                                AddItem(canSize, canSizes);
                                if (canSize.ID == id)
                                {
                                    id++;
                                }
                            }
                        }
                    }
                }

                // A basepaint entry is created only for a basepaint with KS data, an applied
                // constraint of the same name, an integer liter can size and both colorant limits.
                if (_constraintsCollection != null && _constraintsCollection.ConstraintsOnBasepaint.Count > 0)
                {
                    foreach (ProductBasepaint productBasePaint in productBasePaints)
                    {
                        ProductBasepaintKS pbpKS = productBasePaint.ProductBasepaintKS;
                        if (pbpKS == null)
                        {
                            continue;
                        }

                        foreach (IRecipeFilterConstraintOnBasepaint constraint in _constraintsCollection.ConstraintsOnBasepaint.Values)
                        {
                            // A switched-off constraint marks its basepaint name as defect no
                            // matter which product basepaint is being processed, and the name is
                            // listed once.
                            if (!constraint.ApplyConstraint)
                            {
                                if (!defectBasepaints.Contains(constraint.BasepaintName))
                                {
                                    defectBasepaints.Add(constraint.BasepaintName);
                                }

                                continue;
                            }

                            if (constraint.BasepaintName != productBasePaint.Name)
                            {
                                continue;
                            }

                            // Only whole-liter sizes qualify: "1 L" passes, while "0.5 L" or "1000
                            // ml" are skipped.
                            string[] values = constraint.CanSizeName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            int canSize;
                            if (values.Length != 2 || values[1] != "L" || !int.TryParse(values[0], out canSize))
                            {
                                continue;
                            }

                            // Both limits are needed because the basepaint entry stores them as
                            // plain numbers.
                            if (constraint.MinimumColorantAmountPerLiter == null || constraint.MaximumColorantAmountPerLiter == null)
                            {
                                continue;
                            }

                            // The standard exists because basepaints without KS data were skipped
                            // both here and in the first loop.
                            var standard = _standards[productBasePaint.ProductBasepaintId];

                            // Amount is ml of basepaint per liter of can, truncated: BaseAmount
                            // 0.95 in liters × 1000 / 1 L gives 950. Limits are converted to shots
                            // and rounded to three decimals; KS arrays are passed with 400, 16,
                            // 700.
                            var basepaint = new CaRMAPdbBasepaints(
                                standard,
                                productBasePaint.ProductBasepaintId,
                                productBasePaint.Name,
                                (int)(constraint.BasepaintUnits.GetAmountInLiter(constraint.BaseAmount.Value) * 1000 / canSize),
                                constraint.BasepaintPenalty,
                                Math.Round(constraint.ColorantUnits.GetAmountInShots(constraint.MinimumColorantAmountPerLiter.Value), 3),
                                Math.Round(constraint.ColorantUnits.GetAmountInShots(constraint.MaximumColorantAmountPerLiter.Value), 3),
                                0,
                                0,
                                0,
                                0,
                                Parameters.Optimizer.FcMaxRecipeColorants,
                                null,
                                new[]
                                {
                                    pbpKS.K400,
                                    pbpKS.K420,
                                    pbpKS.K440,
                                    pbpKS.K460,
                                    pbpKS.K480,
                                    pbpKS.K500,
                                    pbpKS.K520,
                                    pbpKS.K540,
                                    pbpKS.K560,
                                    pbpKS.K580,
                                    pbpKS.K600,
                                    pbpKS.K620,
                                    pbpKS.K640,
                                    pbpKS.K660,
                                    pbpKS.K680,
                                    pbpKS.K700
                                },
                                new[]
                                {
                                    pbpKS.S400,
                                    pbpKS.S420,
                                    pbpKS.S440,
                                    pbpKS.S460,
                                    pbpKS.S480,
                                    pbpKS.S500,
                                    pbpKS.S520,
                                    pbpKS.S540,
                                    pbpKS.S560,
                                    pbpKS.S580,
                                    pbpKS.S600,
                                    pbpKS.S620,
                                    pbpKS.S640,
                                    pbpKS.S660,
                                    pbpKS.S680,
                                    pbpKS.S700
                                },
                                400,
                                16,
                                700,
                                null);

                            // The first basepaint stored under a key wins; later ones with the
                            // same key are dropped.
                            AddItem(basepaint, _basepaints);
                        }
                    }
                }

                // Each product colorant becomes one paste unless its name is in a defect list.
                foreach (ProductColorant colorant in productColorants)
                {
                    string colorantName = colorantNames.Where(e => e.ColorantId == colorant.ColorantId).First().Name;

                    if (defectBasepaints.Contains(colorantName) || defectColorants.Contains(colorantName))
                    {
                        continue;
                    }

                    // Only KS rows for this product and colorant are used; each row carries the
                    // basepaint it was measured in.
                    var pbpKSs = colorant.ProductColorantKS.Where(e => e.ProductId == ProductId && e.ColorantId == colorant.ColorantId);
                    // Paste penalty comes from the colorant constraint of the same name, or 0 when
                    // there is none.
                    var paste = new CaRMAPdbPastes(string.Empty, colorant.ColorantId, colorantName, (_constraintsCollection != null && _constraintsCollection.ConstraintsOnColorant.ContainsKey(colorantName) ? _constraintsCollection.ConstraintsOnColorant[colorantName].ColorantPenalty : 0), 400, 20, 700, null);

                    foreach (ProductColorantKS pbpKS in pbpKSs)
                    {
                        var colorantKs = new[]
                        {
                            pbpKS.K400,
                            pbpKS.K420,
                            pbpKS.K440,
                            pbpKS.K460,
                            pbpKS.K480,
                            pbpKS.K500,
                            pbpKS.K520,
                            pbpKS.K540,
                            pbpKS.K560,
                            pbpKS.K580,
                            pbpKS.K600,
                            pbpKS.K620,
                            pbpKS.K640,
                            pbpKS.K660,
                            pbpKS.K680,
                            pbpKS.K700
                        };

                        var colorantS = new[]
                        {
                            pbpKS.S400,
                            pbpKS.S420,
                            pbpKS.S440,
                            pbpKS.S460,
                            pbpKS.S480,
                            pbpKS.S500,
                            pbpKS.S520,
                            pbpKS.S540,
                            pbpKS.S560,
                            pbpKS.S580,
                            pbpKS.S600,
                            pbpKS.S620,
                            pbpKS.S640,
                            pbpKS.S660,
                            pbpKS.S680,
                            pbpKS.S700
                        };

                        // Each KS row adds a per-basepaint K/S set; the standard is attached only
                        // when that basepaint has one, since basepaints without KS data have none.
                        paste.AddColorantKs(pbpKS.ProductBasepaintId, colorantKs, colorantS);
                        if (_standards.Keys.Contains(pbpKS.ProductBasepaintId))
                        {
                            paste.AddStandard(_standards[pbpKS.ProductBasepaintId]);
                        }

                        // DoNotDispense and Density come from the colorant itself, so every row
                        // assigns the same values.
                        paste.DoNotDispense = colorant.TintingSystemColorant.DoNotDispense;
                        paste.Density = colorant.TintingSystemColorant.Colorant.Density;
                    }

                    AddItem(paste, _pastes);
                }

                // Colorant prices are matched by paste id; pastes without a stored cost get no
                // price entry here and are filled by EnsurePastePricing.
                IList<ColorantsPrice> prices = _pricesService.GetColorantPrices();

                foreach (CaRMAPdbPastes paste in _pastes.Values)
                {
                    if (Abort)
                    {
                        return;
                    }

                    double cost = 0;
                    // The first price row for the paste is used; a null cost leaves the paste
                    // unpriced.
                    ColorantsPrice colorantsPrice = prices.Where(e => e.ColorantId == paste.ID).FirstOrDefault();
                    if (colorantsPrice != null && colorantsPrice.Cost.HasValue)
                    {
                        cost = colorantsPrice.Cost.Value;
                        AddItem(new CaRMAPdbColorants_Price(paste, cost), _colorantsPrice);
                    }
                }

                // Basepaint prices are looked up per basepaint and can size and scaled by can
                // contents, so a cost of 12 stays 12 for a 1 L can and would be 60 for 5 L.
                foreach (CaRMAPdbBasepaints basepaint in _basepaints.Values)
                {
                    if (Abort)
                    {
                        return;
                    }

                    foreach (CaRMAPdbCanSizes canSize in canSizes.Values)
                    {
                        BasepaintsPrice basepaintPrice = _pricesService.GetBasePaintPrice(ProductId, basepaint.ID, canSize.ID);

                        if (basepaintPrice != null && basepaintPrice.BasepaintCost != null)
                        {
                            var price = (double)basepaintPrice.BasepaintCost;
                            AddItem(new CaRMAPdbBasepaints_Price(basepaint, canSize, price * canSize.Contents), _basepaintsPrice);
                        }
                    }
                }

                // Every basepaint × paste pair gets one basepaint–paste constraint, which
                // CreatePpm later looks up for each paste with KS data in that basepaint.
                foreach (CaRMAPdbBasepaints basepaint in _basepaints.Values)
                {
                    if (Abort)
                    {
                        return;
                    }

                    foreach (CaRMAPdbPastes paste in _pastes.Values)
                    {
                        if (Abort)
                        {
                            return;
                        }

                        bool add = true;
                        double minAmount = 0;
                        double maxAmount = 0;

                        // A pair is refused only when its "basepaint#paste" combination entry is
                        // applied and not allowed; pairs without an entry are allowed.
                        string key = $"{basepaint.Name}#{paste.Name}";
                        if (_constraintsCollection != null)
                        {
                            if (_constraintsCollection.ConstraintsOnColorantCombination.ContainsKey(key))
                            {
                                IRecipeFilterConstraintOnColorantCombination combinationConstraints = _constraintsCollection.ConstraintsOnColorantCombination[key];
                                add = !combinationConstraints.ApplyConstraint || combinationConstraints.CombinationAllowed;
                            }
                        }

                        if (add)
                        {
                            // Amount limits are read only for allowed pairs from the
                            // "basepaint@paste" entry; a missing side becomes 0 shots, and
                            // CreatePpm treats a maximum of 0 as no own limit.
                            key = $"{basepaint.Name}@{paste.Name}";
                            if (_constraintsCollection != null)
                            {
                                if (_constraintsCollection.ConstraintsOnColorantAmounts.ContainsKey(key))
                                {
                                    IRecipeFilterConstraintOnColorantAmounts colorantAmountConstraint = _constraintsCollection.ConstraintsOnColorantAmounts[key];
                                    if (colorantAmountConstraint.ApplyConstraint)
                                    {
                                        minAmount = Math.Round(colorantAmountConstraint.ColorantUnits.GetAmountInShots(colorantAmountConstraint.MinimumColorantAmountPerLiter ?? 0), 3);
                                        maxAmount = Math.Round(colorantAmountConstraint.ColorantUnits.GetAmountInShots(colorantAmountConstraint.MaximumColorantAmountPerLiter ?? 0), 3);
                                    }
                                }
                            }
                        }

                        // The standard lookup cannot miss because basepaint entries are made only
                        // for basepaints with a standard.
                        AddItem(
                            new CaRMAPdbBP_PConstraints(
                                _standards[basepaint.ID],
                                basepaint,
                                paste,
                                add,
                                minAmount,
                                maxAmount),
                            _bppConstraints);
                    }
                }

                // Turns disallowed multi-colorant combinations into paste–paste constraints
                // grouped by basepaint name.
                if (_constraintsCollection != null && _constraintsCollection.ConstraintsOnColorantCombination.Count > 0)
                {
                    foreach (IRecipeFilterConstraintOnColorantCombination colorantCombination in _constraintsCollection.ConstraintsOnColorantCombination.Values)
                    {
                        if (Abort)
                        {
                            return;
                        }

                        // Entries that are not applied or are inhibited never produce a
                        // paste–paste constraint.
                        if (!colorantCombination.ApplyConstraint || colorantCombination.Inhibited)
                        {
                            continue;
                        }

                        // Processing goes on only for a disallowed combination that is either
                        // global ("*") or tied to a named basepaint with more than one colorant;
                        // everything else is skipped.
                        if ((colorantCombination.BasepaintName != "*" || colorantCombination.CombinationAllowed)
                            && (colorantCombination.BasepaintName.Equals("*") || colorantCombination.ColorantCount <= 1 || colorantCombination.CombinationAllowed))
                        {
                            continue;
                        }

                        // Names are resolved to pastes; an empty or unknown name gives null.
                        CaRMAPdbPastes colorantConstraint1 = GetPasteByName(colorantCombination.ColorantName1);
                        CaRMAPdbPastes colorantConstraint2 = GetPasteByName(colorantCombination.ColorantName2);
                        CaRMAPdbPastes colorantConstraint3 = GetPasteByName(colorantCombination.ColorantName3);
                        CaRMAPdbPastes colorantConstraint4 = GetPasteByName(colorantCombination.ColorantName4);
                        CaRMAPdbPastes colorantConstraint5 = GetPasteByName(colorantCombination.ColorantName5);
                        CaRMAPdbPastes colorantConstraint6 = GetPasteByName(colorantCombination.ColorantName6);

                        // A third to sixth colorant that is named but has no paste drops the whole
                        // combination, as does a missing first or second paste.
                        bool multicolorantCombiNotAllowed = colorantConstraint3 == null && !string.IsNullOrWhiteSpace(colorantCombination.ColorantName3)
                                        || colorantConstraint4 == null && !string.IsNullOrWhiteSpace(colorantCombination.ColorantName4)
                                        || colorantConstraint5 == null && !string.IsNullOrWhiteSpace(colorantCombination.ColorantName5)
                                        || colorantConstraint6 == null && !string.IsNullOrWhiteSpace(colorantCombination.ColorantName6);

                        if (colorantConstraint1 == null || colorantConstraint2 == null || multicolorantCombiNotAllowed)
                        {
                            continue;
                        }

                        var p1p2constraint = new CaRMAPdbP_PConstraints(colorantCombination.BasepaintName, colorantConstraint1, colorantConstraint2, colorantConstraint3, colorantConstraint4, colorantConstraint5, colorantConstraint6);
                        // The constraint is filed under the combination's basepaint name only when
                        // the new object reports the same name back.
                        if (p1p2constraint.BasepaintName.Equals(colorantCombination.BasepaintName))
                        {
                            FillPpConstraintsDict(p1p2constraint, colorantCombination.BasepaintName);
                        }
                    }

                    // After all entries are filed, the global "*" constraints are copied into
                    // every named basepaint's list, so IsValidRecipe needs to check only one list.
                    SetAllConstraintToBasepaintPPConstraints();
                }
            }
            finally
            {
                // Every early return on Abort passes through here, and the collections are cleared
                // so no partly built data remains.
                if (Abort)
                {
                    ClearAll();
                }
            }
        }

        /// <summary>
        /// Gets the basepaint by name.
        /// </summary>
        /// <param name="basepaintName">
        /// Name of the basepaint.
        /// </param>
        /// <returns>
        /// basepaints.
        /// </returns>
        public CaRMAPdbBasepaints GetBasepaintByName(string basepaintName)
        {
            // Null or blank names and unknown names both give null.
            if (!string.IsNullOrWhiteSpace(basepaintName))
            {
                return !_basepaints.ContainsKey(basepaintName) ? null : _basepaints[basepaintName];
            }

            return null;
        }

        /// <summary>
        /// Gets the paste by name.
        /// </summary>
        /// <param name="pasteName">
        /// Name of the paste.
        /// </param>
        /// <returns>
        /// pastes.
        /// </returns>
        public CaRMAPdbPastes GetPasteByName(string pasteName)
        {
            // Same contract as GetBasepaintByName: blank or unknown names give null.
            if (string.IsNullOrWhiteSpace(pasteName))
            {
                return null;
            }

            return !_pastes.ContainsKey(pasteName) ? null : _pastes[pasteName];
        }

        /// <summary>
        /// Adds the item.
        /// </summary>
        /// <typeparam name="T">
        /// </typeparam>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <param name="collection">
        /// The collection.
        /// </param>
        private void AddItem<T>(T item, Dictionary<string, T> collection) where T : CaRMAPdbItem
        {
            // Keeps the first item stored under a key and silently drops later ones, which is how
            // duplicate basepaints, pastes, prices and constraints are ignored.
            if (!collection.ContainsKey(item.Key))
            {
                collection.Add(item.Key, item);
            }
        }

        /// <summary>
        /// Gets paste with the given ID.
        /// </summary>
        /// <param name="pasteId">
        /// The paste id.
        /// </param>
        /// <returns>
        /// paste.
        /// </returns>
        private CaRMAPdbPastes GetPasteById(int pasteId)
        {
            // Linear scan by id over the pastes; null when none matches.
            return _pastes.Values.FirstOrDefault(x => x.ID == pasteId);
        }

        /// <summary>
        /// Gets the gloss correction.
        /// </summary>
        /// <param name="basepaintId">
        /// The basepaint id.
        /// </param>
        /// <returns>
        /// gloss correction.
        /// </returns>
        public double GetGlossCorrection(int basepaintId)
        {
            // basepaintId is not used; the result is GlossCorrection(), which returns 0.
            return GlossCorrection();
        }

        /// <summary>
        /// Gets the gloss correction not reset.
        /// </summary>
        /// <param name="basepaintId">
        /// The basepaint id.
        /// </param>
        /// <returns>
        /// gloss correction.
        /// </returns>
        public double GetGlossCorrectionNotReset(int basepaintId)
        {
            // Returns the stored correction, which may be NaN; an id without a standard throws
            // KeyNotFoundException.
            return _standards[basepaintId].GlossCorrection;
        }

        /// <summary>
        /// Gets the saunderson k 1.
        /// </summary>
        /// <param name="basepaintId">
        /// The basepaint id.
        /// </param>
        /// <returns>
        /// </returns>
        public double GetSaundersonK1(int basepaintId)
        {
            // Reads the standard built for the basepaint; ids of basepaints without KS data throw
            // KeyNotFoundException.
            return _standards[basepaintId].SaundersonK1;
        }

        /// <summary>
        /// Gets the saunderson k 2.
        /// </summary>
        /// <param name="basepaintId">
        /// The basepaint id.
        /// </param>
        /// <returns>
        /// </returns>
        public double GetSaundersonK2(int basepaintId)
        {
            return _standards[basepaintId].SaundersonK2;
        }

        /// <summary>
        /// Gets the saunderson alpha.
        /// </summary>
        /// <param name="basepaintId">
        /// The basepaint id.
        /// </param>
        /// <returns>
        /// </returns>
        public double GetSaundersonAlpha(int basepaintId)
        {
            // Alpha reduced by gloss correction over K1, e.g. alpha 1.0, correction 0.01, K1 0.04
            // gives 1.0 − 0.25 = 0.75; a NaN correction makes the result NaN. CreatePpm uses this
            // for every colorant.
            return _standards[basepaintId].SaundersonAlpha - (_standards[basepaintId].GlossCorrection / _standards[basepaintId].SaundersonK1);
        }

        /// <summary>
        /// get original saunderson alpha
        /// </summary>
        /// <param name="basepaintId">
        /// The basepaint id.
        /// </param>
        /// <returns>
        /// saunderson alpha.
        /// </returns>
        public double GetOriginalSaundersonAlpha(int basepaintId)
        {
            // Alpha as stored, without the gloss-correction term applied in GetSaundersonAlpha.
            return _standards[basepaintId].SaundersonAlpha;
        }

        /// <summary>
        /// Gets the film thickness.
        /// </summary>
        /// <param name="basepaintId">
        /// The basepaint id.
        /// </param>
        /// <returns>
        /// </returns>
        public int GetFilmThickness(int basepaintId)
        {
            // The cast drops the fraction, e.g. 75.9 becomes 75.
            return (int)_standards[basepaintId].FilmThickness;
        }

        /// <summary>
        /// Gets a value indicating whether should disable constraints.
        /// </summary>
        public bool ShouldDisableConstraints
        {
            get
            {
                // Constraints are never reported as disabled through this property; the flag set
                // by Connect is the separate DisableConstraints.
                return false;
            }
        }

        /// <summary>
        /// Gets the back grounds.
        /// </summary>
        /// <param name="basePaintID">
        /// The base paint id.
        /// </param>
        /// <returns>
        /// The <see cref="ReflectionsInfo[]"/>.
        /// </returns>
        public ReflectionsInfo[] GetBackGrounds(int basePaintID)
        {
            // Index 0 holds the light reflectance and index 1 the dark; both use 16 values from
            // 400 nm in 20 nm steps, and an id without a background throws KeyNotFoundException.
            return new[]
            {
                new ReflectionsInfo(400, 20, 16, _backgrounds[basePaintID].LightReflectance.ToArray(), 0, false),
                new ReflectionsInfo(400, 20, 16, _backgrounds[basePaintID].DarkReflectance.ToArray(), 0, false)
            };
        }

        /// <summary>
        /// Gets the base paint ID.
        /// </summary>
        /// <param name="basepaintName">
        /// Name of the basepaint.
        /// </param>
        /// <returns>
        /// basepaint ID.
        /// </returns>
        public int GetBasePaintID(string basepaintName)
        {
            // -1 signals a null or unknown name.
            if (basepaintName == null || !_basepaints.ContainsKey(basepaintName))
            {
                return -1;
            }

            return _basepaints[basepaintName].ID;
        }

        /// <summary>
        /// Gets the base paint i ds.
        /// </summary>
        /// <returns>
        /// basepaint i ds.
        /// </returns>
        public int[] GetBasePaintIDs()
        {
            // Ids are collected in dictionary order, and duplicates are kept once.
            var result = new List<int>();

            foreach (CaRMAPdbBasepaints basepaint in _basepaints.Values)
            {
                if (!result.Contains(basepaint.ID))
                {
                    result.Add(basepaint.ID);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Gets the name of the base paint.
        /// </summary>
        /// <param name="basepaintId">
        /// The basepaint id.
        /// </param>
        /// <returns>
        /// </returns>
        public string GetBasePaintName(int basepaintId)
        {
            // Empty string when no basepaint has the id; IsValidRecipe relies on this to fall back
            // to the "*" constraints.
            CaRMAPdbBasepaints result = _basepaints.Values.FirstOrDefault(x => x.ID == basepaintId);

            return result == null ? string.Empty : result.Name;
        }

        /// <summary>
        /// Gets or sets the brand id.
        /// </summary>
        public int BrandId { get; set; }

        /// <summary>
        /// The connect.
        /// </summary>
        /// <param name="disableConstraints">
        /// The is master.
        /// </param>
        public void Connect(bool disableConstraints)
        {
            // Only stores the flag, which CreatePpm reads; once GetProduct has cached the product,
            // changing it does not affect the cached physical models.
            DisableConstraints = disableConstraints;
        }

        /// <summary>
        /// Gets or sets a value indicating whether disable constraints.
        /// </summary>
        public bool DisableConstraints { get; private set; }

        /// <summary>
        /// Gets the driver assembly.
        /// </summary>
        public string DriverAssembly
        {
            get
            {
                // Reports the full name of the assembly containing this class.
                return Assembly.GetExecutingAssembly().FullName;
            }
        }

        /// <summary>
        /// Gets the basepaint DQ Penalty.
        /// </summary>
        /// <param name="basepaintId">
        /// The base paint id.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        public double GetBasepaintDqPenalty(int basepaintId)
        {
            // First basepaint with the id, or 0 penalty when none matches.
            CaRMAPdbBasepaints basepaintDataRow = _basepaints.Values.FirstOrDefault(x => x.ID == basepaintId);
            return basepaintDataRow == null ? 0 : basepaintDataRow.BasepaintPenalty;
        }

        /// <summary>
        /// Gets the paste DQ Penalty.
        /// </summary>
        /// <param name="pasteId">
        /// The paste id.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        public double GetPasteDqPenalty(int pasteId)
        {
            // First paste with the id, or 0 penalty when none matches.
            CaRMAPdbPastes pasteRow = _pastes.Values.FirstOrDefault(x => x.ID == pasteId);
            return pasteRow == null ? 0 : pasteRow.PastePenalty;
        }

        /// <summary>
        /// Gets the dark background.
        /// </summary>
        /// <param name="basePaintId">
        /// The base paint id.
        /// </param>
        /// <returns>
        /// The <see cref="double[]"/>.
        /// </returns>
        public double[] GetDarkBackground(int basePaintId)
        {
            // Index 1 of GetBackGrounds is the dark reflectance.
            return GetBackGrounds(basePaintId)[1].Reflection;
        }

        /// <summary>
        /// Gets the s abs.
        /// </summary>
        /// <param name="basePaintId">
        /// The base paint id.
        /// </param>
        /// <returns>
        /// The <see cref="double[]"/>.
        /// </returns>
        public double[] GetSabs(int basePaintId)
        {
            // Throws KeyNotFoundException for basepaints without KS data, and
            // NullReferenceException after ClearAll has set the dictionary to null.
            return _absoluteS[basePaintId];
        }

        /// <summary>
        /// Gets the ks.
        /// </summary>
        /// <param name="basePaintId">
        /// The base paint id.
        /// </param>
        /// <returns>
        /// The <see cref="KSData"/>.
        /// </returns>
        public KSData GetKS(int basePaintId)
        {
            // Locking the cache serializes computation so each basepaint's data is built once; the
            // final read happens after the lock is released.
            lock (_cachedKS)
            {
                if (_cachedKS.ContainsKey(basePaintId))
                {
                    return _cachedKS[basePaintId];
                }

                // Ensures the product and its physical models exist, built from BrandId and
                // ProductId on first use.
                GetProduct(BrandId, ProductId);
                var ksdata = new KSData();

                // handle volumic
                ksdata.Add(IngredientType.Volumic, new Dictionary<int, Dictionary<KSType, double[]>>());

                // handle surfacic
                ksdata.Add(IngredientType.Surfacic, new Dictionary<int, Dictionary<KSType, double[]>>());

                // Throws when the product has no physical model for the basepaint, e.g. if
                // GetProduct ran before Build filled the basepaints.
                PhysicalModel pm = _cachedProduct.PhysicalModels[basePaintId];
                double[] s = _absoluteS[basePaintId];

                // Basepaint colorants go under Volumic; each K and S is multiplied by absolute S
                // at the same wavelength, e.g. K 0.2 × S 5 gives 1.0. The colorant arrays must be
                // at least as long as s.
                foreach (PhysicalColorant pc in pm.BaseColorants.Values)
                {
                    var kvalues = new double[s.Length];
                    var svalues = new double[s.Length];
                    for (int j = 0; j < s.Length; j++)
                    {
                        kvalues[j] = pc.KValues[j] * s[j];
                        svalues[j] = pc.SValues[j] * s[j];
                    }

                    var ksvalues = new Dictionary<KSType, double[]>
                    {
                        { KSType.KS_K, kvalues },
                        { KSType.KS_S, svalues }
                    };

                    ksdata[IngredientType.Volumic].Add(pc.ID, ksvalues);
                }

                // Paste colorants go under Surfacic, scaled by the same absolute S array.
                foreach (PhysicalColorant pc in pm.PasteColorants.Values)
                {
                    var kvalues = new double[s.Length];
                    var svalues = new double[s.Length];
                    for (int j = 0; j < s.Length; j++)
                    {
                        kvalues[j] = pc.KValues[j] * s[j];
                        svalues[j] = pc.SValues[j] * s[j];
                    }

                    var ksvalues = new Dictionary<KSType, double[]>
                    {
                        { KSType.KS_K, kvalues },
                        { KSType.KS_S, svalues }
                    };

                    ksdata[IngredientType.Surfacic].Add(pc.ID, ksvalues);
                }

                // Cached per basepaint, so later calls return the same KSData object.
                _cachedKS.Add(basePaintId, ksdata);
            }

            return _cachedKS[basePaintId];
        }

        /// <summary>
        /// Gets the light background.
        /// </summary>
        /// <param name="basePaintId">
        /// The base paint id.
        /// </param>
        /// <returns>
        /// The <see cref="double[]"/>.
        /// </returns>
        public double[] GetLightBackground(int basePaintId)
        {
            return GetBackGrounds(basePaintId)[0].Reflection;
        }

        /// <summary>
        /// Gets Gloss level correction.
        /// </summary>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        public double GlossCorrection()
        {
            // Gloss correction is always 0 here, whatever the stored standards hold.
            return 0;
        }

        /// <summary>
        /// The is valid recipe.
        /// </summary>
        /// <param name="recipe">
        /// The recipe.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool IsValidRecipe(IRecipe recipe)
        {
            // Recipes with zero or one paste are always valid, since paste–paste constraints
            // involve at least two pastes.
            bool isValidReceipt = true;

            if (recipe.Pastes.Count > 1)
            {
                List<CaRMAPdbP_PConstraints> constraintsForPastes = null;
                // Writes the resolved basepaint name back into the recipe as a side effect.
                recipe.BasePaintName = GetBasePaintName(recipe.BasePaintID);

                // The basepaint's own list already includes the global entries after Build; the
                // "*" list is used only when the basepaint has no list of its own.
                if (!string.IsNullOrWhiteSpace(recipe.BasePaintName) && _dictppConstraints.ContainsKey(recipe.BasePaintName))
                {
                    constraintsForPastes = _dictppConstraints[recipe.BasePaintName];
                }
                else if (_dictppConstraints.ContainsKey("*"))
                {
                    constraintsForPastes = _dictppConstraints["*"];
                }

                if (constraintsForPastes != null)
                {
                    var pasteIdsRecipe = new List<int>();
                    for (int i = 0; i < recipe.Pastes.Count; i++)
                    {
                        IPasteInfo paste = recipe.Pastes[i];
                        pasteIdsRecipe.Add(paste.ID);
                    }

                    pasteIdsRecipe.Sort();

                    // The recipe's paste ids are checked against every constraint in the chosen
                    // list.
                    isValidReceipt = CheckValues(pasteIdsRecipe, constraintsForPastes);
                }
            }

            return isValidReceipt;
        }

        /// <summary>
        /// A recipe is invalid as soon as one constraint's paste ids all appear in it. Constraint
        /// {3, 7} rejects recipe {1, 3, 7}, but not recipe {3, 5}, where only one of its two ids
        /// matches.
        /// </summary>
        private bool CheckValues(List<int> pasteIdsRecipe, IEnumerable<CaRMAPdbP_PConstraints> values)
        {
            bool isValidReceipt = true;
            foreach (CaRMAPdbP_PConstraints paste_pasteConstraint in values)
            {
                // only compare if the constraint has no more pastes than the recipe.
                if (paste_pasteConstraint.PasteIds.Length <= pasteIdsRecipe.Count)
                {
                    int numberOfIndicesEqual = 0;
                    foreach (int id in paste_pasteConstraint.PasteIds)
                    {
                        if (pasteIdsRecipe.Contains(id))
                        {
                            numberOfIndicesEqual++;
                        }
                    }

                    // All of the constraint's pastes are present, so the forbidden combination is
                    // in the recipe and the search stops.
                    if (numberOfIndicesEqual == paste_pasteConstraint.PasteIds.Length)
                    {
                        isValidReceipt = false;
                        break;
                    }
                }
            }

            return isValidReceipt;
        }

        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        public IAcropolisParameters Parameters { get; set; }

        /// <summary>
        /// Gets the paste ID.
        /// </summary>
        /// <param name="pasteName">
        /// Name of the paste.
        /// </param>
        /// <returns>
        /// paste ID.
        /// </returns>
        public int GetPasteID(string pasteName)
        {
            // -1 signals a null or unknown name.
            if (pasteName == null || !_pastes.ContainsKey(pasteName))
            {
                return -1;
            }

            return _pastes[pasteName].ID;
        }

        /// <summary>
        /// Gets the paste ids.
        /// </summary>
        /// <returns>
        /// paste ids.
        /// </returns>
        public int[] GetPasteIds()
        {
            // Paste ids in dictionary order, each kept once.
            var result = new List<int>();

            foreach (CaRMAPdbPastes paste in _pastes.Values)
            {
                if (!result.Contains(paste.ID))
                {
                    result.Add(paste.ID);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Gets the name of the paste.
        /// </summary>
        /// <param name="pasteId">
        /// The paste id.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetPasteName(int pasteId)
        {
            // Empty string when no paste has the id.
            CaRMAPdbPastes result = _pastes.Values.FirstOrDefault(x => x.ID == pasteId);

            return result == null ? string.Empty : result.Name;
        }

        /// <summary>
        /// Gets or sets ProductId.
        /// </summary>
        public int ProductId { get; set; }

        /// <summary>
        /// Gets the physical model.
        /// </summary>
        /// <param name="brandId">
        /// The brand id.
        /// </param>
        /// <param name="productId">
        /// The product id.
        /// </param>
        /// <param name="basePaintId">
        /// The base paint id.
        /// </param>
        /// <returns>
        /// The <see cref="PhysicalModel"/>.
        /// </returns>
        public PhysicalModel GetPhysicalModel(int brandId, int productId, int basePaintId)
        {
            // Builds the product on first use; brandId and productId only affect the product's
            // name at that point.
            GetProduct(brandId, productId);

            // Null when the basepaint has no physical model.
            if (_cachedProduct.PhysicalModels.ContainsKey(basePaintId))
            {
                return _cachedProduct.PhysicalModels[basePaintId];
            }

            return null;
        }

        /// <summary>
        /// Gets the product.
        /// </summary>
        /// <param name="brandId">
        /// The brand id.
        /// </param>
        /// <param name="productId">
        /// The product id.
        /// </param>
        /// <returns>
        /// The <see cref="Product"/>.
        /// </returns>
        public Product GetProduct(int brandId, int productId)
        {
            // Double-checked locking: the fast path skips the lock once cached, and the second
            // check stops two threads from building twice. The product reflects _basepaints and
            // _pastes at first call, so calling it before Build caches an empty product.
            if (_cachedProduct != null)
            {
                return _cachedProduct;
            }

            lock (_lockPdb)
            {
                if (_cachedProduct != null)
                {
                    return _cachedProduct;
                }

                // The product name is brand id and product id joined by '@', e.g. "3@17".
                var product = new Product(string.Format("{0}@{1}", brandId, productId));

                foreach (CaRMAPdbBasepaints basepaint in _basepaints.Values)
                {
                    // Basepaints are registered with type "BP" and pastes with type "P", each
                    // under its name and id.
                    product.Colorants.Add(basepaint.Name, "BP", basepaint.ID);
                }

                foreach (CaRMAPdbPastes paste in _pastes.Values)
                {
                    product.Colorants.Add(paste.Name, "P", paste.ID);
                }

                foreach (CaRMAPdbBasepaints basepaint in _basepaints.Values)
                {
                    // One physical model per basepaint entry, built by CreatePpm.
                    PhysicalModel ppm = CreatePpm(basepaint.ID, basepaint.Name);

                    product.PhysicalModels.Add(ppm);
                }

                _cachedProduct = product;
            }

            return _cachedProduct;
        }

        /// <summary>
        /// The is product complete.
        /// </summary>
        /// <param name="brandId">
        /// The brand id.
        /// </param>
        /// <param name="productId">
        /// The product id.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool IsProductComplete(int brandId, int productId)
        {
            // Always true; the call only forces the product to be built and cached.
            GetProduct(brandId, productId);
            return true;
        }

        /// <summary>
        /// Gets the version info.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetVersionInfo()
        {
            // Fixed version string.
            return "CaRMAPdb";
        }

        /// <summary>
        /// Creates the ppm.
        /// </summary>
        /// <param name="basePaintId">
        /// The base paint id.
        /// </param>
        /// <param name="basePaintName">
        /// The base paint name.
        /// </param>
        /// <returns>
        /// The <see cref="PhysicalModel"/>.
        /// </returns>
        private PhysicalModel CreatePpm(int basePaintId, string basePaintName)
        {
            // Model named "BP_" plus the basepaint name; the model keeps the uncorrected alpha,
            // while its colorants get the gloss-corrected alpha.
            var pm = new PhysicalModel(string.Format("BP_{0}", basePaintName), basePaintName, basePaintId);

            pm.SaundersonK1s = _standards[basePaintId].SaundersonK1;
            pm.SaundersonK2s = _standards[basePaintId].SaundersonK2;
            pm.SaundersonAlphas = _standards[basePaintId].SaundersonAlpha;

            // A basepaint name without an entry yields a model with no colorants.
            if (basePaintName != null && _basepaints.ContainsKey(basePaintName))
            {
                CaRMAPdbBasepaints db_Basepaint = _basepaints[basePaintName];

                var colorant = new Colerant(basePaintName, "BP", basePaintId);

                colorant.KValues = db_Basepaint.KValues;
                colorant.SValues = db_Basepaint.SValues;

                // The basepaint's colorant limits are converted from Mixman units into ml.
                double maxAmount = MmShots.ConvertAmount(db_Basepaint.MaxAmount, MlShots);
                double minAmount = MmShots.ConvertAmount(db_Basepaint.MinAmount, MlShots);

                // Base share of the mix at each limit: Amount 950 ml with max 50 ml gives 950 /
                // 1000 = 0.95, and min 10 ml gives 950 / 960 ≈ 0.9896; the max-based share is
                // passed first.
                double maxcolorantdosageOfBasepaintOnly = db_Basepaint.Amount / (db_Basepaint.Amount + maxAmount);
                double mincolorantdosageOfBasepaintOnly = db_Basepaint.Amount / (db_Basepaint.Amount + minAmount);

                pm.BaseColorants[colorant.ID] = new PhysicalColorant(colorant, maxcolorantdosageOfBasepaintOnly, mincolorantdosageOfBasepaintOnly);
                pm.BaseAmount_mls = db_Basepaint.Amount;

                // The basepaint colorant was just stored under the basepaint's id, so this reads
                // it back to set its amounts and Saunderson values.
                PhysicalColorant pc = pm.BaseColorants[basePaintId];
                pc.BaseAmount_ml = db_Basepaint.Amount;
                pc.Minpaste_ml = minAmount;
                pc.Maxpaste_ml = maxAmount;

                pc.SaundersonAlpha = GetSaundersonAlpha(basePaintId);
                pc.SaundersonK1 = _standards[basePaintId].SaundersonK1;
                pc.SaundersonK2 = _standards[basePaintId].SaundersonK2;

                // Only pastes with K/S data measured in this basepaint take part in its model.
                var colorants = _pastes.Values.Where(
                    p => p.ProductColorantKsSets.FirstOrDefault(pck => pck.ProductBasepaintId == basePaintId) != null);

                foreach (CaRMAPdbPastes paste in colorants)
                {
                    string key = string.Format("{0} {1}", basePaintId, paste.ID);
                    // The basepaint–paste constraint is read by the key "basepaint id, space,
                    // paste id"; a missing key throws KeyNotFoundException.
                    CaRMAPdbBP_PConstraints constraint = _bppConstraints[key];

                    // Disallowed pairs are dropped unless constraints are disabled through
                    // Connect(true).
                    if (!constraint.Allowed && !DisableConstraints)
                    {
                        continue;
                    }

                    colorant = new Colerant(paste.Name, "P", paste.ID);

                    // K and S come from the paste's set for this basepaint; the filter above
                    // guarantees one exists.
                    colorant.KValues = paste.ProductColorantKsSets.First(pck => pck.ProductBasepaintId == basePaintId).KValues;
                    colorant.SValues = paste.ProductColorantKsSets.First(pck => pck.ProductBasepaintId == basePaintId).SValues;

                    // Disabling constraints forces the minimum to 0; a maximum of 0 means no limit
                    // of its own, so the basepaint's maximum colorant amount is used instead.
                    double paste_min_amount = DisableConstraints ? 0 : MmShots.ConvertAmount(constraint.MinAmount, MlShots);
                    double paste_max_amount = MmShots.ConvertAmount(constraint.MaxAmount, MlShots);
                    if (paste_max_amount == 0)
                    {
                        paste_max_amount = maxAmount;
                    }

                    // Dosage bounds span the widest range: base 950, basepaint limits 10 and 50,
                    // paste limits 5 and 30 give 5 / 1000 = 0.005 and 30 / 960 ≈ 0.03125.
                    pm.PasteColorants[colorant.ID] = new PhysicalColorant(
                        colorant,
                        paste_min_amount / (db_Basepaint.Amount + maxAmount),
                        paste_max_amount / (db_Basepaint.Amount + minAmount));

                    pm.PasteColorants[colorant.ID].Minpaste_ml = paste_min_amount;
                    pm.PasteColorants[colorant.ID].Maxpaste_ml = paste_max_amount;
                    pm.PasteColorants[colorant.ID].SaundersonAlpha = GetSaundersonAlpha(basePaintId);
                    pm.PasteColorants[colorant.ID].SaundersonK1 = _standards[basePaintId].SaundersonK1;
                    pm.PasteColorants[colorant.ID].SaundersonK2 = _standards[basePaintId].SaundersonK2;
                }
            }

            return pm;
        }

        /// <summary>
        /// Calculates a cost for the basepaint; min = 0, max = 1
        /// The calculation is: (currentprice - lowestprice) / (highestprice - lowestprice)
        /// or average / highest price if the price extremes are equal
        /// </summary>
        /// <param name="recipe">
        /// The recipe.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        public double BasePaintPrice(IRecipe recipe)
        {
            // Summaries are filled on first use. With low 10, high 20 and average 15 the result is
            // 0.5; with equal extremes of 12 it becomes average / high = 1. The recipe does not
            // affect the result.
            GetBasepaintPricingInfo();
            return (_highestBasepaintPricePerLiter - _lowestBasepaintPricePerLiter).IsNearZero()
                ? _averageBasepaintPricePerLiter / _highestBasepaintPricePerLiter
                : (_averageBasepaintPricePerLiter - _lowestBasepaintPricePerLiter) / (_highestBasepaintPricePerLiter - _lowestBasepaintPricePerLiter);
        }

        /// <summary>
        /// Gets the colors.
        /// </summary>
        public List<IColorCollectionInfo> Colors
        {
            get
            {
                // No color collection is provided; the list is always empty.
                return new List<IColorCollectionInfo>();
            }
        }

        /// <summary>
        /// The connect.
        /// </summary>
        public void Connect()
        {
            // Fills both price summaries; each is filled only while empty, so the first call fixes
            // them for this instance.
            GetPastesPricingInfo();
            GetBasepaintPricingInfo();
        }

        /// <summary>
        /// Gets or sets a value indicating whether disable constraints.
        /// </summary>
        bool IRecipeDatabase.DisableConstraints
        {
            // Exposes the flag set by Connect(bool).
            get
            {
                return DisableConstraints;
            }

            set
            {
                // The flag can only be changed through Connect(bool); setting it through the
                // interface throws.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The ensure paste pricing.
        /// </summary>
        /// <param name="pasteIds">
        /// The paste ids.
        /// </param>
        /// <param name="defaultPrice">
        /// The default price.
        /// </param>
        public void EnsurePastePricing(int[] pasteIds, double defaultPrice)
        {
            // Build returns at once if it already ran; otherwise it builds without a target color.
            Build(BrandId, ProductId, null);
            lock (_priceLock)
            {
                int count = 0;
                double total = 0;
                double cost = 0;
                // Costs are looked up by the invariant string form of the paste id; only positive
                // costs are counted toward the average.
                foreach (int pasteId in pasteIds)
                {
                    // little hack to make sure we have all NIRs!!
                    if (!_colorantsPrice.ContainsKey(pasteId.ToString(CultureInfo.InvariantCulture)))
                    {
                        cost = 0;
                        CaRMAPdbPastes paste = GetPasteById(pasteId);
                        // A paste id with no paste gets no price entry and simply counts as
                        // unpriced.
                        if (paste != null)
                        {
                            var cprice = new CaRMAPdbColorants_Price(paste, 0);
                            _colorantsPrice.Add(cprice.Key, cprice);
                        }
                    }
                    else
                    {
                        cost = _colorantsPrice[pasteId.ToString(CultureInfo.InvariantCulture)].Cost;
                    }

                    if (cost > 0)
                    {
                        total = total + cost;
                        count++;
                    }
                }

                // A zero default price is replaced by 30.
                if (defaultPrice.IsNearZero())
                {
                    defaultPrice = 30;
                }

                // When none of the requested pastes has a positive cost, every price entry,
                // requested or not, is set to the default.
                if (count == 0)
                {
                    foreach (CaRMAPdbColorants_Price cprice in _colorantsPrice.Values)
                    {
                        cprice.Cost = defaultPrice;
                    }
                }
                else if (count != pasteIds.Length)
                {
                    // count is positive in this branch, so the average is always a real division;
                    // the default is used only if it comes out non-positive.
                    double avAmount = count > 0 ? (total / count) : 0;
                    if (avAmount <= 0)
                    {
                        avAmount = defaultPrice;
                    }

                    foreach (CaRMAPdbColorants_Price cprice in _colorantsPrice.Values)
                    {
                        if (cprice.Cost <= 0)
                        {
                            cprice.Cost = avAmount;
                        }
                    }
                }

                // The summary is copied only when it is empty, so if PricingData or Connect
                // already filled it, the new costs are not reflected there.
                GetPastesPricingInfo();
            }
        }

        /// <summary>
        /// The find colors.
        /// </summary>
        /// <param name="L">
        /// The l.
        /// </param>
        /// <param name="a">
        /// The a.
        /// </param>
        /// <param name="b">
        /// The b.
        /// </param>
        /// <param name="deltas">
        /// The deltas.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int FindColors(double L, double a, double b, double[] deltas)
        {
            // Color lookup is not provided by this database; it always reports 0 matches.
            return 0;
        }

        /// <summary>
        /// The find recipes.
        /// </summary>
        /// <param name="L">
        /// The l.
        /// </param>
        /// <param name="a">
        /// The a.
        /// </param>
        /// <param name="b">
        /// The b.
        /// </param>
        /// <param name="deltas">
        /// The deltas.
        /// </param>
        /// <param name="hint">
        /// The hint.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int FindRecipes(double L, double a, double b, double[] deltas, RecipeRetrievalHints hint)
        {
            // Recipe lookup is not provided either; always 0.
            return 0;
        }

        /// <summary>
        /// Gets the pricing data.
        /// </summary>
        public Dictionary<int, double> PricingData
        {
            get
            {
                // Fills the paste price summary on first access and returns the shared dictionary
                // itself.
                GetPastesPricingInfo();
                return _pricingInfo;
            }
        }

        /// <summary>
        /// Gets the recipes.
        /// </summary>
        public List<IRecipe> Recipes
        {
            get
            {
                // No stored recipes; always an empty list.
                return new List<IRecipe>();
            }
        }

        /// <summary>
        /// The get recipes cost.
        /// </summary>
        private void GetBasepaintPricingInfo()
        {
            // Computed once while the summary is empty. Prices of one basepaint must be adjacent,
            // since a new per-basepaint dictionary is added whenever the id changes, and a
            // basepaint reappearing later would make Add throw for a duplicate key.
            lock (_priceLock)
            {
                if (_basepaintPricingInfo.Count == 0)
                {
                    int count = 0;
                    double total = 0;
                    int previousBasepaintId = -1;
                    var dict = new Dictionary<int, double>();
                    foreach (CaRMAPdbBasepaints_Price price in _basepaintsPrice.Values)
                    {
                        int baseId = price.BasepaintID;
                        if (baseId != previousBasepaintId)
                        {
                            dict = new Dictionary<int, double>();
                            _basepaintPricingInfo.Add(baseId, dict);
                            previousBasepaintId = baseId;
                        }

                        // Zero prices are skipped, though their basepaint still gets an entry,
                        // possibly empty.
                        if (price.CostPerLiter == 0)
                        {
                            continue;
                        }

                        dict.Add(price.CansizeId, price.CostPerLiter);

                        count++;
                        total = total + price.CostPerLiter;
                        // The first counted price seeds the lowest, and the highest grows from its
                        // starting value of 0.
                        if (count == 1 || price.CostPerLiter < _lowestBasepaintPricePerLiter)
                        {
                            _lowestBasepaintPricePerLiter = price.CostPerLiter;
                        }

                        if (price.CostPerLiter > _highestBasepaintPricePerLiter)
                        {
                            _highestBasepaintPricePerLiter = price.CostPerLiter;
                        }
                    }

                    // With no priced entries, 0 / 0 gives NaN, so lowest, highest and average all
                    // fall back to Parameters.Database.DefaultBasepaintCost, e.g. 8, 8 and 8.
                    _averageBasepaintPricePerLiter = total / count;
                    if (_averageBasepaintPricePerLiter == 0 || double.IsNaN(_averageBasepaintPricePerLiter))
                    {
                        _lowestBasepaintPricePerLiter = Parameters.Database.DefaultBasepaintCost;
                        _highestBasepaintPricePerLiter = _lowestBasepaintPricePerLiter;
                        _averageBasepaintPricePerLiter = _lowestBasepaintPricePerLiter;
                    }
                }
            }
        }

        private void GetPastesPricingInfo()
        {
            lock (_priceLock)
            {
                // Copied once from the colorant prices, keyed by colorant id; a duplicate id would
                // make Add throw.
                if (_pricingInfo.Count == 0)
                {
                    foreach (CaRMAPdbColorants_Price cprice in _colorantsPrice.Values)
                    {
                        _pricingInfo.Add(cprice.ColorantId, cprice.Cost);
                    }
                }
            }
        }

        /// <summary>
        /// method to use for the gridsearch code
        /// </summary>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        private List<string> GetBaseNames()
        {
            // Names in dictionary order.
            var result = new List<string>();

            foreach (CaRMAPdbBasepaints db_basepaint in _basepaints.Values)
            {
                result.Add(db_basepaint.Name);
            }

            return result;
        }

        /// <summary>
        /// method to use for the gridsearch code
        /// </summary>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        private List<string> GetPasteNames()
        {
            // Names in dictionary order.
            var result = new List<string>();

            foreach (CaRMAPdbPastes db_paste in _pastes.Values)
            {
                result.Add(db_paste.Name);
            }

            return result;
        }

        /// <summary>
        /// Appends to the basepaint's list, creating the list on first use.
        /// </summary>
        private void FillPpConstraintsDict(CaRMAPdbP_PConstraints newConstraint, string basepaintName)
        {
            if (_dictppConstraints.ContainsKey(basepaintName))
            {
                _dictppConstraints[basepaintName].Add(newConstraint);
            }
            else
            {
                var newList = new List<CaRMAPdbP_PConstraints>();
                newList.Add(newConstraint);
                _dictppConstraints.Add(basepaintName, newList);
            }
        }

        /// <summary>
        /// Copies the global "*" constraints into every named basepaint's list; it runs once, at
        /// the end of Build, so the entries are not duplicated.
        /// </summary>
        private void SetAllConstraintToBasepaintPPConstraints()
        {
            if (_dictppConstraints.ContainsKey("*"))
            {
                List<CaRMAPdbP_PConstraints> allConstraints = _dictppConstraints["*"];
                foreach (string key in _dictppConstraints.Keys)
                {
                    if (!key.Equals("*"))
                    {
                        _dictppConstraints[key].AddRange(allConstraints);
                    }
                }
            }
        }

        /// <summary>
        /// Empties the built collections and sets the background and absolute S dictionaries to
        /// null, so later background or S lookups throw; standards, cached KS data, the cached
        /// product and the price summaries are left as they are.
        /// </summary>
        private void ClearAll()
        {
            _basepaints.Clear();
            _basepaintsPrice.Clear();
            _bppConstraints.Clear();
            _colorantsPrice.Clear();
            _ppConstraints.Clear();
            _dictppConstraints.Clear();
            _pastes.Clear();
            _backgrounds = null;
            _absoluteS = null;
        }
    }
}
