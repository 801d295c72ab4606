namespace JaltaVan.Mix2WinNext.Services.Acropolis.Constraints
{
    using JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.Constraints;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.ProductBank;

    /// <summary>
    /// This class stores data to represent a recipe filter constraint on a colorant.
    /// It contains properties to specify the name of the colorant on which the constraint applies.
    /// The constraint can either be inclusive, in which case the recipe must contain this colorant
    /// or else it can be exclusive in which case the recipe must not contain this colorant (or the constraint may always be met, depending on the colorant filters in place)
    /// </summary>
    public class RecipeFilterConstraintOnColorant : RecipeConstraint, IRecipeFilterConstraintOnColorant
    {
        #region Fields
        /// <summary>
        /// The name of the colorant that this constraint is defined against
        /// </summary>
        protected string _colorantName = string.Empty;

        /// <summary>
        /// The penalty value which is included in the match quality calculations if this colorant constraint is not fulfilled
        /// </summary>
        private double _colorantPenalty;

        /// <summary>
        /// Whether or not the recipe must include this colorant - exclusive with <see cref="_recipeMustExcludeColorant"/>
        /// </summary>
        private bool _recipeMustIncludeColorant;

        /// <summary>
        /// Whether or not the recipe must exclude this colorant - exclusive with <see cref="_recipeMustIncludeColorant"/>
        /// </summary>
        private bool _recipeMustExcludeColorant;

        /// <summary>
        /// The minimum total amount of this colorant in the given cansize, per litre of basepaint 
        /// </summary>
        protected double? _minimumColorantAmountPerLiter;

        /// <summary>
        /// The maximum total amount of this colorant in the given cansize, per litre of basepaint 
        /// </summary>
        protected double? _maximumColorantAmountPerLiter;

        /// <summary>
        /// The minimum total amount of this colorant in the given cansize
        /// </summary>
        protected double? _minimumColorantAmount;

        /// <summary>
        /// The maximum total amount of this colorant in the given cansize
        /// </summary>
        protected double? _maximumColorantAmount;

        /// <summary>
        /// The minimum total amount of this colorant in the given cansize, per litre of basepaint, with the margin applied
        /// </summary>
        protected double? _minimumColorantAmountPerLiterWithMargin;

        /// <summary>
        /// The maximum total amount of this colorant in the given cansize, per litre of basepaint, with the margin applied
        /// </summary>
        protected double? _maximumColorantAmountPerLiterWithMargin;

        /// <summary>
        /// The minimum total amount of this colorant in the given cansize, with the margin applied
        /// </summary>
        protected double? _minimumColorantAmountWithMargin;

        /// <summary>
        /// The maximum total amount of this colorant in the given cansize, with the margin applied
        /// </summary>
        protected double? _maximumColorantAmountWithMargin;

        /// <summary>
        /// The original minimum total amount of this colorant in the given cansize, per litre of basepaint 
        /// </summary>
        protected double? _minimumColorantAmountPerLiterOrig;

        /// <summary>
        /// The original minimum total amount of this colorant in the given cansize
        /// </summary>
        protected double? _minimumColorantAmountOrig;

        /// <summary>
        /// The original maximum total amount of this colorant in the given cansize, per litre of basepaint 
        /// </summary>
        protected double? _maximumColorantAmountPerLiterOrig;

        /// <summary>
        /// The original maximum total amount of this colorant in the given cansize
        /// </summary>
        protected double? _maximumColorantAmountOrig;

        /// <summary>
        /// The reference shotsize in which the original colorant amounts are stored
        /// </summary>
        private readonly ICaRMAShotSize _shotSizeBasic = CaRMAShotSizes.GetShotType(ShotTypes.Mixman);

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Both flags default to false, so a bare instance neither requires nor forbids the
        /// colorant.
        /// </summary>
        public RecipeFilterConstraintOnColorant()
        {
            // no code required
        }

        /// <summary>
        /// This constructor takes the name of the colorant that this constraint is to be created against.
        /// This can be set to <c>true</c> if the recipe must contain this colorant (i.e., the constraint IS applicable);
        /// it can be set to <c>false</c> if the recipe must not contain this colorant (i.e., the constraint is NOT applicable);
        /// </summary>
        /// <param name="colorantName">The name of the colorant that this constraint applies to</param>
        /// <param name="applyConstraint">Whether or not to apply this filter constraint</param>
        /// <param name="recipeMustIncludeColorant">Whether or not the recipe must contain the specified colorant</param>
        /// <param name="recipeMustExcludeColorant">Whether or not the recipe must not contain the specified colorant</param>
        /// <param name="basepaintUnits">The cansize in which the basepaint amount values are specified</param>
        /// <param name="colorantUnits">The shotsize in which the colorant constraint values are specified</param>
        internal RecipeFilterConstraintOnColorant(string colorantName, bool applyConstraint, bool recipeMustIncludeColorant, bool recipeMustExcludeColorant, ICaRMACanSize basepaintUnits, ICaRMAShotSize colorantUnits)
            : base(applyConstraint, basepaintUnits, colorantUnits)
        {
            _colorantName = colorantName;
            // Each setter clears the other flag only when set to true. With both arguments true,
            // the exclude assignment runs last and wins; with both false, neither flag is set.
            RecipeMustIncludeColorant = recipeMustIncludeColorant;
            RecipeMustExcludeColorant = recipeMustExcludeColorant;
        }

        /// <summary>
        /// This constructor takes the name of the colorant that this constraint is to be created against.
        /// This can be set to <c>true</c> if the recipe must contain this colorant (i.e. the constraint IS applicable); 
        /// it can be set to <c>false</c> if the recipe must not contain this colorant (i.e. the constraint is NOT applicable); 
        /// </summary>
        /// <param name="colorantName">The name of the colorant that this constraint applies to</param>
        /// <param name="applyConstraint">Whether or not to apply this filter constraint</param>
        /// <param name="recipeMustIncludeColorant">Whether or not the recipe must contain the specified colorant</param>
        /// <param name="recipeMustExcludeColorant">Whether or not the recipe must not contain the specified colorant</param>
        /// <param name="colorantPenalty">The penalty value to be included in the match quality calculations if this colorant constraint is not fulfilled</param>
        /// <param name="basepaintUnits">The cansize in which the basepaint amount values are specified</param>
        /// <param name="colorantUnits">The shotsize in which the colorant constraint values are specified</param>
        internal RecipeFilterConstraintOnColorant(string colorantName, bool applyConstraint, bool recipeMustIncludeColorant, bool recipeMustExcludeColorant, double colorantPenalty, ICaRMACanSize basepaintUnits, ICaRMAShotSize colorantUnits)
            : this(colorantName, applyConstraint, recipeMustIncludeColorant, recipeMustExcludeColorant, basepaintUnits, colorantUnits)
        {
            // Runs after the chained constructor, so the penalty is the only thing added on top of
            // its state.
            _colorantPenalty = colorantPenalty;
        }

        /// <summary>
        /// This constructor takes the name of the colorant that this constraint is to be created against.
        /// This can be set to <c>true</c> if the recipe must contain this colorant (i.e. the constraint IS applicable); 
        /// it can be set to <c>false</c> if the recipe must not contain this colorant (i.e. the constraint is NOT applicable).
        /// The remaining arguments are for specifying the different types of constraints that can apply against this colorant
        /// </summary>
        /// <param name="colorantName">The name of the colorant that this constraint applies to</param>
        /// <param name="applyConstraint">Whether or not to apply this filter constraint</param>
        /// <param name="recipeMustIncludeColorant">Whether or not the recipe must contain the specified colorant</param>
        /// <param name="recipeMustExcludeColorant">Whether or not the recipe must not contain the specified colorant</param>
        /// <param name="minimumColorantAmountPerLiter">The minimum total amount of this colorant within the given cansize, per litre of basepaint a colorant</param>
        /// <param name="maximumColorantAmountPerLiter">The maximum total amount of this colorant within the given cansize, per litre of basepaint a colorant</param>
        /// <param name="minimumColorantAmount">The minimum total amount of this colorant within the given cansize</param>
        /// <param name="maximumColorantAmount">The maximum total amount of this colorant within the given cansize</param>
        /// <param name="basepaintUnits">The cansize in which the basepaint amount values are specified</param>
        /// <param name="colorantUnits">The shotsize in which the colorant constraint values are specified</param>
        internal RecipeFilterConstraintOnColorant(string colorantName, bool applyConstraint, bool recipeMustIncludeColorant, bool recipeMustExcludeColorant, double? minimumColorantAmountPerLiter, double? maximumColorantAmountPerLiter, double? minimumColorantAmount, double? maximumColorantAmount, ICaRMACanSize basepaintUnits, ICaRMAShotSize colorantUnits)
            : base(applyConstraint, basepaintUnits, colorantUnits)
        {
            _colorantName = colorantName;
            RecipeMustIncludeColorant = recipeMustIncludeColorant;
            RecipeMustExcludeColorant = recipeMustExcludeColorant;
            // Limits go through the property setters so each with-margin copy is computed from the
            // current margins.
            MinimumColorantAmountPerLiter = minimumColorantAmountPerLiter;
            MaximumColorantAmountPerLiter = maximumColorantAmountPerLiter;
            MinimumColorantAmount = minimumColorantAmount;
            MaximumColorantAmount = maximumColorantAmount;
        }            

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets whether or not the constraints are combined with the OR operator - always returns <c>true</c> on this sub-class as it only contains one colorant amount,
        /// so it/they must be always be combined with the OR operator
        /// </summary>
        public override bool ANDResult
        {
            // Fixed at true here, unlike basepaint constraints, which return false.
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the name of the colorant that this constraint is defined against
        /// </summary>
        public string ColorantName
        {
            get
            {
                return _colorantName;
            }  

            set
            {
                // Stored as passed, with no name correction, unlike the basepaint name setters.
                _colorantName = value;
            }
        }

        /// <summary>
        /// Gets or sets the penalty value which is included in the match quality calculations if this colorant constraint is not fulfilled
        /// </summary>
        public double ColorantPenalty
        {
            get
            {
                return _colorantPenalty;
            }

            set
            {
                _colorantPenalty = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not the recipe must include this colorant
        /// </summary>
        public bool RecipeMustIncludeColorant
        {
            get
            {
                return _recipeMustIncludeColorant;
            }

            set 
            { 
                // Setting false leaves the exclude flag alone, so unlike the basepaint class both
                // flags can be false at once.
                _recipeMustIncludeColorant = value; 

                if (_recipeMustIncludeColorant)
                {
                    _recipeMustExcludeColorant = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not the recipe must exclude this colorant
        /// </summary>
        public bool RecipeMustExcludeColorant
        {
            get
            {
                return _recipeMustExcludeColorant;
            }

            set 
            { 
                _recipeMustExcludeColorant = value;

                if (_recipeMustExcludeColorant)
                {
                    _recipeMustIncludeColorant = false;
                }
            }
        }

        /// <summary>
        /// Gets whether or not this constraint represents simple include or exclude, defining that the recipe must include or exclude this colorant, regardless of the amount of colorant(s)
        /// </summary>
        public bool IsIncExclConstraintOnly
        {
            get
            {
                // True only when all four amount limits are null. The include/exclude flags and
                // the penalty are not considered.
                return !_minimumColorantAmountPerLiter.HasValue && !_maximumColorantAmountPerLiter.HasValue && !_minimumColorantAmount.HasValue && !_maximumColorantAmount.HasValue;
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
                // The with-margin copy is recomputed on every assignment, including null, using
                // the margins in effect at that moment.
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

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Method to update all units related to the new colorant selected
        /// </summary>
        /// <param name="newColorant">New ICaRMAShotSize selected</param>
        public void ChangeColorantUnits(ICaRMAShotSize newColorant)
        {
            // Units are switched first because the conversions below read _colorantUnits.
            ColorantUnits = newColorant;

            // Each branch tests the current limit but converts the saved original.
            // setOriginalConstraints must therefore have stored an original for every non-null
            // limit, because casting a null original throws InvalidOperationException.
            if (_minimumColorantAmount != null)
            {
                MinimumColorantAmount = _shotSizeBasic.ConvertAmount((double)_minimumColorantAmountOrig, _colorantUnits);
            }

            if (_minimumColorantAmountPerLiter != null)
            {
                MinimumColorantAmountPerLiter = _shotSizeBasic.ConvertAmount((double)_minimumColorantAmountPerLiterOrig, _colorantUnits);
            }

            if (_maximumColorantAmount != null)
            {
                MaximumColorantAmount = _shotSizeBasic.ConvertAmount((double)_maximumColorantAmountOrig, _colorantUnits);
            }

            if (_maximumColorantAmountPerLiter != null)
            {
                MaximumColorantAmountPerLiter = _shotSizeBasic.ConvertAmount((double)_maximumColorantAmountPerLiterOrig, _colorantUnits);
            }

            // The setters above used the margins in effect before this call. Margins are refreshed
            // here and the four with-margin copies are then reapplied.
            UpdateCurrentMargins();

            _maximumColorantAmountPerLiterWithMargin = ApplyMaximumColorantMarginPerLiter(_maximumColorantAmountPerLiter);
            _maximumColorantAmountWithMargin = ApplyMaximumColorantMargin(_maximumColorantAmount);
            _minimumColorantAmountPerLiterWithMargin = ApplyMinimumColorantMarginPerLiter(_minimumColorantAmountPerLiter);
            _minimumColorantAmountWithMargin = ApplyMinimumColorantMargin(_minimumColorantAmount);
        }

        /// <summary>
        /// Save the original values for the constraints
        /// </summary>
        /// <param name="currentColorant">The colorant currently selected</param>
        public void setOriginalConstraints(ICaRMAShotSize currentColorant)
        {
            // Each non-null limit is converted from the current shot size into the Mixman
            // reference. A null limit leaves any earlier original in place.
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
