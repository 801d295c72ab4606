namespace JaltaVan.Mix2WinNext.Services.Acropolis.Constraints
{
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.Constraints;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.ProductBank;

    /// <summary>
    /// This class stores data to represent a recipe filter constraint on a colorant amounts.
    /// It contains properties to specify the name of the colorant and basepaint on which the constraint applies.
    /// </summary>
    public class RecipeFilterConstraintOnColorantAmounts : RecipeFilterConstraintOnColorant, IRecipeFilterConstraintOnColorantAmounts
    {
        #region Fields
        /// <summary>
        /// The name of the basepaint colour that this constraint is defined against
        /// </summary>
        private string _basepaintName = string.Empty;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Leaves the basepaint name empty. The inherited include/exclude flags both start false.
        /// </summary>
        public RecipeFilterConstraintOnColorantAmounts()
        {
            // no code required
        }

        /// <summary>
        /// This constructor takes the name of the colorant and the basepaint that this constraint is to be created against.
        /// </summary>
        /// <param name="applyConstraint">Whether or not to apply this filter constraint</param>
        /// <param name="basepaintName">The name of the basepaint that this constraint applies to</param>
        /// <param name="colorantName">The name of the colorant that this constraint applies to</param>
        /// <param name="basepaintUnits">The cansize in which the basepaint amount values are specified</param>
        /// <param name="colorantUnits">The shotsize in which the colorant constraint values are specified</param>
        internal RecipeFilterConstraintOnColorantAmounts(string basepaintName, string colorantName, bool applyConstraint, ICaRMACanSize basepaintUnits, ICaRMAShotSize colorantUnits)
            : base(colorantName, applyConstraint, false, false, basepaintUnits, colorantUnits)
        {
            // The base call passes false for both include and exclude, so this constraint only
            // bounds the colorant's amounts within the named basepaint. The name is stored without
            // the correction the BasepaintName setter applies.
            _basepaintName = basepaintName;
        }

        /// <summary>
        /// This constructor takes the name of the basepaint and colorant that this constraint is to be created against.
        /// The remaining arguments are for specifying the constraints that can apply against this colorant amount if it is included in the recipe
        /// </summary>
        /// <param name="basepaintName">The name of the basepaint that this constraint applies to</param>
        /// <param name="colorantName">The name of the colorant that this constraint applies to</param>
        /// <param name="applyConstraint">Whether or not to apply this filter constraint</param>
        /// <param name="minimumColorantAmountPerLiter">The minimum total amount of this colorant within the given cansize, per litre of basepaint a colorant</param>
        /// <param name="maximumColorantAmountPerLiter">The maximum total amount of this colorant within the given cansize, per litre of basepaint a colorant</param>
        /// <param name="minimumColorantAmount">The minimum total amount of this colorant within the given cansize</param>
        /// <param name="maximumColorantAmount">The maximum total amount of this colorant within the given cansize</param>
        /// <param name="basepaintUnits">The cansize in which the basepaint amount values are specified</param>
        /// <param name="colorantUnits">The shotsize in which the colorant constraint values are specified</param>
        internal RecipeFilterConstraintOnColorantAmounts(string basepaintName, string colorantName, bool applyConstraint, double? minimumColorantAmountPerLiter, double? maximumColorantAmountPerLiter, double? minimumColorantAmount, double? maximumColorantAmount, ICaRMACanSize basepaintUnits, ICaRMAShotSize colorantUnits)
            : base(colorantName, applyConstraint, false, false, minimumColorantAmountPerLiter, maximumColorantAmountPerLiter, minimumColorantAmount, maximumColorantAmount, basepaintUnits, colorantUnits)
        {
            // The amount limits were already set through the inherited setters, which compute
            // their with-margin copies. The basepaint name is stored here uncorrected.
            _basepaintName = basepaintName;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets whether or not the constraints are combined with the OR operator - always returns <c>true</c> on this sub-class as it only contains one colorant amount,
        /// so it/they must be always be combined with the OR operator
        /// </summary>
        public override bool ANDResult
        {
            // Fixed at true, like the colorant constraint this class extends.
            get { return true; }
        }

        /// <summary>
        /// Gets  or sets the name of the basepaint colour that this constraint is defined against - the name will be auto-corrected on input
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

        #endregion Properties
    }
}
