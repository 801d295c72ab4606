namespace JaltaVan.VALTETIA.Acropolis.Results
{
    using System.Collections.Generic;
    using JaltaVan.VALTETIA.Interfaces;

    /// <summary>
    /// The recipe collection.
    /// </summary>
    internal class RecipeCollection : IRecipeCollection
    {
        /// <summary>
        /// The _brand id.
        /// </summary>
        private int _brandID;

        /// <summary>
        /// The _product id.
        /// </summary>
        private int _productID;

        /// <summary>
        /// The _recipes
        /// </summary>
        private List<IRecipe> _recipes = new List<IRecipe>();

        /// <summary>
        /// Initializes a new instance of the <see cref="RecipeCollection"/> class.
        /// </summary>
        public RecipeCollection()
        {
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // Clear assigns a new list instead of emptying the old one. A list taken earlier from
            // Recipes keeps its items and no longer belongs to this collection.
            this._recipes = new List<IRecipe>();
            this._productID = 0;
            this._brandID = 0;
        }

        /// <summary>
        /// Gets or sets the brand id.
        /// </summary>
        /// <value>
        /// The brand id.
        /// </value>
        public int BrandID
        {
            get
            {
                return this._brandID;
            }

            set
            {
                this._brandID = value;
            }
        }

        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        /// <value>
        /// The product id.
        /// </value>
        public int ProductID
        {
            get
            {
                return this._productID;
            }

            set
            {
                this._productID = value;
            }
        }

        /// <summary>
        /// Gets the recipes.
        /// </summary>
        /// <value>
        /// The recipes.
        /// </value>
        public List<IRecipe> Recipes
        {
            // The getter returns the internal list itself, so callers can add or remove recipes
            // directly.
            get
            {
                return this._recipes;
            }

            set
            {
                // The setter keeps the caller's reference, so later changes to that list show up
                // here. A null value is also accepted.
                this._recipes = value;
            }
        }

        /// <summary>
        /// Gets the recipe count.
        /// </summary>
        /// <value>The recipe count.</value>
        public int RecipeCount
        {
            get
            {
                // The Recipes setter can store null, and in that case the count reports 0 instead
                // of throwing.
                return this._recipes == null ? 0 : this._recipes.Count;
            }
        }
    }
}
