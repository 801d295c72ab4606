namespace JaltaVan.Mix2WinNext.Services.Acropolis.Constraints
{
    using System.Collections.Generic;

    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.Constraints;

    /// <summary>
    /// This defines a collection of recipe filter constraint objects, and this is organised further into sub-collections 
    /// for each type of constraint - one for basepaints, one for basepaints + amount, one for colorants, and one for colorant combinations. The collection implements an interface so
    /// that constraints may be added, removed, fetched etc., but also individual properties for each type of constraint. The individual collections
    /// are implemented as SortedLists, meaning that the constraints can be extracted by searching by specified name(s)
    /// </summary>
    public class RecipeFilterConstraintsCollection : IRecipeFilterConstraintsCollection
    {
        #region Constructors

        /// <summary>
        /// The four lists are created only here. Their properties are get-only, so callers can
        /// change the contents but can never replace a list.
        /// </summary>
        public RecipeFilterConstraintsCollection()
        {
            // Each list is preallocated for 1000 entries and grows past that when needed. Keys are
            // ordered by the default string comparer, and adding a key that already exists throws
            // ArgumentException.
            ConstraintsOnColorant = new SortedList<string, IRecipeFilterConstraintOnColorant>(1000);
            ConstraintsOnBasepaint = new SortedList<string, IRecipeFilterConstraintOnBasepaint>(1000);
            ConstraintsOnColorantCombination = new SortedList<string, IRecipeFilterConstraintOnColorantCombination>(1000);
            ConstraintsOnColorantAmounts = new SortedList<string, IRecipeFilterConstraintOnColorantAmounts>(1000);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the collection of Constraints on Colorants
        /// </summary>
        public SortedList<string, IRecipeFilterConstraintOnColorant> ConstraintsOnColorant { get; }

        /// <summary>
        /// Gets the collection of Constraints on Basepaints
        /// </summary>
        public SortedList<string, IRecipeFilterConstraintOnBasepaint> ConstraintsOnBasepaint { get; }

        /// <summary>
        /// Gets the collection of Constraints on Colorant Combinations
        /// </summary>
        public SortedList<string, IRecipeFilterConstraintOnColorantCombination> ConstraintsOnColorantCombination { get; }

        /// <summary>
        /// Gets the collection of Constraints on Colorant Amounts
        /// </summary>        
        public SortedList<string, IRecipeFilterConstraintOnColorantAmounts> ConstraintsOnColorantAmounts { get; }

        #endregion Properties
    }
}
