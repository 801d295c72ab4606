namespace JaltaVan.VALTETIA.Acropolis.Results
{
    using System;
    using System.Collections.Generic;
    using JaltaVan.VALTETIA.Acropolis.Collections;
    using JaltaVan.VALTETIA.Acropolis.Databases;
    using JaltaVan.VALTETIA.Acropolis.Enumerations;
    using JaltaVan.VALTETIA.Acropolis.Logging;
    using JaltaVan.VALTETIA.Acropolis.Parameters;
    using JaltaVan.VALTETIA.Interfaces;
    using JaltaVan.Valviza.ColorCalculations;

    /// <summary>
    /// Master recipe class. Contains the information for a recipe solution.
    /// </summary>
    internal class Recipe : JaltaVan.VALTETIA.Interfaces.IRecipe
    {
        /// <summary>
        /// Name of the recipe.
        /// </summary>
        public string _name;

        /// <summary>
        /// Base paint ID.
        /// </summary>
        public int _basePaintID = -1;

        /// <summary>
        /// Recipe difference scores.
        /// </summary>
        public RecipeSampleDifferencesInfo _recipeSampleDifferences;

        /// <summary>
        /// Amount of base paint of the recipe in milliliters.
        /// </summary>
        public double _basePaintAmount_ml;

        /// <summary>
        /// Size of the "can" containing the base paint in milliliters.
        /// </summary>
        public double _canSize_ml;

        /// <summary>
        /// The basepaints paste penalty.
        /// </summary>
        public double _basepaintPenalty;

        /// <summary>
        /// The base paint's price per liter.
        /// </summary>
        public double _basePaintPrice;

        /// <summary>
        /// The base paint's preference for "optimality" optimizing.
        /// </summary>
        public double _basepaintPreference;

        /// <summary>
        /// The qualities of the recipe.
        /// </summary>
        public RecipeQualitiesInfo _recipeQualities = new RecipeQualitiesInfo();

        /// <summary>
        /// The _pastes
        /// </summary>
        public List<JaltaVan.VALTETIA.Interfaces.IPasteInfo> _pastes;

        /// <summary>
        /// Product brand ID.
        /// </summary>
        public int _brandID;

        /// <summary>
        /// Product ID.
        /// </summary>
        public int _productID;

        /// <summary>
        /// The product category.
        /// </summary>
        public int _category;

        /// <summary>
        /// The algorithm that was used to calculate the recipe.
        /// </summary>
        public CalculationMethod _method;

        /// <summary>
        /// The weight table type.
        /// </summary>
        public JaltaVan.Valviza.ColorCalculations.Interop.WeightTableTypes _weightTableType;

        /// <summary>
        /// The dark light color maximum difference
        /// </summary>
        public double _maxDarkLightColorDifference;

        /// <summary>
        /// Indicates the state of the rounding process the recipe is in.
        /// </summary>
        public RoundingState _rounding;

        /// <summary>
        /// Indicates whether the weightings should be disabled in the optimizer.
        /// </summary>
        public bool _disableconstraints;

        /// <summary>
        /// The dose stdev, determines the noise, used in qk calculation
        /// </summary>
        public double _doseStDev;

        /// <summary>
        /// The relative dose stdev, determines the noise relative to the amount of paste, used in qk calculation
        /// </summary>
        public double _relDoseStDev;

        /// <summary>
        /// Array containg the reflection of the background used in transmission calculation. This would otherwise be the color of the canister in which the paint is stored.
        /// </summary>
        public double[] _tlBackgroundReflectance;

        /// <summary>
        /// Paint thickness in microns used in transmission calculation
        /// </summary>
        public double _tlThickness;

        /// <summary>
        /// Initializes a new instance of the <see cref="Recipe"/> class.
        /// </summary>
        public Recipe()
        {
            Method = CalculationMethod.Undefined;
            _disableconstraints = false;
        }

        /// <summary>
        /// Gets or sets the max dark light color difference.
        /// </summary>
        /// <value>
        /// The max dark light color difference.
        /// </value>
        public double MaxDarkLightColorDifference
        {
            get { return _maxDarkLightColorDifference; }
            set { _maxDarkLightColorDifference = value; }
        }

        /// <summary>
        /// Gets or sets the name of the recipe.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [disable constraints].
        /// </summary>
        /// <value>
        /// <c>true</c> if [disable constraints]; otherwise, <c>false</c>.
        /// </value>
        public bool DisableConstraints
        {
            get { return this._disableconstraints; }
            set { this._disableconstraints = value; }
        }

        /// <summary>
        /// Gets or sets the dose st dev.
        /// </summary>
        /// <value>
        /// The dose st dev.
        /// </value>
        public double DoseStDev
        {
            get { return this._doseStDev; }
            set { this._doseStDev = value; }
        }

        /// <summary>
        /// Gets or sets the rel dose st dev.
        /// </summary>
        /// <value>
        /// The rel dose st dev.
        /// </value>
        public double RelDoseStDev
        {
            get { return this._relDoseStDev; }
            set { this._relDoseStDev = value; }
        }

        /// <summary>
        /// Gets or sets the qualities of this recipe.
        /// </summary>
        /// <value>
        /// The qualities.
        /// </value>
        public RecipeQualitiesInfo Qualities
        {
            get
            {
                if (_recipeQualities == null)
                {
                    _recipeQualities = new RecipeQualitiesInfo();
                }

                return _recipeQualities;
            }

            set { _recipeQualities = value; }
        }

        /// <summary>
        /// Gets or sets the differences.
        /// </summary>
        /// <value>
        /// The differences.
        /// </value>
        public RecipeSampleDifferencesInfo Differences
        {
            get
            {
                if (_recipeSampleDifferences == null)
                {
                    _recipeSampleDifferences = new RecipeSampleDifferencesInfo();
                }

                return _recipeSampleDifferences;
            }

            set { _recipeSampleDifferences = value; }
        }

        /// <summary>
        /// Gets or sets the base paint id.
        /// </summary>
        /// <value>
        /// The base paint id.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">BasePaintID</exception>
        public int BasePaintID
        {
            get { return _basePaintID; }

            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("BasePaintId");
                }

                _basePaintID = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the base paint.
        /// </summary>
        /// <value>
        /// The name of the base paint.
        /// </value>
        public string BasePaintName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the brand id.
        /// </summary>
        /// <value>
        /// The brand id.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">BasePaintID</exception>
        public int BrandID
        {
            get
            {
                return _brandID;
            }

            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("BasePaintId");
                }

                _brandID = value;
            }
        }

        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        /// <value>
        /// The product id.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">BasePaintID</exception>
        public int ProductID
        {
            get
            {
                return _productID;
            }

            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("BasePaintId");
                }

                _productID = value;
            }
        }

        /// <summary>
        /// Gets or sets the base paint amount in milliliters.
        /// </summary>
        /// <value>
        /// The base paint amount in milliliters.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">BasePaintAmount_ml</exception>
        public double BasePaintAmount_ml
        {
            get { return _basePaintAmount_ml; }

            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("BasePaintAmount_ml");
                }

                _basePaintAmount_ml = value;
            }
        }

        /// <summary>
        /// Gets or sets the base paint amount in shots.
        /// </summary>
        /// <value>
        /// The base paint amount in shots.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">BasePaintAmount_Shots</exception>
        public double BasePaintAmount_Shots
        {
            get { return _basePaintAmount_ml / 0.616125; }

            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("BasePaintAmount_Shots");
                }

                _basePaintAmount_ml = value * 0.616125;
            }
        }

        /// <summary>
        /// Gets or sets the base paint's paste penalty.
        /// </summary>
        /// <value>
        /// The basepaint's paste penalty.
        /// </value>
        public double BasepaintPenalty
        {
            get { return _basepaintPenalty; }
            set { _basepaintPenalty = value; }
        }

        /// <summary>
        /// Gets or sets the can size in milliliters.
        /// </summary>
        /// <value>
        /// The can size in milliliters.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">CanSize_ml</exception>
        public double CanSize_ml
        {
            get { return _canSize_ml; }

            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("CanSize_ml");
                }

                _canSize_ml = value;
            }
        }

        /// <summary>
        /// Gets or sets the base paint price per liter.
        /// </summary>
        /// <value>
        /// The base paint price per liter.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">BasePaintPrice</exception>
        public double BasePaintPrice
        {
            get
            {
                return _basePaintPrice;
            }

            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("BasePaintPrice");
                }

                _basePaintPrice = value;
            }
        }

        /// <summary>
        /// Gets or sets the base paint preference for upcharging the base paint option.
        /// </summary>
        /// <value>
        /// The base paint preference.
        /// </value>
        public double BasePaintPreference
        {
            get
            {
                return _basepaintPreference;
            }

            set
            {
                _basepaintPreference = value;
            }
        }

        /// <summary>
        /// Gets or sets the pastes.
        /// </summary>
        /// <value>
        /// The pastes.
        /// </value>
        /// <exception cref="System.ArgumentNullException">Pastes</exception>
        public List<JaltaVan.VALTETIA.Interfaces.IPasteInfo> Pastes
        {
            get
            {
                if (_pastes == null)
                {
                    _pastes = new List<JaltaVan.VALTETIA.Interfaces.IPasteInfo>();
                }

                return _pastes;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Pastes");
                }

                _pastes = value;
            }
        }

        /// <summary>
        /// Gets the total volume in shots.
        /// </summary>
        /// <value>
        /// The total volume.
        /// </value>
        public double TotalVolume_Shots
        {
            get
            {
                double total = _basePaintAmount_ml / 0.616125;

                foreach (JaltaVan.VALTETIA.Interfaces.IPasteInfo paste in this.Pastes)
                {
                    total += paste.Amount_Shots;
                }

                return total;
            }
        }

        /// <summary>
        /// Gets the total volume in milliliters.
        /// </summary>
        /// <value>
        /// The total volume.
        /// </value>
        public double TotalVolume_ml
        {
            get
            {
                return this.TotalVolume_Shots * 0.616125;
            }
        }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public int Category
        {
            get
            {
                return _category;
            }

            set
            {
                _category = value;
            }
        }

        /// <summary>
        /// Gets or sets the method.
        /// </summary>
        /// <value>
        /// The method.
        /// </value>
        public CalculationMethod Method
        {
            get
            {
                return _method;
            }

            set
            {
                _method = value;
            }
        }

        /// <summary>
        /// Gets or sets the rounding status.
        /// </summary>
        /// <value>
        /// The status of the rounding process.
        /// </value>
        public RoundingState Rounding
        {
            get
            {
                return _rounding;
            }

            set
            {
                _rounding = value;
            }
        }

        /// <summary>
        /// Gets or sets the _tl background reflectance.
        /// </summary>
        /// <value>
        /// The _tl background reflectance.
        /// </value>
        public double[] BackgroundReflectance
        {
            get
            {
                return _tlBackgroundReflectance;
            }

            set
            {
                _tlBackgroundReflectance = value;
            }
        }

        /// <summary>
        /// Gets or sets the _tl thickness.
        /// </summary>
        /// <value>
        /// The _tl thickness.
        /// </value>
        public double Thickness
        {
            get
            {
                return _tlThickness;
            }

            set
            {
                _tlThickness = value;
            }
        }

        /// <summary>
        /// Returns a String that represents the current recipe.
        /// </summary>
        /// <returns>The recipe name followed by its contents.</returns>
        public override string ToString()
        {
            return "[" + this.Name + "]" + Recipe.ContentStringExtended(this);
        }

        #region Static functions

        /// <summary>
        /// Updates the amounts from array.
        /// </summary>
        /// <param name="recipe">The recipe.</param>
        /// <param name="amounts">The amounts.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        internal static void UpdateAmountsFromArray(JaltaVan.VALTETIA.Interfaces.IRecipe recipe, double[] amounts)
        {
            if (amounts.Length == 0)
            {
                throw new ArgumentOutOfRangeException("amounts");
            }

            if (amounts.Length > recipe.Pastes.Count + 1)
            {
                throw new ArgumentOutOfRangeException("amounts");
            }

            recipe.BasePaintAmount_ml = amounts[0];
            for (int i = 1; i < amounts.Length; i++)
            {
                recipe.Pastes[i - 1].Amount_ml = amounts[i];
            }
        }

        /// <summary>
        /// Gets amount of pastes and their amounts of shots in the recipe by its ID.
        /// </summary>
        /// <param name="recipe">The recipe.</param>
        /// <returns>The string with information about the amount of shots of each paste in the recipe with separator.</returns>
        public static string ContentString(JaltaVan.VALTETIA.Interfaces.IRecipe recipe)
        {
            string result = recipe.BasePaintID.ToString() + ":" + recipe.BasePaintAmount_ml.ToString("0.0");
            recipe.Pastes.Sort(new PasteConcentrationComparer());
            foreach (JaltaVan.VALTETIA.Interfaces.IPasteInfo paste in recipe.Pastes)
            {
                result += "+" + paste.ID.ToString() + ":" + paste.Amount_Shots.ToString("0.0000");
            }

            return result;
        }

        /// <summary>
        /// Amount of pastes and their amounts of shots in the recipe in a specific volume.
        /// </summary>
        /// <param name="recipe">the recipe.</param>
        /// <param name="amounts">a volume container.</param>
        /// <returns>The string containing information about the amount of shots of each paste in the specific volume.</returns>
        /// <exception cref="System.ArgumentNullException">Pastes</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// amounts
        /// or
        /// amounts
        /// </exception>
        public static string ContentStringAmounts(JaltaVan.VALTETIA.Interfaces.IRecipe recipe, double[] amounts)
        {
            if (recipe.Pastes == null)
            {
                throw new ArgumentNullException("Pastes");
            }

            if (amounts.Length == 0)
            {
                throw new ArgumentOutOfRangeException("amounts");
            }

            if (amounts.Length > recipe.Pastes.Count + 1)
            {
                throw new ArgumentOutOfRangeException("amounts");
            }

            string result = recipe.BasePaintName + "(" + recipe.BasePaintID.ToString() + "):" + amounts[0].ToString("0.0");
            for (int i = 0; i < amounts.Length-1; i++)
            {
                JaltaVan.VALTETIA.Interfaces.IPasteInfo paste = recipe.Pastes[i];
                if (amounts[i + 1] > 0)
                {
                    result += "+" + paste.Name + "(" + paste.ID.ToString() + "):" + amounts[i + 1].ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Amount of pastes and their amounts of shots in the recipe by their names and IDs.
        /// </summary>
        /// <param name="recipe">The recipe.</param>
        /// <returns>The string with information about the name of the paste with its ID.</returns>
        public static string ContentStringExtended(JaltaVan.VALTETIA.Interfaces.IRecipe recipe)
        {
            string result = recipe.BasePaintName + "(" + recipe.BasePaintID.ToString() + "):" + recipe.BasePaintAmount_ml.ToString("0.0");
            foreach (JaltaVan.VALTETIA.Interfaces.IPasteInfo paste in recipe.Pastes)
            {
                if (paste.Amount_Shots>0)
                {
                    result += "+" + paste.Name + "(" + paste.ID.ToString() + "):" + paste.Amount_Shots.ToString("0.0000");
                }
            }

            return result;
        }

        /// <summary>
        /// Gets amount of pastes and their amounts of shots in the recipe in a specific volume by its names.
        /// </summary>
        /// <param name="recipe">The recipe.</param>
        /// <returns>The string with information about the amount of shots of each paste in the recipe with separator.</returns>
        public static string ContentStringNames(JaltaVan.VALTETIA.Interfaces.IRecipe recipe)
        {
            string result = recipe.BasePaintName + ":" + recipe.BasePaintAmount_ml.ToString("0.0");
            recipe.Pastes.Sort(new PasteConcentrationComparer());
            foreach (JaltaVan.VALTETIA.Interfaces.IPasteInfo paste in recipe.Pastes)
            {
                result += "+" + paste.Name + ":" + paste.Amount_Shots.ToString("0.000");
            }

            return result;
        }

        /// <summary>
        /// To the string.
        /// </summary>
        /// <param name="recipe">The recipe.</param>
        /// <returns>The string with information about the name of the paste with its ID.</returns>
        public static string ToString(JaltaVan.VALTETIA.Interfaces.IRecipe recipe)
        {
            return "[" + recipe.Name + "]" + Recipe.ContentStringExtended(recipe);
        }

        /// <summary>
        /// To the string.
        /// </summary>
        /// <param name="recipe">the recipe.</param>
        /// <param name="amounts">The volume container.</param>
        /// <returns>The string containing information about the amount of shots of each paste in the specific volume.</returns>
        public static string ToString(JaltaVan.VALTETIA.Interfaces.IRecipe recipe, double[] amounts)
        {
            return "[" + recipe.Name + "]" + Recipe.ContentStringAmounts(recipe, amounts);
        }

        /// <summary>
        /// Get k & s information.
        /// </summary>
        /// <param name="pdb">The product database.</param>
        /// <param name="recipe">The recipe.</param>
        /// <param name="k">The k.</param>
        /// <param name="s">The s.</param>
        /// <param name="error">The error.</param>
        /// <returns><code>true</code> if it succeeds, <code>false</code> if it fails.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// pdb
        /// or
        /// recipe
        /// </exception>
        internal static bool GetRecipeKS(IProductDatabase pdb, IRecipe recipe, out double[,] k, out double[,] s, ref string error)
        {
            if (pdb == null)
            {
                throw new ArgumentNullException("pdb");
            }

            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }

            k = new double[recipe.Pastes.Count + 1, 16];
            s = new double[recipe.Pastes.Count + 1, 16];

            // Determine KS
            KSData ksData = pdb.GetKS(recipe.BasePaintID);
            if (ksData == null)
            {
                error = string.Format("No k&s data found for basepaint: {0}", recipe.BasePaintID);
                Logger.Log(new LogEntry(1, System.DateTime.Now, "Reflection Calculation", "ERROR", "k&s", error));
                return false;
            }

            for (int i = 0; i < recipe.Pastes.Count + 1; i++)
            {
                double[] kT, sT;
                if (i == 0)
                {
                    Dictionary<KSType, double[]> kstypes = ksData[IngredientType.Basepaint][recipe.BasePaintID];
                    kT = kstypes[KSType.K];
                    sT = kstypes[KSType.S];
                    for (int j = 0; j < 16; j++)
                    {
                        k[i, j] = kT[j];
                        s[i, j] = sT[j];
                    }
                }
                else
                {
                    int ID = recipe.Pastes[i - 1].ID;
                    if (ksData[IngredientType.Colorant].ContainsKey(ID))
                    {
                        Dictionary<KSType, double[]> kstypes = ksData[IngredientType.Colorant][ID];
                        kT = kstypes[KSType.K];
                        sT = kstypes[KSType.S];
                    }
                    else
                    {
                        error = string.Format("No k&s data found for paste {0} in basepaint: {1}", ID, recipe.BasePaintID);
                        Logger.Log(new LogEntry(1, System.DateTime.Now, "Reflection Calculation", "ERROR", "k&s", error));
                        return false;
                    }

                    for (int j = 0; j < 16; j++)
                    {
                        k[i, j] = kT[j];
                        s[i, j] = sT[j];
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the name of the basepaint ingredient and sets it in the recipe.
        /// </summary>
        /// <param name="pdb">The product database.</param>
        /// <param name="recipe">The recipe.</param>
        /// <returns>The base paint name.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// pdb
        /// or
        /// recipe
        /// </exception>
        internal static string GetBasePaintName(JaltaVan.VALTETIA.Acropolis.Databases.IProductDatabase pdb, JaltaVan.VALTETIA.Interfaces.IRecipe recipe)
        {
            if (pdb == null)
            {
                throw new ArgumentNullException("pdb");
            }

            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }

            recipe.BasePaintName = pdb.GetBasePaintName(recipe.BasePaintID);
            return recipe.BasePaintName;
        }

        /// <summary>
        /// Creates a paste for the specified paste name with the paste penalty from the database and the specified price.
        /// </summary>
        /// <param name="pdb">The product database.</param>
        /// <param name="recipe">The recipe.</param>
        /// <param name="pasteName">Name of the paste.</param>
        /// <param name="pastePrice">The paste price.</param>
        /// <returns>The new paste info.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// pdb
        /// or
        /// recipe
        /// or
        /// pasteName
        /// </exception>
        internal static JaltaVan.VALTETIA.Interfaces.IPasteInfo CreatePaste(JaltaVan.VALTETIA.Acropolis.Databases.IProductDatabase pdb, JaltaVan.VALTETIA.Interfaces.IRecipe recipe, string pasteName, double pastePrice)
        {
            if (pdb == null)
            {
                throw new ArgumentNullException("pdb");
            }

            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }

            if (pasteName == null)
            {
                throw new ArgumentNullException("pasteName");
            }

            int pasteID = pdb.GetPasteID(pasteName);

            return new PasteInfo(pdb.GetPasteID(pasteName), pasteName, 0, pastePrice, pastePrice, pdb.GetPasteDqPenalty(pasteID));
        }

        /// <summary>
        /// Specifies whether a specified paste is a part of the recipe.
        /// </summary>
        /// <param name="recipe">The recipe.</param>
        /// <param name="pasteName">Name of the paste.</param>
        /// <returns>
        /// A boolean (True = Contains, False if not).
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// recipe
        /// or
        /// pasteName
        /// </exception>
        internal static bool HasPaste(JaltaVan.VALTETIA.Interfaces.IRecipe recipe, string pasteName)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }

            if (pasteName == null)
            {
                throw new ArgumentNullException("pasteName");
            }

            return GetPasteIndex(recipe, pasteName) >= 0;
        }

        /// <summary>
        /// Get index of paste.
        /// </summary>
        /// <param name="recipe">The recipe.</param>
        /// <param name="pasteName">Name of the paste.</param>
        /// <returns><code>-1</code> if does not contains a pastename, otherwise index.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// recipe
        /// or
        /// pasteName
        /// </exception>
        internal static int GetPasteIndex(JaltaVan.VALTETIA.Interfaces.IRecipe recipe, string pasteName)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }

            if (pasteName == null)
            {
                throw new ArgumentNullException("pasteName");
            }

            for (int i = 0; i < recipe.Pastes.Count; i++)
            {
                if (recipe.Pastes[i].Name == pasteName)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the paste information of a specified paste.
        /// </summary>
        /// <param name="recipe">The recipe.</param>
        /// <param name="pasteName">Name of the paste.</param>
        /// <returns>The paste info.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// recipe
        /// or
        /// pasteName
        /// </exception>
        internal static JaltaVan.VALTETIA.Interfaces.IPasteInfo GetPaste(JaltaVan.VALTETIA.Interfaces.IRecipe recipe, string pasteName)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }

            if (pasteName == null)
            {
                throw new ArgumentNullException("pasteName");
            }

            foreach (JaltaVan.VALTETIA.Interfaces.IPasteInfo paste in recipe.Pastes)
            {
                if (paste.Name == pasteName)
                {
                    return paste;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Fetches the paste names for each paste based on its ID.
        /// </summary>
        /// <param name="pdb">The product database.</param>
        /// <param name="recipe">The recipe.</param>
        internal static void AddPasteNames(JaltaVan.VALTETIA.Acropolis.Databases.IProductDatabase pdb, JaltaVan.VALTETIA.Interfaces.IRecipe recipe)
        {
            if (pdb == null)
            {
                throw new ArgumentNullException("pdb");
            }

            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }

            foreach (JaltaVan.VALTETIA.Interfaces.IPasteInfo paste in recipe.Pastes)
            {
                paste.Name = pdb.GetPasteName(paste.ID);
            }
        }

        /// <summary>
        /// Removes specified paste by its name form the recipe.
        /// </summary>
        /// <param name="recipe">The recipe.</param>
        /// <param name="pasteName">Name of the paste.</param>
        /// <exception cref="System.ArgumentNullException">
        /// recipe
        /// or
        /// pasteName
        /// </exception>
        internal static void RemovePaste(JaltaVan.VALTETIA.Interfaces.IRecipe recipe, string pasteName)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }

            if (pasteName == null)
            {
                throw new ArgumentNullException("pasteName");
            }

            for (int i = 0; i < recipe.Pastes.Count; i++)
            {
                if (recipe.Pastes[i].Name == pasteName)
                {
                    recipe.Pastes.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Creates a deep copy of the the original recipe.
        /// </summary>
        /// <param name="recipe">The recipe.</param>
        /// <returns>The deep copy.</returns>
        /// <exception cref="System.ArgumentNullException">recipe</exception>
        internal static JaltaVan.VALTETIA.Interfaces.IRecipe Copy(JaltaVan.VALTETIA.Interfaces.IRecipe recipe)
        {
            if (recipe == null)
            {
                throw new ArgumentNullException("recipe");
            }

            Recipe tempRecipe = new Recipe();

            tempRecipe.BasePaintAmount_ml = recipe.BasePaintAmount_ml;
            tempRecipe.CanSize_ml = recipe.CanSize_ml;
            tempRecipe.BasePaintID = recipe.BasePaintID;
            tempRecipe.BasepaintPenalty = recipe.BasepaintPenalty;
            tempRecipe.BasePaintPrice = recipe.BasePaintPrice;
            tempRecipe.BasePaintPreference = recipe.BasePaintPreference;
            tempRecipe.Category = recipe.Category;
            tempRecipe.Method = recipe.Method;
            tempRecipe.Name = recipe.Name;
            tempRecipe.Pastes = new List<JaltaVan.VALTETIA.Interfaces.IPasteInfo>(recipe.Pastes.Count);
            for (int i = 0; i < recipe.Pastes.Count; i++)
            {
                tempRecipe.Pastes.Add(recipe.Pastes[i].Copy());
            }

            tempRecipe.BrandID = recipe.BrandID;
            tempRecipe.ProductID = recipe.ProductID;
            tempRecipe.Qualities = recipe.Qualities.Copy();
            tempRecipe.Differences = recipe.Differences.Copy();
            tempRecipe.MaxDarkLightColorDifference = recipe.MaxDarkLightColorDifference;
            tempRecipe.DoseStDev = recipe.DoseStDev;
            tempRecipe.RelDoseStDev = recipe.RelDoseStDev;
            if (recipe.BackgroundReflectance != null)
            {
                double[] copyReflectance = new double[recipe.BackgroundReflectance.Length];
                Array.Copy(recipe.BackgroundReflectance, copyReflectance, copyReflectance.Length);
                tempRecipe.BackgroundReflectance = copyReflectance;
            }

            tempRecipe.Thickness = recipe.Thickness;
            tempRecipe.BasePaintName = recipe.BasePaintName;
            tempRecipe.Rounding = recipe.Rounding;
            tempRecipe.DisableConstraints = recipe.DisableConstraints;

            return tempRecipe;
        }
        #endregion
    }
}
