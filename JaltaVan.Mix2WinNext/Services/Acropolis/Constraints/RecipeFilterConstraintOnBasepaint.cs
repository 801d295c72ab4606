namespace JaltaVan.Mix2WinNext.Services.Acropolis.Constraints
{
    using JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.Constraints;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.ProductBank;

    /// <summary>
    /// This class stores data to represent a recipe filter constraint on a basepaint.
    /// It contains properties to specify the name of the basepaint and the canSize on which the constraint applies.
    /// The constraint can either be inclusive, in which case the recipe must contain this basepaint
    /// or else it can be exclusive in which case the recipe must not contain this basepaint (or the constraint may always be met, depending on the colorant filters in place).
    /// The constraint may also be purely to specify limits on the possible total amount of the basepaint or total cost of the basepaint
    /// </summary>
    public class RecipeFilterConstraintOnBasepaint : RecipeConstraint, IRecipeFilterConstraintOnBasepaint
    {
        #region Fields

        /// <summary>
        /// The name of the basepaint colour that this constraint is defined against
        /// </summary>
        private string _basepaintName = string.Empty;

        /// <summary>
        /// The name of the cansize that this constraint is defined against
        /// </summary>
        private string _cansizeName = string.Empty;

        /// <summary>
        /// The minimum total amount of basepaint with cansize <see cref="_cansizeName"/>
        /// </summary>
        private double? _baseAmount;

        /// <summary>
        /// The penalty value which is included in the match quality calculations if this basepaint constraint is not fulfilled
        /// </summary>
        private double _basepaintPenalty;

        /// <summary>
        /// Whether or not the recipe must include this basepaint - exclusive with <see cref="_recipeMustExcludeBasepaint"/>
        /// </summary>
        protected bool _recipeMustIncludeBasepaint = true;

        /// <summary>
        /// Whether or not the recipe must exclude this basepaint - exclusive with <see cref="_recipeMustIncludeBasepaint"/>
        /// </summary>
        protected bool _recipeMustExcludeBasepaint;

        /// <summary>
        /// The minimum total amount of this colorant in the given cansize, per litre of basepaint
        /// </summary>
        private double? _minimumColorantAmountPerLiter;

        /// <summary>
        /// The original maximum total amount of this colorant in the given cansize, per litre of basepaint
        /// </summary>
        protected double? _maximumColorantAmountPerLiterOrig;

        /// <summary>
        /// The maximum total amount of this colorant in the given cansize, per litre of basepaint
        /// </summary>
        private double? _maximumColorantAmountPerLiter;

        /// <summary>
        /// The original minimum total amount of this colorant in the given cansize
        /// </summary>
        protected double? _minimumColorantAmountOrig;

        /// <summary>
        /// The original maximum total amount of this colorant in the given cansize
        /// </summary>
        protected double? _maximumColorantAmountOrig;

        /// <summary>
        /// The minimum total amount of this colorant in the given cansize
        /// </summary>
        private double? _minimumColorantAmount;

        /// <summary>
        /// The maximum total amount of this colorant in the given cansize
        /// </summary>
        private double? _maximumColorantAmount;

        /// <summary>
        /// The minimum total cost of this colorant, per litre of basepaint
        /// </summary>
        private double? _minimumColorantCostPerLiter;

        /// <summary>
        /// The maximum total cost of this colorant, per litre of basepaint
        /// </summary>
        private double? _maximumColorantCostPerLiter;

        /// <summary>
        /// The minimum total cost per litre of colorant
        /// </summary>
        private double? _minimumColorantPerUnitCostPerLiter;

        /// <summary>
        /// The maximum total cost per litre of colorant
        /// </summary>
        private double? _maximumColorantPerUnitCostPerLiter;

        /// <summary>
        /// The minimum total cost of all colorant, per litre of basepaint
        /// </summary>
        private double? _minimumTotalCostPerLiter;

        /// <summary>
        /// The maximum total cost of all colorant, per litre of basepaint
        /// </summary>
        private double? _maximumTotalCostPerLiter; 

        /// <summary>
        /// The original minimum total amount of this colorant in the given cansize, per litre of basepaint
        /// </summary>
        protected double? _minimumColorantAmountPerLiterOrig;

        /// <summary>
        /// The minimum total amount of this colorant in the given cansize, per litre of basepaint, with the margin applied
        /// </summary>
        private double? _minimumColorantAmountPerLiterWithMargin;

        /// <summary>
        /// The maximum total amount of this colorant in the given cansize, per litre of basepaint, with the margin applied
        /// </summary>
        private double? _maximumColorantAmountPerLiterWithMargin;

        /// <summary>
        /// The minimum total amount of this colorant in the given cansize, with the margin applied
        /// </summary>
        private double? _minimumColorantAmountWithMargin;

        /// <summary>
        /// The maximum total amount of this colorant in the given cansize, with the margin applied
        /// </summary>
        private double? _maximumColorantAmountWithMargin;

        /// <summary>
        /// The minimum total cost of this colorant per litre of basepaint, with the margin applied
        /// </summary>
        private double? _minimumColorantCostPerLiterWithMargin;

        /// <summary>
        /// The maximum total cost of this colorant per litre of basepaint
        /// </summary>
        private double? _maximumColorantCostPerLiterWithMargin;

        /// <summary>
        /// The minimum total cost per litre of colorant, with the margin applied
        /// </summary>
        private double? _minimumColorantPerUnitCostPerLiterWithMargin;

        /// <summary>
        /// The maximum total cost per litre of colorant
        /// </summary>
        private double? _maximumColorantPerUnitCostPerLiterWithMargin;

        /// <summary>
        /// The minimum total cost of all colorant per litre of basepaint, with the margin applied
        /// </summary>
        private double? _minimumTotalCostPerLiterWithMargin;

        /// <summary>
        /// The maximum total cost of all colorant per litre of basepaint
        /// </summary>
        private double? _maximumTotalCostPerLiterWithMargin;

        /// <summary>
        /// The original BaseAmount(specific cansize)
        /// </summary>
        protected double? _baseAmountOrig;

        /// <summary>
        /// The reference cansize in which the original basepaint amounts are stored
        /// </summary>
        private readonly ICaRMACanSize _canSizeBasic = CaRMACanSizes.GetCanType(CanTypes.Liter);

        /// <summary>
        /// The reference shotsize in which the original colorant amounts are stored
        /// </summary>
        private readonly ICaRMAShotSize _shotSizeBasic = CaRMAShotSizes.GetShotType(ShotTypes.Mixman);

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Leaves the include flag at its field default of true, the exclude flag false and every
        /// limit null. A bare instance therefore requires the basepaint and counts as
        /// include/exclude only.
        /// </summary>
        public RecipeFilterConstraintOnBasepaint()
        {
            // no code required
        }

        /// <summary>
        /// This constructor takes the name of the basepaint that this constraint is to be created against.
        /// This can be set to <c>true</c> if the recipe must contain this basepaint (i.e., the constraint IS applicable);
        /// it can be set to <c>false</c> if the recipe must not contain this basepaint (i.e., the constraint is NOT applicable);
        /// or it can be set to <c>true</c> simply to specify limits on the total amount of the basepaint or the total cost of the basepaint
        /// </summary>
        /// <param name="basepaintName">The name of the basepaint that this constraint applies to</param>
        /// <param name="canSizeName">The name of the cansize that this constraint applies to</param>
        /// <param name="applyConstraint">Whether or not to apply this filter constraint</param>
        /// <param name="recipeMustIncludeBasepaint">Whether or not the recipe must contain the specified basepaint</param>
        /// <param name="recipeMustExcludeBasepaint">Whether or not the recipe must not contain the specified basepaint</param>
        /// <param name="basepaintPenalty">The penalty value to be included in the match quality calculations if this basepaint constraint is not fulfilled</param>
        /// <param name="baseAmount">The minimum total amount of this basepaint in the given cansize</param>
        /// <param name="basepaintUnits">The cansize in which the basepaint amount values are specified</param>
        /// <param name="colorantUnits">The shotsize in which the colorant constraint values are specified</param>
        internal RecipeFilterConstraintOnBasepaint(string basepaintName, string canSizeName, double? baseAmount, bool applyConstraint, bool recipeMustIncludeBasepaint, bool recipeMustExcludeBasepaint, double basepaintPenalty, ICaRMACanSize basepaintUnits, ICaRMAShotSize colorantUnits)
            : base(applyConstraint, basepaintUnits, colorantUnits)
        {
            // The flag fields are written directly, bypassing the paired setters, so both flags
            // keep exactly the values passed. Passing true for both, or false for both, is stored
            // as is.
            _recipeMustIncludeBasepaint = recipeMustIncludeBasepaint;
            _recipeMustExcludeBasepaint = recipeMustExcludeBasepaint;
            // No colorant or cost limits are set by this constructor, so IsIncExclConstraintOnly
            // stays true for constraints built this way.
            _baseAmount = baseAmount;
            // The name is stored as passed, without the correction the BasepaintName setter
            // applies.
            _basepaintName = basepaintName;
            _basepaintPenalty = basepaintPenalty;
            _cansizeName = canSizeName;
            _basepaintUnits = basepaintUnits;
        }

        /// <summary>
        /// <para>
        /// This constructor takes the name of the basepaint that this constraint is to be created against.
        /// This can be set to <c>true</c> if the recipe must contain this basepaint (i.e. the constraint IS applicable); 
        /// it can be set to <c>false</c> if the recipe must not contain this basepaint (i.e. the constraint is NOT applicable); 
        /// or it can be set to <c>true</c> simply to specify limits on the total amount of the basepaint or the total cost of the basepaint
        /// </para>
        /// <para>
        /// The remaining arguments are for specifying the constraints that can apply against this basepaint if it is included in the recipe
        /// </para>
        /// </summary>
        /// <param name="basepaintName">The name of the basepaint that this constraint applies to</param>
        /// <param name="canSizeName">The name of the cansize that this constraint applies to</param>
        /// <param name="applyConstraint">Whether or not to apply this filter constraint</param>
        /// <param name="recipeMustIncludeBasepaint">Whether or not the recipe must contain the specified basepaint</param>
        /// <param name="recipeMustExcludeBasepaint">Whether or not the recipe must not contain the specified basepaint</param>
        /// <param name="baseAmount">The minimum total amount of this basepaint in the given cansize</param>
        /// <param name="minimumColorantAmountPerLiter">The minimum total amount of this colorant in the given cansize, per litre of basepaint</param>
        /// <param name="maximumColorantAmountPerLiter">The maximum total amount of this colorant in the given cansize, per litre of basepaint</param>
        /// <param name="minimumColorantAmount">The minimum total amount of this colorant in the given cansize</param>
        /// <param name="maximumColorantAmount">The maximum total amount of this colorant in the given cansize</param>
        /// <param name="minimumColorantCostPerLiter">The minimum total cost of this colorant, per litre of basepaint</param>
        /// <param name="maximumColorantCostPerLiter">The maximum total cost of this colorant, per litre of basepaint</param>
        /// <param name="minimumTotalCostPerLiter">The minimum total cost of all colorant, per litre of basepaint</param>
        /// <param name="maximumTotalCostPerLiter">The maximum total cost of all colorant, per litre of basepaint</param>
        /// <param name="basepaintUnits">The cansize in which the basepaint amount values are specified</param>
        /// <param name="colorantUnits">The shotsize in which the colorant constraint values are specified</param>
        internal RecipeFilterConstraintOnBasepaint(string basepaintName, string canSizeName, double? baseAmount, bool applyConstraint, bool recipeMustIncludeBasepaint, bool recipeMustExcludeBasepaint, double? minimumColorantAmountPerLiter, double? maximumColorantAmountPerLiter, double? minimumColorantAmount, double? maximumColorantAmount, double? minimumColorantCostPerLiter, double? maximumColorantCostPerLiter, double? minimumTotalCostPerLiter, double? maximumTotalCostPerLiter, ICaRMACanSize basepaintUnits, ICaRMAShotSize colorantUnits)
            : base(applyConstraint, basepaintUnits, colorantUnits)
        {
            // The name is stored without the BasepaintName correction. No penalty is taken by this
            // constructor, so BasepaintPenalty stays 0.
            _basepaintName = basepaintName;
            _cansizeName = canSizeName;
            _baseAmount = baseAmount;
            // Order matters here because each flag setter also writes the opposite flag, and the
            // exclude assignment runs last and decides both. For example, include=true with
            // exclude=false gives include, while include=true with exclude=true gives exclude
            // only.
            RecipeMustIncludeBasepaint = recipeMustIncludeBasepaint;
            RecipeMustExcludeBasepaint = recipeMustExcludeBasepaint;
            // Limits go through the property setters so that each with-margin copy is computed
            // from the margins in effect at construction time.
            MinimumColorantAmountPerLiter = minimumColorantAmountPerLiter;
            MaximumColorantAmountPerLiter = maximumColorantAmountPerLiter;
            MinimumColorantAmount = minimumColorantAmount;
            MaximumColorantAmount = maximumColorantAmount;
            MinimumColorantCostPerLiter = minimumColorantCostPerLiter;
            MaximumColorantCostPerLiter = maximumColorantCostPerLiter;
            MinimumTotalCostPerLiter = minimumTotalCostPerLiter;
            MaximumTotalCostPerLiter = maximumTotalCostPerLiter;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets whether or not the constraints are combined with the OR operator - always returns <c>false</c> on this class as it does not contain any colorant amounts,
        /// so must be always be combined with the AND operator
        /// </summary>
        public override bool ANDResult
        {
            // Fixed at false for basepaint constraints, whereas the colorant constraint classes
            // return true.
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the name of the basepaint colour that this constraint is defined against - the name will be auto-corrected on input
        /// </summary>
        public string BasepaintName
        {
            get
            {
                return _basepaintName;
            }

            set
            {
                // The stored name is whatever SetCorrectedBasepaintName returns, so reading it
                // back may differ from the value assigned.
                _basepaintName = SetCorrectedBasepaintName(value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the cansize that this constraint is defined against
        /// </summary>
        public string CanSizeName
        {
            get
            {
                return _cansizeName;
            }

            set
            {
                _cansizeName = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum total amount of this basepaint for the given cansize. Set to null
        /// to specify no minimum amount
        /// </summary>
        public double? BaseAmount
        {
            get
            {
                return _baseAmount;
            }

            set
            {
                // Setting BaseAmount does not touch _baseAmountOrig.
                // SetOriginalConstraintsBasepaint must run for this value to be the one restored
                // by a later ChangeBaseUnits.
                _baseAmount = value;
            }
        }

        /// <summary>
        /// Gets or sets the penalty value which is included in the match quality calculations if this basepaint constraint is not fulfilled
        /// </summary>
        public double BasepaintPenalty
        {
            get
            {
                return _basepaintPenalty;
            }

            set
            {
                _basepaintPenalty = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not the recipe must include this basepaint
        /// </summary>
        public bool RecipeMustIncludeBasepaint
        {
            get
            {
                return _recipeMustIncludeBasepaint;
            }

            set 
            { 
                // Include and exclude are kept as exact opposites. Assigning either one sets the
                // other to its negation, so a state with neither flag set cannot be reached
                // through these properties.
                _recipeMustIncludeBasepaint = value; 
                _recipeMustExcludeBasepaint = !value; 
            }
        }

        /// <summary>
        /// Gets or sets whether or not the recipe must exclude this basepaint
        /// </summary>
        public bool RecipeMustExcludeBasepaint
        {
            get
            {
                return _recipeMustExcludeBasepaint;
            }

            set 
            {
                _recipeMustExcludeBasepaint = value; 
                _recipeMustIncludeBasepaint = !value; 
            }
        }

        /// <summary>
        /// Gets or sets the minimum total amount of this colorant in the given cansize, per litre of basepaint
        /// </summary>
        public double? MinimumColorantAmountPerLiter
        {
            get
            {
                return _minimumColorantAmountPerLiter;
            }

            set
            {
                _minimumColorantAmountPerLiter = value;
                // The with-margin copy is recomputed on every assignment, including null, so it
                // follows the margins in effect at the moment of the set.
                _minimumColorantAmountPerLiterWithMargin = ApplyMinimumColorantMarginPerLiter(value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum total amount of this colorant in the given cansize, per litre of basepaint
        /// </summary>
        public double? MaximumColorantAmountPerLiter
        {
            get
            {
                return _maximumColorantAmountPerLiter;
            }

            set
            {
                _maximumColorantAmountPerLiter = value;
                _maximumColorantAmountPerLiterWithMargin = ApplyMaximumColorantMarginPerLiter(value);
            }
        }

        /// <summary>
        /// Gets or sets the minimum total amount of this colorant in the given cansize
        /// </summary>
        public double? MinimumColorantAmount
        {
            get
            {
                return _minimumColorantAmount;
            }

            set
            {
                _minimumColorantAmount = value;

                _minimumColorantAmountWithMargin = ApplyMinimumColorantMargin(value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum total amount of this colorant in the given cansize
        /// </summary>
        public double? MaximumColorantAmount
        {
            get
            {
                return _maximumColorantAmount;
            }

            set
            {
                _maximumColorantAmount = value;

                _maximumColorantAmountWithMargin = ApplyMaximumColorantMargin(value);
            }
        }

        /// <summary>
        /// Gets or sets the minimum total cost of this colorant, per litre of basepaint
        /// </summary>
        public double? MinimumColorantCostPerLiter
        {
            get
            {
                return _minimumColorantCostPerLiter;
            }

            set
            {
                _minimumColorantCostPerLiter = value;
                // Only the minimum cost gets a margin applied. The maximum cost setters copy the
                // raw value.
                _minimumColorantCostPerLiterWithMargin = ApplyMinimumColorantCostPerLiterMargin(value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum total cost of this colorant, per litre of basepaint
        /// </summary>
        public double? MaximumColorantCostPerLiter
        {
            get
            {
                return _maximumColorantCostPerLiter;
            }

            set
            {
                _maximumColorantCostPerLiter = value;
                // Maximum cost limits carry no margin, so the with-margin copy always equals the
                // raw value.
                _maximumColorantCostPerLiterWithMargin = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum total cost per litre of colorant
        /// </summary>
        public double? MinimumColorantPerUnitCostPerLiter
        {
            get
            {
                return _minimumColorantPerUnitCostPerLiter;
            }

            set
            {
                _minimumColorantPerUnitCostPerLiter = value;
                // A margin is applied to the minimum only. The maximum per-unit cost setter copies
                // the raw value.
                _minimumColorantPerUnitCostPerLiterWithMargin = ApplyMinimumColorantPerUnitCostPerLiterMargin(value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum total cost per litre of colorant
        /// </summary>
        public double? MaximumColorantPerUnitCostPerLiter
        {
            get
            {
                return _maximumColorantPerUnitCostPerLiter;
            }

            set
            {
                _maximumColorantPerUnitCostPerLiter = value;
                // No margin is applied, so the with-margin copy always equals the raw value.
                _maximumColorantPerUnitCostPerLiterWithMargin = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum total cost of all colorant, per litre of basepaint
        /// </summary>
        public double? MinimumTotalCostPerLiter
        {
            get
            {
                return _minimumTotalCostPerLiter;
            }

            set
            {
                _minimumTotalCostPerLiter = value;
                // A margin is applied to the minimum only. The maximum total cost setter copies
                // the raw value.
                _minimumTotalCostPerLiterWithMargin = ApplyMinimumColorantTotalCostPerLiterMargin(value);
            }
        }

        /// <summary>
        /// Gets or sets the maximum total cost of all colorant, per litre of basepaint
        /// </summary>
        public double? MaximumTotalCostPerLiter
        {
            get
            {
                return _maximumTotalCostPerLiter;
            }

            set
            {
                _maximumTotalCostPerLiter = value;
                // No margin is applied, so the with-margin copy always equals the raw value.
                _maximumTotalCostPerLiterWithMargin = value;
            }
        }

        /// <summary>
        /// Gets whether or not this constraint represents simple colorant amounts specifying that the recipe must include or exclude 
        /// this basepaint and optionally that the total amount of this basepaint must be within the amounts specified by <see cref="BaseAmount"/> 
        /// </summary>
        public bool IsIncExclConstraintOnly
        {
            get
            {
                // True only when all ten colorant and cost limits are null. BaseAmount and the
                // penalty are not considered, so a constraint with only a minimum basepaint amount
                // still counts as include/exclude only.
                return !_minimumColorantAmountPerLiter.HasValue && !_maximumColorantAmountPerLiter.HasValue
                    && !_minimumColorantAmount.HasValue && !_maximumColorantAmount.HasValue
                    && !_minimumColorantCostPerLiter.HasValue && !_maximumColorantCostPerLiter.HasValue
                    && !_minimumColorantPerUnitCostPerLiter.HasValue && !_maximumColorantPerUnitCostPerLiter.HasValue
                    && !_minimumTotalCostPerLiter.HasValue && !_maximumTotalCostPerLiter.HasValue;
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Method to update all units related to the new cansize selected
        /// </summary>
        /// <param name="newCanSize">New cansize selected</param>
        public void ChangeBaseUnits(ICaRMACanSize newCanSize)
        {
            // Does nothing until SetOriginalConstraintsBasepaint has stored an original. Until
            // then BasepaintUnits and BaseAmount keep their old values.
            if (_baseAmountOrig != null)
            {
                // The original is held in litres (_canSizeBasic). Each change converts from that
                // reference rather than from the current amount, so repeated unit changes never
                // compound conversions.
                BasepaintUnits = newCanSize;
                BaseAmount = _canSizeBasic.ConvertAmount((double)_baseAmountOrig, newCanSize);
            }
        }

        /// <summary>
        /// Method to update all units related to the new colorant selected
        /// </summary>
        /// <param name="newColorant">New colorant size selected</param>
        public void ChangeColorantUnits(ICaRMAShotSize newColorant)
        {
            // Units are switched first because the conversions below read _colorantUnits.
            ColorantUnits = newColorant;

            // Each limit is restored only when an original was saved. A limit without one keeps
            // its value as expressed in the old units.
            if (_minimumColorantAmountOrig != null)
            {
                MinimumColorantAmount = _shotSizeBasic.ConvertAmount((double)_minimumColorantAmountOrig, _colorantUnits);
            }

            if (_minimumColorantAmountPerLiterOrig != null)
            {
                MinimumColorantAmountPerLiter = _shotSizeBasic.ConvertAmount((double)_minimumColorantAmountPerLiterOrig, _colorantUnits);
            }

            if (_maximumColorantAmountOrig != null)
            {
                MaximumColorantAmount = _shotSizeBasic.ConvertAmount((double)_maximumColorantAmountOrig, _colorantUnits);
            }

            if (_maximumColorantAmountPerLiterOrig != null)
            {
                MaximumColorantAmountPerLiter = _shotSizeBasic.ConvertAmount((double)_maximumColorantAmountPerLiterOrig, _colorantUnits);
            }

            // The property setters above applied the margins in effect before this call. Margins
            // are refreshed here and the four amount copies are then reapplied. The cost
            // with-margin copies are not recomputed.
            UpdateCurrentMargins();

            _maximumColorantAmountPerLiterWithMargin = ApplyMaximumColorantMarginPerLiter(_maximumColorantAmountPerLiter);
            _maximumColorantAmountWithMargin = ApplyMaximumColorantMargin(_maximumColorantAmount);
            _minimumColorantAmountPerLiterWithMargin = ApplyMinimumColorantMarginPerLiter(_minimumColorantAmountPerLiter);
            _minimumColorantAmountWithMargin = ApplyMinimumColorantMargin(_minimumColorantAmount);
        }

        /// <summary>
        /// Set the original values for the constrains on the basepaint
        /// </summary>
        /// <param name="currentCansize">The cansize currently selected</param>
        /// <param name="openFileQue">If we are updating the constraint because an open/save/saveas has just finished</param>
        public void SetOriginalConstraintsBasepaint(ICaRMACanSize currentCansize, bool openFileQue)
        {
            // A null BaseAmount leaves any earlier original untouched.
            if (_baseAmount.HasValue)
            {
                // When called after open/save/save-as, the amount is stored unconverted as the
                // original. Otherwise it is converted from the current cansize into litres.
                if (openFileQue)
                {
                    _baseAmountOrig = _baseAmount;
                }
                else
                {
                    _baseAmountOrig = currentCansize.ConvertAmount((double)_baseAmount, _canSizeBasic);
                }
            }
        }

        /// <summary>
        /// Set the original values for the constrains on the colorant
        /// </summary>
        /// <param name="currentColorant">The colorant currently selected</param>
        public void SetOriginalConstraintsColorant(ICaRMAShotSize currentColorant)
        {
            // Each non-null limit is converted from the current shot size into the Mixman
            // reference. A null limit leaves any earlier original in place, and
            // ChangeColorantUnits will still restore that earlier value.
            if (_minimumColorantAmountPerLiter != null)
            {
                _minimumColorantAmountPerLiterOrig = currentColorant.ConvertAmount((double)_minimumColorantAmountPerLiter, _shotSizeBasic);
            }

            if (_minimumColorantAmount != null)
            {
                _minimumColorantAmountOrig = currentColorant.ConvertAmount((double)_minimumColorantAmount, _shotSizeBasic);
            }

            if (_maximumColorantAmountPerLiter != null)
            {
                _maximumColorantAmountPerLiterOrig = currentColorant.ConvertAmount((double)_maximumColorantAmountPerLiter, _shotSizeBasic);
            }

            if (_maximumColorantAmount != null)
            {
                _maximumColorantAmountOrig = currentColorant.ConvertAmount((double)_maximumColorantAmount, _shotSizeBasic);
            }
        }

        #endregion Public Methods
    }
}
