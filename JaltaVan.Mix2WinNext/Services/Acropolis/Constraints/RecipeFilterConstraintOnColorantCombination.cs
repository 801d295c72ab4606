namespace JaltaVan.Mix2WinNext.Services.Acropolis.Constraints
{
    using System.Collections.Generic;
    using System.Linq;

    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.Constraints;

    /// <summary>
    /// This class stores data to represent a recipe filter constraint on a combination of colorants.
    /// It contains properties to specify the name of up to six colorants, and a boolean flag to specify whether the recipe should include or exclude
    /// the combination of these colorants. If only one colorant name is specified, the recipe should include or exclude this colorant (as for
    /// <see cref="RecipeFilterConstraintOnColorant"/>), else the recipe should include the combination of all colorants, or exclude at least one of
    /// these colorants. There is also a boolean flag to specify whether the combination should match exactly, or else just be a sub-set of the colorants in the recipe.
    /// This filter constraint is a little more complicated that the basic <see cref="RecipeFilterConstraintOnBasepaint"/> and 
    /// <see cref="RecipeFilterConstraintOnColorant"/>, as not all of the values are constructor arguments - the properties have to be used to custom-build the filter
    /// </summary>
    public class RecipeFilterConstraintOnColorantCombination : RecipeConstraint, IRecipeFilterConstraintOnColorantCombination
    {
        #region Fields

        /// <summary>
        /// The names of the colorants that this constraint is defined against
        /// </summary>
        private List<string> _colorantNames;

        /// <summary>
        /// The count of <see cref="_colorantNames"/> containing non empty values 
        /// </summary>
        private int _colorantCount;

        /// <summary>
        /// The name of the basepaint colour that this constraint is defined against
        /// </summary>
        private string _basepaintName = string.Empty;

        /// <summary>
        /// Whether the combination may contain other colorant materials not specifically included by the constraint - only applicable if you have specified more than one colorant name
        /// </summary>
        protected bool _exactMatch = true;

        /// <summary>
        /// Whether this combination is allowed or not. This is independant of whether the recipe must contain a certain combination, or whether it must exclude
        /// a combination. If this is false, then this constraint is not applied
        /// </summary>
        protected bool _combinationAllowed = true;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Calls InitializeValues so the six name slots exist before any ColorantName property
        /// indexes into the list.
        /// </summary>
        public RecipeFilterConstraintOnColorantCombination()
        {
            InitializeValues();
        }

        /// <summary>
        /// This constructor takes the names of the colorants that this constraint is to be created against.
        /// If only one name is provided, then this constraint works as for <see cref="RecipeFilterConstraintOnColorant"/>, but for more than one colorant,
        /// then the constraint is on the combination of these colorants.
        /// </summary>
        /// <param name="applyConstraint">Whether or not this constraint should be applied or not</param>
        /// <param name="combinationAllowed">Whether the combination is allowed or not. Not related to whether the recipe must include or exclude the combination</param>
        /// <param name="exactMatch">Whether the combination may contain other colorants as well</param>
        /// <param name="basepaintName">The name of the basepaint this filter constraint is to be created against</param>
        /// <param name="colorantNames">The names of the colorants that the constraint should be created against</param>
        internal RecipeFilterConstraintOnColorantCombination(bool applyConstraint, bool combinationAllowed, bool exactMatch, string basepaintName, params string[] colorantNames)
            : base(applyConstraint)
        {
            // Must run before the names are copied in below. The list has exactly six slots, so at
            // most six names may be passed.
            InitializeValues();
            // Assigned to the field directly, so unlike the BasepaintName setter no correction is
            // applied here.
            _basepaintName = basepaintName;
            _exactMatch = exactMatch;
            _combinationAllowed = combinationAllowed;

            // Counts every argument passed, including null or empty ones.
            _colorantCount = colorantNames.Length;

            // Names fill slots from index 0, so ColorantName1 is the first argument. Slots beyond
            // the arguments stay null.
            for (var i = 0; i < colorantNames.Length; i++)
            {
                _colorantNames[i] = colorantNames[i];
            }
        }
        #endregion Constructors
        #region Properties

        /// <summary>
        /// Gets whether or not the constraints are combined with the OR operator - always returns <c>false</c> unless <see cref="CombinationAllowed"/>, meaning
        /// that the constraints must all be combined with the AND operator
        /// </summary>
        public override bool ANDResult
        {
            // True exactly when the combination is not allowed, e.g. CombinationAllowed false
            // gives ANDResult true.
            get { return !_combinationAllowed; }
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
                _basepaintName = SetCorrectedBasepaintName(value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the 1st colorant
        /// </summary>
        public string ColorantName1
        {
            get
            {
                return _colorantNames[0];
            }

            set
            {
                // A null or empty value leaves this slot in the list, but ColorantNames and
                // ColorantCount then skip it.
                _colorantNames[0] = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the 2nd colorant
        /// </summary>
        public string ColorantName2
        {
            get
            {
                return _colorantNames[1];
            }

            set
            {
                _colorantNames[1] = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the 3rd colorant
        /// </summary>
        public string ColorantName3
        {
            get
            {
                return _colorantNames[2];
            }

            set
            {
                _colorantNames[2] = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the 4th colorant
        /// </summary>
        public string ColorantName4
        {
            get
            {
                return _colorantNames[3];
            }

            set
            {
                _colorantNames[3] = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the 5th colorant
        /// </summary>
        public string ColorantName5
        {
            get
            {
                return _colorantNames[4];
            }

            set
            {
                _colorantNames[4] = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the 6th colorant
        /// </summary>
        public string ColorantName6
        {
            get
            {
                return _colorantNames[5];
            }

            set
            {
                _colorantNames[5] = value;
            }
        }

        /// <summary>
        /// Gets the number of colorant names - these are always passed into the constructor
        /// </summary>
        public int ColorantCount
        {
            get
            {
                // Recomputed on every call from the non-empty names, so it follows later setter
                // changes. For example, names "A", "", "B" give 2.
                return ColorantNames.Count;
            }
        }

        /// <summary>
        /// Gets or sets whether the combination should match exactly this combination, or whether it may contain other colorants as well
        /// </summary>
        public bool ExactMatch
        {
            get
            {
                return _exactMatch;
            }

            set
            {
                _exactMatch = value;
            }
        }

        /// <summary>
        /// Gets or sets whether this combination is allowed or not. This is independant of whether the recipe must contain a certain combination, or whether it must exclude
        /// a combination. If this is <c>false</c>, then this constraint is not applied
        /// </summary>
        public bool CombinationAllowed
        {
            get
            {
                return _combinationAllowed;
            }

            set
            {
                _combinationAllowed = value;
            }
        }

        /// <summary>
        /// Gets colorants that are not empty
        /// </summary>
        public List<string> ColorantNames => _colorantNames
                                                    .Where(x => !string.IsNullOrEmpty(x))
                                                    .ToList();

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Replaces the list, so any names set earlier are discarded.
        /// </summary>
        private void InitializeValues()
        {
            _colorantNames = new List<string>();
            // Adds six null entries, matching ColorantName1 to ColorantName6. The list is never
            // grown or shrunk after this.
            _colorantNames.AddRange(new string[6]);
        }

        /// <summary>
        /// This method counts the number of colorants in the collection that are not empty
        /// </summary>
        private void InitColorantCount()
        {
            // Reset first so repeated calls recount rather than accumulate.
            _colorantCount = 0;
            foreach (var colorantName in _colorantNames)
            {
                // Null and empty names are skipped. A whitespace-only name still counts.
                if (!string.IsNullOrEmpty(colorantName))
                {
                    _colorantCount++;
                }
            }
        }

        #endregion Private Methods
    }
}
