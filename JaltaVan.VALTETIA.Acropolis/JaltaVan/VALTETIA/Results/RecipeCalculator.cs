/*
 * Evaluates a paint recipe, made of a base paint plus pastes, by looking up physical data in a
 * product database and running it through Calculator instances. The chain starts with
 * Calculate_Reflections, which turns recipe amounts and K/S data into a reflectance curve. Lab,
 * RGB, colour inconstancy and colour differences are then derived from that curve. Hiding,
 * opacity, contrast and robustness instead rebuild amount arrays and fetch K/S again. Results go
 * into the recipe's Qualities and Differences objects, which are created when missing. Recipe must
 * be assigned before any calculation, and the basic qualities must run before the extended ones,
 * because the extended ones need the stored reflections.
 */
using System;
using JaltaVan.VALTETIA.Acropolis.Databases;
using JaltaVan.VALTETIA.Acropolis.Logging;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.VALTETIA.Interfaces;
using JaltaVan.Valviza.ColorCalculations;
using JaltaVan.Valviza.ColorCalculations.Interop;


namespace JaltaVan.VALTETIA.Results
{
    /// <summary>
    /// Holds one recipe with the database and weight table used to evaluate it; the members share
    /// these three fields instead of passing them around.
    /// </summary>
    internal class RecipeCalculator
    {
        #region Private Fields

        /// <summary>
        /// Recipe under evaluation; it is null until the Recipe property is set, and the
        /// calculation methods dereference it without checking.
        /// </summary>
        private IRecipe _recipe;
        /// <summary>
        /// Passed to most Calculator instances created here; PrepareForCalculations and
        /// RecalculateRecipeQualities overwrite it.
        /// </summary>
        private WeightTableTypes _weightTableType;
        /// <summary>
        /// Source of physical data keyed by brand, product and base paint; PrepareForCalculations
        /// can replace it.
        /// </summary>
        private IProductDatabase _pdb;

        #endregion


        #region Constructors

        /// <summary>
        /// Rejects a null database up front, so later calls can use _pdb directly; no recipe is set
        /// here.
        /// </summary>
        internal RecipeCalculator(WeightTableTypes weightTableType, IProductDatabase pdb)
        {
            if (pdb == null)
                throw new ArgumentNullException("pdb");

            _weightTableType = weightTableType;
            _pdb = pdb;
        }

        #endregion


        #region Internal Properties

        internal IRecipe Recipe
        {
            get
            {
                return _recipe;
            }
            // Rejects null, then stores the recipe before checking the database, so the recipe
            // stays assigned even when no physical model exists.
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                _recipe = value;

                // The lookup only produces an error log entry; nothing about the assignment
                // depends on it.
                if (_pdb.GetPhysicalModel(_recipe.BrandID, _recipe.ProductID, _recipe.BasePaintID) == null)
                {
                    Logger.Log(new LogEntry(1, DateTime.Now, "CALCULATION", "PREPAREFORCALCULATIONS", "ERROR",
                            "No data in productdatabase for brandid: " + _recipe.BrandID + ", productid: " + _recipe.ProductID +
                            ", basepaintid: " + _recipe.BasePaintID + "(" + _recipe.BasePaintName + ")"));
                    return;
                }
            }
        }


        #endregion


        #region Internal Methods

        /// <summary>
        /// Runs the basic then the extended calculation with new settings; the boolean results are
        /// not returned, so the extended step still runs after a failed basic step and then exits
        /// early itself if no reflections were produced.
        /// </summary>
        internal void RecalculateRecipeQualities(double localCurrency2Euro, WeightTableTypes weightTableType, double maxDarkLightDifference,
                                 int maxLayers, ReflectionsInfo tlBackground, double tlLayerThickness)
        {
            _weightTableType = weightTableType;
            _recipe.MaxDarkLightColorDifference = maxDarkLightDifference;

            CalculateBasicRecipeQualities(_weightTableType, _pdb, tlBackground, tlLayerThickness);
            CalculateExtendedRecipeQualities(localCurrency2Euro, _weightTableType, _recipe.MaxDarkLightColorDifference, maxLayers);
        }

        /// <summary>
        /// canSize is in litres while CanSize_ml is in millilitres. For example, changing from 1000
        /// ml to 2.5 gives a factor of 2.5, so a 900 ml base becomes 2250 ml and 3.2 paste shots
        /// become 8. An exactly equal size leaves everything untouched.
        /// </summary>
        internal void ChangeCanSize(double canSize)
        {
            if ((canSize * 1000) != _recipe.CanSize_ml)
            {
                var canSizeFactor  = (canSize * 1000) / _recipe.CanSize_ml;
                // Convert.ToInt32 rounds half to even, so the scaled base amount loses any
                // fraction, while paste shots stay fractional.
                _recipe.BasePaintAmount_ml = Convert.ToInt32(_recipe.BasePaintAmount_ml * canSizeFactor);

                for (var i = 0; i < _recipe.Pastes.Count; ++i)
                {
                    var oldValue = _recipe.Pastes[i].Amount_Shots;
                    _recipe.Pastes[i].Amount_Shots = oldValue*canSizeFactor;
                }

                // Updated last, because the factor above divides by the old size.
                _recipe.CanSize_ml = canSize * 1000;
            }
        }

