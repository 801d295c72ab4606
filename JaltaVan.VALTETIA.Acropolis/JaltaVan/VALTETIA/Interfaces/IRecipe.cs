/*
 * Declares a recipe: a background reflectance array, thickness, dose spread and quality and
 * difference results, then the formula (base paint, brand, product, can size, price, preference,
 * pastes), plus category, calculation method, rounding state and a dark-light color difference
 * limit.
 */
using System.Collections.Generic;

namespace JaltaVan.VALTETIA.Interfaces
{
    public interface IRecipe
    {
        string Name { get; set; }

        #region CrCn

        double[] BackgroundReflectance { get; set; }
        double Thickness { get; set; }

        bool DisableConstraints { get; set; }

        double DoseStDev { get; set; }
        double RelDoseStDev { get; set; }

        JaltaVan.VALTETIA.Acropolis.Results.RecipeQualitiesInfo Qualities { get; set; }
        JaltaVan.VALTETIA.Acropolis.Results.RecipeSampleDifferencesInfo Differences { get; set; }

        #endregion //CrCn

        #region GetFormula

        int BasePaintID { get; set; }
        string BasePaintName { get; set; }

        int BrandID { get; set; }
        int ProductID { get; set; }

        /// <summary>
        /// Base paint quantity is kept in two units, millilitres and shots, each settable on its
        /// own, as IPasteInfo does for pastes.
        /// </summary>
        double BasePaintAmount_ml { get; set; }
        double BasePaintAmount_Shots { get; set; }
        double BasepaintPenalty { get; set; }

        double CanSize_ml { get; set; }

        double BasePaintPrice { get; set; }
        double BasePaintPreference { get; set; }

        /// <summary>
        /// The whole list is settable, so a caller may swap the list instance rather than only edit
        /// its entries.
        /// </summary>
        List<IPasteInfo> Pastes { get; set; }

        /// <summary>
        /// Totals have getters only and cannot be assigned through this interface.
        /// </summary>
        double TotalVolume_Shots { get; }
        double TotalVolume_ml { get; }

        #endregion //GetFormula

        #region New members

        int Category { get; set; }
        JaltaVan.VALTETIA.Acropolis.Parameters.CalculationMethod Method { get; set; }
        JaltaVan.VALTETIA.Acropolis.Enumerations.RoundingState Rounding { get; set; }

        double MaxDarkLightColorDifference { get; set; }

        #endregion

        /// <summary>
        /// Redeclares ToString in the contract; every object already has it through System.Object.
        /// </summary>
        string ToString();
    }
}
