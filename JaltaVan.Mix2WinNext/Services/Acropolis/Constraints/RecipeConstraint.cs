namespace JaltaVan.Mix2WinNext.Services.Acropolis.Constraints
{
    using System;
    using System.Xml.Serialization;

    using JaltaVan.Mix2WinNext.Services.Acropolis.ProductBank;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.ProductBank;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.Constraints;

    /// <summary>
    /// A recipe restriction.
    /// </summary>
    public abstract class RecipeConstraint : IRecipeConstraint
    {
        /// <summary>
        /// Only this exact prefix, including its trailing space, is stripped by
        /// SetCorrectedBasepaintName. The match is case-sensitive.
        /// </summary>
        private const string ObsoleteBasepaintPrefix = "(B) ";

        internal static readonly string[] RELATIONSYMBOLS = { string.Empty, "<", "<=", "=", ">=", ">", "<>" };
        protected int _inhibitCount;
        protected ICaRMACanSize _basepaintUnits;
        protected ICaRMAShotSize _colorantUnits;
        protected int _recipeCountCompliant;
        protected int _recipeCountNotCompliant;
        protected int _recipeCountNotApplicable;
        protected double _currentColorantCheckAbsoluteMargin;
        protected double _currentColorantPerLiterCheckAbsoluteMargin;
        /// <summary>
        /// Absolute colorant margins are stored in Mixman shot units. This shot size is the fixed
        /// reference the margin properties convert to and from.
        /// </summary>
        private ICaRMAShotSize _mixManShots = CaRMAShotSizes.GetShotType(ShotTypes.Mixman);
        protected bool _applyConstraint = true;
        protected string _key = string.Empty;
        /// <summary>
        /// The relative margins are fractions of the checked amount, so 0.01 means 1%. The absolute
        /// margins are added on top of that.
        /// </summary>
        private double _colorantCheckRelativeMargin = 0.01;
        protected double _colorantCheckAbsoluteMargin = 0.1;
        private double _colorantPerLiterCheckRelativeMargin = 0.01;
        protected double _colorantPerLiterCheckAbsoluteMargin = 0.1;
        private double _colorantTotalCostPerLiterCheckRelativeMargin = 0.01;
        private double _colorantTotalCostPerLiterCheckAbsoluteMargin = 0.1;
        private double _colorantCostPerLiterCheckRelativeMargin = 0.01;
        private double _colorantCostPerLiterCheckAbsoluteMargin = 0.1;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecipeConstraint"/> class.
        /// </summary>
        protected RecipeConstraint()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecipeConstraint"/> class.
        /// </summary>
        /// <param name="applyConstraint">
        /// The apply constraint flag indicating if the constraint has to be applied.
        /// </param>
        protected RecipeConstraint(bool applyConstraint)
        {
            this._applyConstraint = applyConstraint;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecipeConstraint" /> class.
        /// </summary>
        /// <param name="applyConstraint">The constraint.</param>
        /// <param name="basepaintUnits">The basepaint units.</param>
        /// <param name="colorantUnits">The colorant units.</param>
        protected RecipeConstraint(bool applyConstraint, ICaRMACanSize basepaintUnits, ICaRMAShotSize colorantUnits)
        {
            _applyConstraint = applyConstraint;
            _basepaintUnits = basepaintUnits;
            _colorantUnits = colorantUnits;
            
            // This must run after _colorantUnits is assigned, because the margin getters convert
            // from Mixman shots into those units.
            UpdateCurrentMargins();
        }

        public abstract bool ANDResult
        {
            get;
        }

        public bool InSearchResult
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or Sets the constraint, indicating if the constraint must be applied.
        /// </summary>
        public bool ApplyConstraint
        {
            get
            {
                return _applyConstraint;
            }

            set
            {
                _applyConstraint = value;
            }
        }

        /// <summary>
        /// Gets or sets the basepaint units.
        /// </summary>
        /// <value>
        /// The basepaint units.
        /// </value>
        [XmlIgnore]
        public ICaRMACanSize BasepaintUnits
        {
            get { return _basepaintUnits; }
            set { _basepaintUnits = value; }
        }

        /// <summary>
        /// Gets or sets the colorant units.
        /// </summary>
        /// <value>
        /// The colorant units.
        /// </value>
        [XmlIgnore]
        public ICaRMAShotSize ColorantUnits
        {
            get
            {
                return _colorantUnits;
            }

            set
            {
                _colorantUnits = value;
            }
        }

        /// <summary>
        /// Gets or Sets the colorant check relative margin.
        /// This is the amount used to check for valid colorant amounts.
        /// </summary>
        [XmlIgnore]
        public double ColorantCheckRelativeMargin
        {
            get
            {
                return this._colorantCheckRelativeMargin;
            }

            set
            {
                this._colorantCheckRelativeMargin = value;
            }
        }

        /// <summary>
        /// Gets or Sets the colorant check absolute margin.
        /// This is the amount used to check for valid colorant amounts.
        /// </summary>
        [XmlIgnore]
        public double ColorantCheckAbsoluteMargin
        {
            get
            {
                // The stored value is in Mixman shots. It is returned converted into the current
                // colorant units.
                return _mixManShots.ConvertAmount(this._colorantCheckAbsoluteMargin, _colorantUnits);
            }

            set
            {
                // The incoming value is in the current colorant units and is stored back in Mixman
                // shots. The unconverted value becomes the current margin that GetColorantMargin
                // uses.
                this._colorantCheckAbsoluteMargin = this._colorantUnits.ConvertAmount(value, _mixManShots);
                _currentColorantCheckAbsoluteMargin = value;
            }
        }

        /// <summary>
        /// Gets or Sets the colorant per liter check relative margin.
        /// This is the amount used to check for valid colorant amounts.
        /// </summary>
        [XmlIgnore]
        public double ColorantPerLiterCheckRelativeMargin
        {
            get
            {
                return this._colorantPerLiterCheckRelativeMargin;
            }

            set
            {
                this._colorantPerLiterCheckRelativeMargin = value;
            }
        }

        /// <summary>
        /// Gets or Sets the colorant per liter check absolute margin.
        /// This is the amount used to check for valid colorant amounts.
        /// </summary>
        [XmlIgnore]
        public double ColorantPerLiterCheckAbsoluteMargin
        {
            get
            {
                // This uses the same Mixman-shot storage and conversion as
                // ColorantCheckAbsoluteMargin.
                return _mixManShots.ConvertAmount(this._colorantPerLiterCheckAbsoluteMargin, _colorantUnits);
            }

            set
            {
                // The stored value is in Mixman shots. The unconverted value, in colorant units,
                // becomes the margin that GetColorantMarginPerLiter uses.
                this._colorantPerLiterCheckAbsoluteMargin = this._colorantUnits.ConvertAmount(value, _mixManShots);
                _currentColorantPerLiterCheckAbsoluteMargin = value;
            }
        }

        /// <summary>
        /// Gets or Sets the colorant total cost per liter check relative margin.
        /// This is the amount used to check for valid colorant amounts.
        /// </summary>
        [XmlIgnore]
        public double ColorantTotalCostPerLiterCheckRelativeMargin
        {
            get
            {
                return this._colorantTotalCostPerLiterCheckRelativeMargin;
            }

            set
            {
                this._colorantTotalCostPerLiterCheckRelativeMargin = value;
            }
        }

        /// <summary>
        /// Gets or Sets the colorant total cost per liter check absolute margin.
        /// This is the amount used to check for valid colorant amounts.
        /// </summary>
        [XmlIgnore]
        public double ColorantTotalCostPerLiterCheckAbsoluteMargin
        {
            get
            {
                return this._colorantTotalCostPerLiterCheckAbsoluteMargin;
            }

            set
            {
                this._colorantTotalCostPerLiterCheckAbsoluteMargin = value;
            }
        }

        /// <summary>
        /// Gets or Sets the colorant cost per liter check relative margin.
        /// This is the amount used to check for valid colorant amounts.
        /// </summary>
        [XmlIgnore]
        public double ColorantCostPerLiterCheckRelativeMargin
        {
            get
            {
                return this._colorantCostPerLiterCheckRelativeMargin;
            }

            set
            {
                this._colorantCostPerLiterCheckRelativeMargin = value;
            }
        }

        /// <summary>
        /// Gets or Sets the colorant cost per liter check absolute margin.
        /// This is the amount used to check for valid colorant amounts.
        /// </summary>
        [XmlIgnore]
        public double ColorantCostPerLiterCheckAbsoluteMargin
        {
            get
            {
                return this._colorantCostPerLiterCheckAbsoluteMargin;
            }

            set
            {
                this._colorantCostPerLiterCheckAbsoluteMargin = value;
            }
        }

        public void IncreaseInhibitCounter()
        {
            // The counter never exceeds 1, so a single DecreaseInhibitCounter always lifts the
            // inhibition, however many increases came before.
            _inhibitCount = _inhibitCount == 1 ? 1 : _inhibitCount + 1;
        }

        public void DecreaseInhibitCounter()
        {
            // The counter never goes below 0, so extra decreases do nothing.
            _inhibitCount = _inhibitCount == 0 ? 0 : _inhibitCount - 1;
        }

        public bool Inhibited
        {
            get
            {
                return _inhibitCount > 0;
            }
        }

        /// <summary>
        /// Gets or Sets the amount of recipes that passed this restriction
        /// </summary>
        [XmlIgnore]
        public int RecipeCountCompliant
        {
            get
            {
                return this._recipeCountCompliant;
            }

            set
            {
                this._recipeCountCompliant = 0;
            }
        }

        /// <summary>
        /// Gets or Sets the amount of recipes that did not pass this restriction
        /// </summary>
        [XmlIgnore]
        public int RecipeCountNotCompliant
        {
            get
            {  
                return this._recipeCountNotCompliant;
            }

            set
            {
                this._recipeCountNotCompliant = 0;
            }
        }

        /// <summary>
        /// Gets or Sets the amount of recipes that where not applicable for this restriction
        /// </summary>
        [XmlIgnore]
        public int RecipeCountNotApplicable
        {
            get
            {
                return this._recipeCountNotApplicable;
            }

            set
            {
                this._recipeCountNotApplicable = 0;
            }
        }

        /// <summary>
        /// Gets or Sets the constraint key.
        /// </summary>
        public string Key
        {
            get
            {
                return this._key;
            }

            set
            {
                this._key = value;
            }
        }

        /// <summary>
        /// This clears the three counters that SetCounter increments, ready for a new run of
        /// evaluations.
        /// </summary>
        public void ResetRecipeCounts()
        {
            _recipeCountCompliant = 0;
            _recipeCountNotCompliant = 0;
            _recipeCountNotApplicable = 0;
        }

        /// <summary>
        /// This caches the absolute margins in the current colorant units. After ColorantUnits
        /// changes, only this method or the absolute-margin setters refresh these values.
        /// </summary>
        protected void UpdateCurrentMargins()
        {
            _currentColorantCheckAbsoluteMargin = this.ColorantCheckAbsoluteMargin;
            _currentColorantPerLiterCheckAbsoluteMargin = this.ColorantPerLiterCheckAbsoluteMargin;
        }

        protected void SetCounter(ConstraintEvaluationResult result)
        {
            // Any other result value leaves all counters unchanged.
            switch (result)
            {
                case ConstraintEvaluationResult.Compliant:
                    this._recipeCountCompliant++;
                    break;
                case ConstraintEvaluationResult.NotCompliant:
                    this._recipeCountNotCompliant++;
                    break;
                case ConstraintEvaluationResult.NotApplicable:
                    this._recipeCountNotApplicable++;
                    break;
            }
        }

        /// <summary>
        /// EqualTo and NotEqualTo use exact floating-point comparison. A relation not listed here
        /// yields false.
        /// </summary>
        protected bool CheckRelation(double valueToCheck, ConstraintRelationNames relation, double valueToCheckAgainst)
        {
            bool returnValue = false;
            switch (relation)
            {
                case ConstraintRelationNames.LessThan:
                    returnValue = valueToCheck < valueToCheckAgainst;
                    break;
                case ConstraintRelationNames.LessThanOrEqualTo:
                    returnValue = valueToCheck <= valueToCheckAgainst;
                    break;
                case ConstraintRelationNames.EqualTo:
                    returnValue = valueToCheck == valueToCheckAgainst;
                    break;
                case ConstraintRelationNames.MoreThanOrEqualTo:
                    returnValue = valueToCheck >= valueToCheckAgainst;
                    break;
                case ConstraintRelationNames.MoreThan:
                    returnValue = valueToCheck > valueToCheckAgainst;
                    break;
                case ConstraintRelationNames.NotEqualTo:
                    returnValue = valueToCheck != valueToCheckAgainst;
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Both relations are evaluated against the same value. They are combined with AND only
        /// when the primary is a lower bound and the secondary an upper bound. For example, "&gt;=
        /// 2" with "&lt;= 5" gives true for 3 and false for 7. Every other pairing is combined with
        /// OR, so "&lt; 2" with "&gt; 5" gives true for 1 or 7 and false for 3.
        /// </summary>
        protected bool CheckRelation(double valueToCheck, ConstraintRelationNames relation, double valueToCheckAgainst, ConstraintRelationNames secondaryRelation, double secondaryValueToCheckAgainst)
        {
            bool returnValue = this.CheckRelation(valueToCheck, relation, valueToCheckAgainst);
            bool secondary = this.CheckRelation(valueToCheck, secondaryRelation, secondaryValueToCheckAgainst);

            // If the 2 relations are on the same side of the number line then they need to be treated as an OR
            // otherwise one will block the other one.
            if ((relation == ConstraintRelationNames.MoreThan || relation == ConstraintRelationNames.MoreThanOrEqualTo)
                && (secondaryRelation == ConstraintRelationNames.LessThan || secondaryRelation == ConstraintRelationNames.LessThanOrEqualTo))
            {
                returnValue &= secondary;
            }
            else
            {
                returnValue |= secondary;
            }

            return returnValue;
        }

        /// <summary>
        /// Removes a leading '(B) ' from the provided basepaint name if it exists.
        /// </summary>
        /// <param name="basepaintName">The base paint name to correct if neccessary.</param>
        /// <returns>The corrected basepaint name.</returns>
        protected static string SetCorrectedBasepaintName(string basepaintName)
        {
            // A null name throws NullReferenceException. A name without the prefix is returned
            // unchanged.
            return basepaintName.StartsWith(ObsoleteBasepaintPrefix)
                ? basepaintName.Substring(ObsoleteBasepaintPrefix.Length)
                : basepaintName;
        }

        /// <summary>
        /// This lowers a per-liter amount by its tolerance, clamped at zero. For example, 10 gives
        /// 10 - (0.01*10 + 0.1) = 9.8 with the default margins. A null amount passes through
        /// unchanged.
        /// </summary>
        protected Nullable<double> ApplyMinimumColorantMarginPerLiter(Nullable<double> amount)
        {
            if (!amount.HasValue)
            {
                return amount;
            }

            const double minimum = 0.0;
            var margin = amount - GetColorantMarginPerLiter(amount);

            // Small amounts can drop below zero after subtracting the margin. For example, 0.05
            // would give 0.05 - 0.1005, so the result is clamped to 0.
            return Math.Max(minimum, margin.Value);
        }

        /// <summary>
        /// This raises a per-liter amount by its tolerance, with no upper limit. For example, 10
        /// gives 10.2 with the default margins.
        /// </summary>
        protected Nullable<double> ApplyMaximumColorantMarginPerLiter(Nullable<double> amount)
        {
            if (!amount.HasValue)
            {
                return amount;
            }

            var margin = amount + GetColorantMarginPerLiter(amount);

            return margin;
        }

        /// <summary>
        /// This uses the same rule as the per-liter version, but with the plain colorant margins.
        /// For example, 10 gives 9.8, and results below zero become 0.
        /// </summary>
        protected Nullable<double> ApplyMinimumColorantMargin(Nullable<double> amount)
        {
            if (!amount.HasValue)
            {
                return amount;
            }

            const double minimum = 0.0;
            var margin = amount - GetColorantMargin(amount);

            return Math.Max(minimum, margin.Value);
        }

        /// <summary>
        /// This uses the same rule as the per-liter maximum, but with the plain colorant margins.
        /// For example, 10 gives 10.2.
        /// </summary>
        protected Nullable<double> ApplyMaximumColorantMargin(Nullable<double> amount)
        {
            if (!amount.HasValue)
            {
                return amount;
            }

            var margin = amount + GetColorantMargin(amount);

            return margin;
        }

        /// <summary>
        /// Unlike the colorant variants, no margin is subtracted here. Negative amounts are only
        /// clamped to zero.
        /// </summary>
        protected Nullable<double> ApplyMinimumColorantCostPerLiterMargin(Nullable<double> amount)
        {
            if (!amount.HasValue)
            {
                return amount;
            }

            const double minimum = 0.0;

            return Math.Max(minimum, amount.Value);
        }

        protected Nullable<double> ApplyMinimumColorantPerUnitCostPerLiterMargin(Nullable<double> amount)
        {
            if (!amount.HasValue)
            {
                return amount;
            }

            const double minimum = 0.0;
            return Math.Max(minimum, amount.Value);
        }

        protected Nullable<double> ApplyMinimumColorantTotalCostPerLiterMargin(Nullable<double> amount)
        {
            if (!amount.HasValue)
            {
                return amount;
            }

            const double minimum = 0.0;
            return Math.Max(minimum, amount.Value);
        }

        /// <summary>
        /// The tolerance grows with the amount: relative fraction times amount plus the current
        /// absolute margin. A null amount makes the result null.
        /// </summary>
        private Nullable<double> GetColorantMarginPerLiter(Nullable<double> amount)
        {
            var relativeMargin = this._colorantPerLiterCheckRelativeMargin * amount;
            var absoluteMargin = this._currentColorantPerLiterCheckAbsoluteMargin;

            return relativeMargin + absoluteMargin;
        }

        private Nullable<double> GetColorantMargin(Nullable<double> amount)
        {
            var relativeMargin = this._colorantCheckRelativeMargin * amount;
            var absoluteMargin = this._currentColorantCheckAbsoluteMargin;

            return relativeMargin + absoluteMargin;
        }
    }
}