        /// <summary>
        /// Replaces the weight table and database before the check, so they stay swapped in even
        /// when it returns false; false means no physical model exists for the recipe's brand,
        /// product and base paint.
        /// </summary>
        internal bool PrepareForCalculations(WeightTableTypes weightTableType, IProductDatabase pdb)
        {
            if (pdb == null)
                throw new ArgumentNullException("pdb");

            _weightTableType = weightTableType;
            _pdb = pdb;

            if (pdb.GetPhysicalModel(_recipe.BrandID, _recipe.ProductID, _recipe.BasePaintID) == null)
            {
                Logger.Log(new LogEntry(1, DateTime.Now, "CALCULATION", "PREPAREFORCALCULATIONS", "ERROR",
                        "No data in productdatabase for brandid: " + _recipe.BrandID + ", productid: " + _recipe.ProductID +
                        ", basepaintid: " + _recipe.BasePaintID + "(" + _recipe.BasePaintName + ")"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Produces the reflectance curve plus D65 Lab and RGB. It returns true only after all
        /// three are stored. A missing physical model or any exception, including the
        /// ApplicationException raised when K/S data cannot be built, yields false with a log
        /// entry.
        /// </summary>
        internal bool CalculateBasicRecipeQualities(WeightTableTypes weightTableType, IProductDatabase pdb, ReflectionsInfo tlBackground, double tlLayerThickness)
        {
            if (pdb==null)
                throw new ArgumentNullException("pdb");

            Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "BASICRECIPEQUALITIES", "START", "get productInfo"));

            // The background and thickness stored here are reused later by Calculate_Robustness
            // for its translucent setup; the thickness is kept unchanged when there is no
            // background.
            if (tlBackground != null)
            {
                _recipe.BackgroundReflectance = tlBackground.Reflection;
                _recipe.Thickness = tlLayerThickness;
            }
            else
                _recipe.BackgroundReflectance = null;

            if (!PrepareForCalculations(weightTableType, pdb))
                return false;

            // Paste names are filled in from the database before the calculations that follow.
            Acropolis.Results.Recipe.AddPasteNames(_pdb, _recipe);

            Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "BASICRECIPEQUALITIES", "CONTINUE", "get reflections"));
            try
            {
                if (Calculate_Reflections(tlBackground, tlLayerThickness))
                {
                    Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "BASICRECIPEQUALITIES", "CONTINUE", "get Lab"));

                    _recipe.Qualities.LabD65_10 = Calculate_LabD65_10();
                    _recipe.Qualities.RGBD65_10 = Calculate_RGBD65_10();

                    Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "RECIPEQUALITIES", "END", ""));
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(new LogEntry(1, DateTime.Now, "CALCULATION", "RECIPEQUALITIES", "ERROR", ex.Message));
                return false;
            }
            Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "RECIPEQUALITIES", "END WITH FAILURE", ""));
            return false;
        }

        /// <summary>
        /// Requires reflections from a prior basic calculation; without them it logs and returns
        /// false. Only the Lab/RGB group is guarded, so exceptions from the later steps propagate
        /// to the caller. maxDarkLightColorDifference and maxLayerCount only feed the hiding
        /// calculation.
        /// </summary>
        internal bool CalculateExtendedRecipeQualities(double localCurrency2Euro, WeightTableTypes weightTableType, double maxDarkLightColorDifference, int maxLayerCount)
        {
            //Add check on recipe qulaities and recipe qualties reflections and recipe
            // qualtities reflection reflection
            if (_recipe.Qualities == null || _recipe.Qualities.Reflections == null || _recipe.Qualities.Reflections.Reflection == null)
            {
                Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "EXTENDEDRECIPEQUALITIES", "END",
                        "Cannot calculate (reflection data missing)"));
                return false;
            }

            Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "EXTENDEDRECIPEQUALITIES", "START",
                    "get productInfo"));
            // The result is not checked here; the call refreshes the weight table and only logs
            // when the model is missing.
            PrepareForCalculations(weightTableType, _pdb);

            Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "EXTENDEDRECIPEQUALITIES", "CONTINUE",
                    "get Lab"));
            try
            {
                // A failure in any of these three conversions returns false before pricing,
                // hiding, robustness and the other steps run.
                _recipe.Qualities.LabA_10 = Calculate_LabA_10();
                _recipe.Qualities.RGBA_10 = Calculate_RGBA_10();
                _recipe.Qualities.LabTL84_10 = Calculate_LabTL84_10();
            }
            catch (Exception ex)
            {
                Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "EXTENDEDRECIPEQUALITIES", "GetRGB", ex.Message));
                return false;
            }

            Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "EXTENDEDRECIPEQUALITIES", "CONTINUE",
                    "get ingredient penalty"));
            _recipe.Qualities.IngredientPenalty = Calculate_IngredientPenalty();

            Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "EXTENDEDRECIPEQUALITIES", "CONTINUE",
                    "get pricing - 1"));
            _recipe.Qualities.RelativePrice = Calculate_Price(localCurrency2Euro);

            Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "EXTENDEDRECIPEQUALITIES", "CONTINUE",
                    "get pricing - 2"));
            _recipe.Qualities.DisqualityPrice = Calculate_DQPrice(localCurrency2Euro);

            Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "EXTENDEDRECIPEQUALITIES", "CONTINUE",
                    "get hiding"));
            // These two calls write their own results into Qualities, unlike the assignments
            // around them.
            Calculate_HidingThickness(maxDarkLightColorDifference, maxLayerCount);

            Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "EXTENDEDRECIPEQUALITIES", "CONTINUE",
                    "get robustness/DosingErrordE2000"));
            Calculate_Robustness();

            Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "EXTENDEDRECIPEQUALITIES", "CONTINUE",
                    "get colorinconstancy"));
            _recipe.Qualities.ColorInconstancy = Calculate_ColorInconstancy();

            Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "EXTENDEDRECIPEQUALITIES", "CONTINUE",
                    "get number of pastes"));
            _recipe.Qualities.NumberOfPastes = Calculate_NumberOfPastes();

            Logger.Log(new LogEntry(4, DateTime.Now, "CALCULATION", "EXTENDEDRECIPEQUALITIES", "END", ""));

            return true;
        }

        /// <summary>
        /// Only the D65 CMC difference is computed; it is read from the Lab already stored in
        /// Qualities, so the basic qualities should be calculated first.
        /// </summary>
        internal void CalculateBasicDifferences(MeasuredSample sample)
        {
            if (sample == null)
                throw new ArgumentNullException("sample");

            if (_recipe.Differences == null)
                _recipe.Differences = new RecipeSampleDifferencesInfo();

            _recipe.Differences.dEcmcD65_10 = Calculate_dEcmcD65_10(sample);
        }

        /// <summary>
        /// Compares the sample with the recipe under illuminant A and TL84 and via the D65/A
        /// metamerism index. It also adds the D65 hue difference and a second D65 CMC difference.
        /// </summary>
        internal void CalculateExtendedDifferences(MeasuredSample sample)
        {
            if (sample==null)
                throw new ArgumentNullException("sample");

            if (_recipe.Differences == null)
                _recipe.Differences = new RecipeSampleDifferencesInfo();

            _recipe.Differences.dEcmcA_10 = Calculate_dEcmcA_10(sample);
            _recipe.Differences.dEcmcTL84_10 = Calculate_dEcmcTL84_10(sample);
            _recipe.Differences.MID65_A_10 = Calculate_MI_D65_10_A_10(sample);
            _recipe.Differences.dHueD65_10 = Calculate_dHueD65_10(sample);
            // Same D65 difference as the basic one but with h = 0.2 instead of the default 1.0.
            _recipe.Differences.dEcmcD65_10_1_1_5 = Calculate_dEcmcD65_10(sample, 0.2);
        }

        /// <summary>
        /// The curve is computed only when Qualities has no reflections yet, so an existing curve
        /// is reused as is. In the shown code it returns true on every path that does not throw.
        /// </summary>
        internal bool Calculate_Reflections(ReflectionsInfo tlBackground, double tlLayerThickness)
        {
            double[] reflection = new double[16];
            double[] backgroundReflection = new double[16];
            if (_recipe.Qualities == null)
                _recipe.Qualities = new RecipeQualitiesInfo();

            if (!_recipe.Qualities.HasReflections)
            {
                Calculator calc = new Calculator(_weightTableType);
                calc.SetSaunderson(_pdb.GetSaundersonAlpha(_recipe.BasePaintID), _pdb.GetSaundersonK1(_recipe.BasePaintID), _pdb.GetSaundersonK2(_recipe.BasePaintID));
                double[] amounts = new double[_recipe.Pastes.Count + 1];
                double[,] k;
                double[,] s;

                // Amounts are absolute millilitres with the base paint at index 0 and paste i at i
                // + 1; for example, a 900 ml base with pastes of 30 and 5 ml gives [900, 30, 5].
                for (int i = 0; i < amounts.Length; i++)
                    if (i == 0)
                        amounts[i] = _recipe.BasePaintAmount_ml;
                    else
                        amounts[i] = _recipe.Pastes[i - 1].Amount_ml;

                String bpName = _recipe.BasePaintName;
                string errorMessage = null;
                // A K/S failure aborts with the database's error text;
                // CalculateBasicRecipeQualities catches it and returns false.
                if (!Acropolis.Results.Recipe.GetRecipeKS(_pdb, _recipe, out k, out s, ref errorMessage))
                    throw new ApplicationException(errorMessage);

                //if translucent
                if (tlBackground != null)
                {
                    double[] sabs = _pdb.GetSabs(_recipe.BasePaintID);
                    double[] correctedTlBackgroundReflection = new double[tlBackground.Reflection.Length];

                    Calculator calculator = new Calculator(_weightTableType);
                    calculator.SetSaunderson(_pdb.GetOriginalSaundersonAlpha(_recipe.BasePaintID), _pdb.GetSaundersonK1(_recipe.BasePaintID), _pdb.GetSaundersonK2(_recipe.BasePaintID));
                    calculator.GetSaundersonCorrectedReflectance(tlBackground.Reflection, ref correctedTlBackgroundReflection);
                    calc.GetTheoreticalTranslucentReflectance(amounts, k, s, sabs, correctedTlBackgroundReflection, tlLayerThickness, ref reflection);
                }
                else
                    //calc theorectical reflection
                    calc.GetTheoreticalReflectance(amounts, k, s, backgroundReflection, ref reflection);

                // Sixteen values, matching the length of the arrays allocated at the top of the
                // method.
                _recipe.Qualities.Reflections = new ReflectionsInfo(400, 20, 16, reflection, 0.0, false);
                //apply gloss correction
                _recipe.Qualities.Reflections.GlossCorrection = _pdb.GetGlossCorrection(_recipe.BasePaintID);
                // The flag is cleared before ApplyGlossCorrection runs on the freshly built curve
                // with the base paint's correction value.
                _recipe.Qualities.Reflections.GlossCorrected = false;
                _recipe.Qualities.Reflections.ApplyGlossCorrection();
            }
            return true;
        }

        /// <summary>
        /// Without reflections it returns a zero Lab and does not store it; otherwise the result is
        /// stored in Qualities as well as returned. The sibling Lab and RGB methods below follow
        /// the same pattern.
        /// </summary>
        internal LabInfo Calculate_LabD65_10()
        {
            if (_recipe.Qualities == null)
                _recipe.Qualities = new RecipeQualitiesInfo();

            if (_recipe.Qualities.Reflections == null || _recipe.Qualities.Reflections.Reflection == null)
                return new LabInfo((double)0, (double)0, (double)0);

            _recipe.Qualities.LabD65_10 = Calculate_Lab(Illuminants.D65, Observers.CIE10degree);
            return _recipe.Qualities.LabD65_10;
        }

        internal LabInfo Calculate_LabA_10()
        {
            if (_recipe.Qualities == null)
                _recipe.Qualities = new RecipeQualitiesInfo();

            if (_recipe.Qualities.Reflections == null || _recipe.Qualities.Reflections.Reflection == null)
                return new LabInfo((double)0, (double)0, (double)0);

            _recipe.Qualities.LabA_10 = Calculate_Lab(Illuminants.A, Observers.CIE10degree);
            return _recipe.Qualities.LabA_10;
        }

        internal LabInfo Calculate_LabTL84_10()
        {
            if (_recipe.Qualities == null)
                _recipe.Qualities = new RecipeQualitiesInfo();

            if (_recipe.Qualities.Reflections == null || _recipe.Qualities.Reflections.Reflection == null)
                return new LabInfo((double)0, (double)0, (double)0);

            _recipe.Qualities.LabTL84_10 = Calculate_Lab(Illuminants.TL84, Observers.CIE10degree);
            return _recipe.Qualities.LabTL84_10;
        }

        internal RGBInfo Calculate_RGBD65_10()
        {
            if (_recipe.Qualities == null)
                _recipe.Qualities = new RecipeQualitiesInfo();

            // The missing-reflection fallback is black, (0, 0, 0).
            if (_recipe.Qualities.Reflections == null || _recipe.Qualities.Reflections.Reflection == null)
                return new RGBInfo((byte)0, (byte)0, (byte)0);

            _recipe.Qualities.RGBD65_10 = Calculate_RGB(Illuminants.D65, Observers.CIE10degree);
            return _recipe.Qualities.RGBD65_10;
        }

        internal RGBInfo Calculate_RGBA_10()
        {
            if (_recipe.Qualities == null)
                _recipe.Qualities = new RecipeQualitiesInfo();

            if (_recipe.Qualities.Reflections == null || _recipe.Qualities.Reflections.Reflection == null)
                return new RGBInfo((byte)0, (byte)0, (byte)0);

            _recipe.Qualities.RGBA_10 = Calculate_RGB(Illuminants.A, Observers.CIE10degree);
            return _recipe.Qualities.RGBA_10;
        }

        /// <summary>
        /// Returns -1 when the recipe has no qualities yet. It does not recompute the recipe's Lab
        /// and does not store the result itself; CalculateBasicDifferences and
        /// CalculateExtendedDifferences do that.
        /// </summary>
        internal double Calculate_dEcmcD65_10(MeasuredSample sample, double h=1.0)
        {
            if (sample == null)
                throw new ArgumentNullException("sample");

            if (_recipe.Differences == null)
                _recipe.Differences = new RecipeSampleDifferencesInfo();

            if (_recipe.Qualities == null)
                return -1;

            return Calculate_dEcmc(sample.LabD65_10, _recipe.Qualities.LabD65_10, h);
        }

        /// <summary>
        /// Unlike the D65 variant, it stores its result in Differences as well as returning it.
        /// </summary>
        internal double Calculate_dEcmcA_10(MeasuredSample sample)
        {
            if (sample == null)
                throw new ArgumentNullException("sample");

            if (_recipe.Differences == null)
                _recipe.Differences = new RecipeSampleDifferencesInfo();

            if (_recipe.Qualities == null)
                return -1;

            double result = Calculate_dEcmc(sample.LabA_10, _recipe.Qualities.LabA_10, 1.0);
            _recipe.Differences.dEcmcA_10 = result;
            return result;
        }

        internal double Calculate_dEcmcTL84_10(MeasuredSample sample)
        {
            if (sample == null)
                throw new ArgumentNullException("sample");

            if (_recipe.Differences == null)
                _recipe.Differences = new RecipeSampleDifferencesInfo();

            if (_recipe.Qualities == null)
                return -1;

            double result = Calculate_dEcmc(sample.LabTL84_10, _recipe.Qualities.LabTL84_10, 1.0);
            _recipe.Differences.dEcmcTL84_10 = result;
            return result;
        }

        /// <summary>
        /// The recipe's D65 and A Lab values are recomputed first, so the index reflects the
        /// current reflectance curve; the sample's values are passed before the recipe's.
        /// </summary>
        internal double Calculate_MI_D65_10_A_10(MeasuredSample sample)
        {
            if (sample == null)
                throw new ArgumentNullException("sample");

            if (_recipe.Differences == null)
                _recipe.Differences = new RecipeSampleDifferencesInfo();

            Calculator calculator = new Calculator(_weightTableType);
            Calculate_LabD65_10();
            Calculate_LabA_10();
            double MI = 0.0;

            calculator.GetMIcmc(sample.LabD65_10.ToDoubleArray(), sample.LabA_10.ToDoubleArray(), _recipe.Qualities.LabD65_10.ToDoubleArray(), _recipe.Qualities.LabA_10.ToDoubleArray(), ref MI);

            _recipe.Differences.MID65_A_10 = MI;
            return MI;
        }

        /// <summary>
        /// A fresh bool array is all false, so every paste's penalty is counted.
        /// </summary>
        internal double Calculate_IngredientPenalty()
        {
            return Calculate_IngredientPenalty(new bool[_recipe.Pastes.Count + 1]);
        }

        /// <summary>
        /// Index 0 of optionals stands for the base paint and is never read; the base penalty is
        /// always included, and a true flag at i + 1 leaves out paste i. For example, base penalty
        /// 2 with paste penalties 1 and 3 and flags [_, false, true] gives 3.
        /// </summary>
        internal double Calculate_IngredientPenalty(bool[] optionals)
        {
            double penalty = _recipe.BasepaintPenalty;
            for (int i = 0; i < _recipe.Pastes.Count; i++)
            {
                if (!optionals[i + 1])
                    penalty += _recipe.Pastes[i].PastePenalty;
            }

            return penalty;
        }

        /// <summary>
        /// Recomputes the recipe's D65 Lab and passes it before the sample's; the result is
        /// returned but not stored in Differences here.
        /// </summary>
        internal double Calculate_dHueD65_10(MeasuredSample sample)
        {
            if (sample == null)
                throw new ArgumentNullException("sample");

            if (_recipe.Differences == null)
                _recipe.Differences = new RecipeSampleDifferencesInfo();

            Calculator calculator = new Calculator(_weightTableType);
            Calculate_LabD65_10();

            double hue = 0.0;
            calculator.GetDHUED65FomLab(_recipe.Qualities.LabD65_10.ToDoubleArray(), sample.LabD65_10.ToDoubleArray(), ref hue);
            return hue;
        }

        /// <summary>
        /// Uses each paste's QualityPricePerLiter with caller-supplied amounts in ml; amounts[0] is
        /// ignored and non-positive amounts add nothing. For example, with a 1000 ml can, 20 ml at
        /// 50 per litre adds 1.0, the can scale is 1, and the result is 1.0 × currencyRating +
        /// BasePaintPrice.
        /// </summary>
        internal double Calculate_Price(double currencyRating, double[] amounts)
        {
            double price = 0;
            for (int i = 0; i < _recipe.Pastes.Count; i++)
            {
                IPasteInfo paste = _recipe.Pastes[i];
                if (amounts[i + 1] > 0)
                    price += amounts[i + 1] * paste.QualityPricePerLiter / 1000;
            }
            // price contribution per 1 liter
            price *= 1000 / (_recipe.CanSize_ml);
            // Only the paste total is scaled by currencyRating; BasePaintPrice is added
            // unconverted.
            return price * currencyRating + _recipe.BasePaintPrice;
        }

        /// <summary>
        /// Feeds the recipe's own paste amounts into the QualityPricePerLiter pricing; slot 0 stays
        /// 0 because the base paint is priced separately.
        /// </summary>
        internal double Calculate_DQPrice(double currencyRating)
        {
            double[] amounts = new double[_recipe.Pastes.Count + 1];
            for (int i = 0; i < _recipe.Pastes.Count; i++)
            {
                amounts[i + 1] = _recipe.Pastes[i].Amount_ml;
            }
            return Calculate_Price(currencyRating, amounts);
        }

        /// <summary>
        /// Same scheme as the amounts overload but with PricePerLiter and the recipe's amounts. For
        /// example, in a 2500 ml can, 10 ml at 40 per litre gives 0.4, scaled by 1000 / 2500 to
        /// 0.16 per litre before conversion.
        /// </summary>
        internal double Calculate_Price(double currencyRating)
        {
            double price = 0;
            for (int i = 0; i < _recipe.Pastes.Count; i++)
            {
                IPasteInfo paste = _recipe.Pastes[i];
                if (paste.Amount_ml > 0)
                    price += paste.Amount_ml * paste.PricePerLiter / 1000;
            }
            // price contribution per 1 liter
            price *= 1000 / (_recipe.CanSize_ml);
            return price * currencyRating + _recipe.BasePaintPrice;
        }

        /// <summary>
        /// Counts only pastes with a positive amount, so zero-amount entries kept in the list are
        /// ignored.
        /// </summary>
        internal int Calculate_NumberOfPastes()
        {
            int nbrOfPastes = 0;
            for (int i = 0; i < _recipe.Pastes.Count; ++i)
                if (_recipe.Pastes[i].Amount_ml > 0)
                    nbrOfPastes++;
            return nbrOfPastes;
        }

        /// <summary>
        /// A non-positive film thickness is logged but does not stop the calculation.
        /// </summary>
        internal void Calculate_HidingThickness(double maxDarkLightColorDifference, int maxLayerCount)
        {
            if (_pdb.GetFilmThickness(_recipe.BasePaintID) <= 0)
            {
                Logger.Log(new LogEntry(1, DateTime.Now, "CALCULATION", "LAYERTHICKNESS", "ERROR", "FilmThickness is less or equal to 0"));
            }
            if (_recipe.Qualities == null)
                _recipe.Qualities = new RecipeQualitiesInfo();

            var maxLayers = maxLayerCount;

            // The per-layer film thickness times the layer limit gives the thickness the hiding
            // model starts from; for example, 50 × 4 = 200.
            var totalThickness = _pdb.GetFilmThickness(_recipe.BasePaintID) * (double)(maxLayers);

            //Use this since it calculates the thickness not with infinite thickness
            _recipe.Qualities.LayerThickness = GetLayerThickness(maxDarkLightColorDifference, maxLayerCount, totalThickness);
            // Layers are rounded up; for example, a required 120 with a film of 50 gives 2.4, so 3
            // layers.
            _recipe.Qualities.LayerCount = (int)Math.Ceiling(_recipe.Qualities.LayerThickness / (double)_pdb.GetFilmThickness(_recipe.BasePaintID));
        }

        /// <summary>
        /// Opacity for the full thickness of maxLayerCount films, computed with integer
        /// multiplication, e.g. a film of 40 times 3 layers gives 120.
        /// </summary>
        internal double Calculate_Opacity(int maxLayerCount)
        {
            if (_recipe.Qualities == null)
                _recipe.Qualities = new RecipeQualitiesInfo();

            var maxLayers = maxLayerCount;

            int totalThickness = _pdb.GetFilmThickness(_recipe.BasePaintID) * (int)maxLayers;
            _recipe.Qualities.Opacity = Calculate_OpacityForGivenFilmThickess(totalThickness);
            return _recipe.Qualities.Opacity;
        }

        /// <summary>
        /// Builds volume fractions from the recipe: base 900 ml and one paste of 100 ml over a 1000
        /// ml total give [0.9, 0.1]. The K/S lookup result is not checked here, unlike in
        /// Calculate_Reflections.
        /// </summary>
        internal double Calculate_OpacityForGivenFilmThickess(double filmThickness)
        {
            double[] darkBackground = _pdb.GetLightBackground(_recipe.BasePaintID);
            double[] lightBackground = _pdb.GetDarkBackground(_recipe.BasePaintID);
            //create amounts (percent) based on pastes shots
            double[] amounts = new double[_recipe.Pastes.Count + 1];
            double totalVolume = _recipe.TotalVolume_ml;

            for (int i = 0; i < amounts.Length; i++)
                if (i == 0)
                    amounts[i] = _recipe.BasePaintAmount_ml / totalVolume;
                else
                    amounts[i] = _recipe.Pastes[i - 1].Amount_ml / totalVolume;

            String errorMessage = null;
            double[,] kBase;
            double[,] sBase;
            Acropolis.Results.Recipe.GetRecipeKS(_pdb, _recipe, out kBase, out sBase, ref errorMessage);

            Calculator calculator = new Calculator(_weightTableType);
            calculator.SetSaunderson(_pdb.GetSaundersonAlpha(_recipe.BasePaintID), _pdb.GetSaundersonK1(_recipe.BasePaintID), _pdb.GetSaundersonK2(_recipe.BasePaintID));
            calculator.InitHidingCalculator(lightBackground, darkBackground, filmThickness, kBase, sBase);

            double opacity = 0;
            calculator.GetOpacity(amounts, Illuminants.D65, Observers.CIE10degree, ref opacity);
            return opacity;
        }

        /// <summary>
        /// Contrast ratio for a single film of the base paint's stored thickness, using volume
        /// fractions; the result is stored in Qualities and returned.
        /// </summary>
        internal double Calculate_ContrastRatio()
        {
            if (_recipe.Qualities == null)
                _recipe.Qualities = new RecipeQualitiesInfo();

            double[] darkBackground = _pdb.GetLightBackground(_recipe.BasePaintID);
            double[] lightBackground = _pdb.GetDarkBackground(_recipe.BasePaintID);
            int filmThickness = _pdb.GetFilmThickness(_recipe.BasePaintID);
            //create amounts (percent) based on pastes shots
            double[] amounts = new double[_recipe.Pastes.Count + 1];
            double totalVolume = _recipe.TotalVolume_ml;

            for (int i = 0; i < amounts.Length; i++)
                if (i == 0)
                    amounts[i] = _recipe.BasePaintAmount_ml / totalVolume;
                else
                    amounts[i] = _recipe.Pastes[i - 1].Amount_ml / totalVolume;

            String errorMessage = null;
            double[,] kBase;
            double[,] sBase;
            Acropolis.Results.Recipe.GetRecipeKS(_pdb, _recipe, out kBase, out sBase, ref errorMessage);

            Calculator calculator = new Calculator(_weightTableType);
            calculator.SetSaunderson(_pdb.GetSaundersonAlpha(_recipe.BasePaintID), _pdb.GetSaundersonK1(_recipe.BasePaintID), _pdb.GetSaundersonK2(_recipe.BasePaintID));
            calculator.InitHidingCalculator(lightBackground, darkBackground, filmThickness, kBase, sBase);

            double cr = 0.0;
            calculator.GetContrastRatio(amounts, Illuminants.D65, Observers.CIE10degree, ref cr);
            _recipe.Qualities.ContrastRatio = cr;
            return _recipe.Qualities.ContrastRatio;
        }

        /// <summary>
        /// Stores new dosing deviations on the recipe so the parameterless overload picks them up.
        /// </summary>
        internal double Calculate_Robustness(double dosageStDev, double relDosageStDev)
        {
            _recipe.DoseStDev = dosageStDev;
            _recipe.RelDoseStDev = relDosageStDev;
            return Calculate_Robustness();
        }

        /// <summary>
        /// Uses absolute millilitre amounts and the recipe's dosing deviations. It also uses the
        /// background and thickness stored by CalculateBasicRecipeQualities, where the background
        /// is null for an opaque calculation. Two results come out: robustness is stored and
        /// returned, while the dE2000 dosing error is only stored.
        /// </summary>
        internal double Calculate_Robustness()
        {
            if (_recipe.Qualities == null)
                _recipe.Qualities = new RecipeQualitiesInfo();

            string bpName = _recipe.BasePaintName;
            double[,] kBase;
            double[,] sBase;
            string errorMessage = null;
            Acropolis.Results.Recipe.GetRecipeKS(_pdb, _recipe, out kBase, out sBase, ref errorMessage);

            double[] amounts = new double[_recipe.Pastes.Count + 1];

            for (int i = 0; i < amounts.Length; i++)
                if (i == 0)
                    amounts[i] = _recipe.BasePaintAmount_ml;
                else
                    amounts[i] = _recipe.Pastes[i - 1].Amount_ml;

            Calculator calculator = new Calculator(_weightTableType);
            calculator.SetSaunderson(_pdb.GetSaundersonAlpha(_recipe.BasePaintID), _pdb.GetSaundersonK1(_recipe.BasePaintID), _pdb.GetSaundersonK2(_recipe.BasePaintID));
            calculator.InitRobustnessCalculator(kBase, sBase, _recipe.DoseStDev, _recipe.RelDoseStDev);
            calculator.InitRobustnessCalculatorForTranslucent(_pdb.GetSabs(_recipe.BasePaintID), _recipe.BackgroundReflectance, _recipe.Thickness);

            double robustness = 0;
            calculator.GetRobustness(amounts, ref robustness);
            _recipe.Qualities.Robustness = robustness;

            double robustnessDe = 0;
            calculator.GetDosingErrordE2000(amounts, ref robustnessDe);
            _recipe.Qualities.DosingErrordE2000 = robustnessDe;
            return robustness;
        }

        /// <summary>
        /// Reads Qualities.Reflections without a null check, so callers must have produced
        /// reflections first, as CalculateExtendedRecipeQualities checks.
        /// </summary>
        internal double Calculate_ColorInconstancy()
        {
            Calculator calc = new Calculator(_weightTableType);
            calc.InitColorInconstancyCalculator(Illuminants.TL84, Observers.CIE10degree);

            double result = 0d;
            calc.GetColorInconstancy(_recipe.Qualities.Reflections.Reflection, ref result);
            _recipe.Qualities.ColorInconstancy = result;
            return result;
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Uses a Calculator built without the weight table. thickness goes in as totalThickness
        /// and is overwritten by the required hiding thickness found for the given colour
        /// difference and layer limit.
        /// </summary>
        private double GetLayerThickness(double maxDarkLightColorDifference, int maxLayerCount, double totalThickness)
        {
            var calc = new Calculator();
            calc.SetSaunderson(_pdb.GetSaundersonAlpha(_recipe.BasePaintID), _pdb.GetSaundersonK1(_recipe.BasePaintID), _pdb.GetSaundersonK2(_recipe.BasePaintID));
            var darkBackground = _pdb.GetLightBackground(_recipe.BasePaintID);
            var lightBackground = _pdb.GetDarkBackground(_recipe.BasePaintID);
            var thickness = totalThickness;
            var tuple = GetKandS();
            var k = tuple.k;
            var s = tuple.s;

            calc.InitHidingCalculator(lightBackground, darkBackground, thickness, k, s);
            calc.GetHidingThickness(GetVolumes(), Illuminants.D65, Observers.CIE10degree, maxDarkLightColorDifference, maxLayerCount, ref thickness);
            return thickness;
        }

        /// <summary>
        /// Fields are public so GetKandS can pass them straight as out arguments.
        /// </summary>
        private struct KSTuple { public double[,] k; public double[,] s; }

        /// <summary>
        /// The K/S lookup's success flag and error message are discarded, so the caller gets
        /// whatever the out parameters hold.
        /// </summary>
        private KSTuple GetKandS()
        {
            var result = new KSTuple();

            string errorMessage = null;
            Acropolis.Results.Recipe.GetRecipeKS(_pdb, _recipe, out result.k, out result.s, ref errorMessage);
            return result;
        }

        /// <summary>
        /// Same volume-fraction layout as Calculate_OpacityForGivenFilmThickess: base paint at 0,
        /// each paste at its index + 1, each divided by TotalVolume_ml.
        /// </summary>
        private double[] GetVolumes()
        {
            var volumes = new double[_recipe.Pastes.Count + 1];
            var totalVolume = _recipe.TotalVolume_ml;
            for (int i = 0; i < volumes.Length; i++)
                if (i == 0)
                    volumes[i] = _recipe.BasePaintAmount_ml / totalVolume;
                else
                    volumes[i] = _recipe.Pastes[i - 1].Amount_ml / totalVolume;
            return volumes;
        }

        /// <summary>
        /// Integrates the stored reflectance under the chosen illuminant and observer into XYZ,
        /// then converts that to Lab.
        /// </summary>
        private LabInfo Calculate_Lab(Illuminants ill, Observers obs)
        {
            if (_recipe.Qualities.Reflections == null || _recipe.Qualities.Reflections.Reflection == null)
                return new LabInfo((double)0, (double)0, (double)0);

            Calculator calc = new Calculator(_weightTableType, ill, obs);
            double[] XYZ = new double[3];
            calc.GetXYZFromReflections(_recipe.Qualities.Reflections.Reflection, ref XYZ);
            double[] Lab = new double[3];
            calc.GetLabFromXYZ(XYZ, ref Lab);
            return new LabInfo(Lab);
        }

        /// <summary>
        /// Same XYZ step as Calculate_Lab, then converts to byte RGB with the EASYRGB_2 matrix.
        /// </summary>
        private RGBInfo Calculate_RGB(Illuminants ill, Observers obs)
        {
            if (_recipe.Qualities.Reflections == null || _recipe.Qualities.Reflections.Reflection == null)
                return new RGBInfo((byte)0, (byte)0, (byte)0);

            Calculator calc = new Calculator(_weightTableType, ill, obs);
            double[] XYZ = new double[3];
            calc.GetXYZFromReflections(_recipe.Qualities.Reflections.Reflection, ref XYZ);
            byte[] RGB = new byte[3];
            calc.GetRGBFromXYZ(XYZ, RGBCalculationMatrices.EASYRGB_2, ref RGB);
            return new RGBInfo(RGB[0], RGB[1], RGB[2]);
        }

        /// <summary>
        /// LabImit is converted into samLch and LabSample into imtLch, so GetdEcmc receives the
        /// sample's LCh first and the recipe's second; h is passed through unchanged.
        /// </summary>
        private double Calculate_dEcmc(LabInfo LabSample, LabInfo LabImit, double h = 1.0)
        {
            Calculator calc = new Calculator(_weightTableType);
            double[] samLch = new double[3];
            double[] imtLch = new double[3];

            calc.GetLChFromLab(LabImit.ToDoubleArray(), ref samLch);
            calc.GetLChFromLab(LabSample.ToDoubleArray(), ref imtLch);

            double result = 0.0;
            calc.GetdEcmc(imtLch, samLch, ref result, h);
            return result;
        }


        #endregion
    }
}
