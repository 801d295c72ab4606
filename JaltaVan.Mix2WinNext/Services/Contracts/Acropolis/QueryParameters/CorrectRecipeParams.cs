using JaltaVan.VALTETIA.Acropolis.Enumerations;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Models.Shared.Colors;
using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
using JaltaVan.Mix2WinNext.Models.Shared.Spectro;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.QueryParameters
{
    public class CorrectRecipeParams : IRecipeParams
    {
        /// <summary>
        /// Chains to the private constructor and then sets Recipe. The dispense entity overload
        /// never sets Recipe, so it stays null there.
        /// </summary>
        public CorrectRecipeParams(ExtendedBrand selectedBrand, Product selectedProduct, Recipe recipe, SpectroMeasuredColor measuredColor,
            ColorantSet colorantSet, bool disableConstraints, ColorCorrectionTypes correctionType = ColorCorrectionTypes.MatchAppearanceOnly,
            bool convertAfterCorrection = true, bool isTranslucent = false, int layerThicknessPercentage = 0, RgbBackground selectedBackground = null)
            : this(selectedBrand, selectedProduct, measuredColor, colorantSet, disableConstraints, correctionType, convertAfterCorrection, isTranslucent, layerThicknessPercentage, selectedBackground)
        {
            // Assigned after the chained constructor runs, since only this overload receives a
            // recipe.
            Recipe = recipe;
        }

        /// <summary>
        /// Private core that sets everything except Recipe and DispenseEntity. Both public
        /// constructors go through it.
        /// </summary>
        private CorrectRecipeParams(ExtendedBrand selectedBrand, Product selectedProduct, SpectroMeasuredColor sample,
            ColorantSet colorantSet, bool disableConstraints, ColorCorrectionTypes correctionType = ColorCorrectionTypes.MatchAppearanceOnly,
            bool convertAfterCorrection = true, bool isTranslucent = false, int layerThicknessPercentage = 0, RgbBackground selectedBackground = null)
        {
            Brand = selectedBrand;
            Product = selectedProduct;
            Sample = sample;
            ColorCorrectionType = correctionType;
            Colorants = colorantSet;
            ConvertAfterCorrection = convertAfterCorrection;
            // Taken straight from the caller. No constructor gives it a default.
            DisableConstraints = disableConstraints;
            IsTranslucent = isTranslucent;
            // Stored without checking the documented range of 0 to 75.
            LayerThicknessPercentage = layerThicknessPercentage;
            SelectedBackground = selectedBackground;
        }

        /// <summary>
        /// Brand and Product are read from dispenseEntity in the initializer, so a null
        /// dispenseEntity throws NullReferenceException before the body runs.
        /// convertAfterCorrection is always true here.
        /// </summary>
        public CorrectRecipeParams(DispenseEntity dispenseEntity, SpectroMeasuredColor sample, ColorantSet colorantSet, bool disableConstraints,
            ColorCorrectionTypes correctionType, bool isTranslucent = false, int layerThicknessPercentage = 0, RgbBackground selectedBackground = null) :
            this(dispenseEntity.Brand, dispenseEntity.Product, sample, colorantSet, disableConstraints, correctionType,
                convertAfterCorrection: true, isTranslucent: isTranslucent, layerThicknessPercentage: layerThicknessPercentage, selectedBackground: selectedBackground)
        {
            // Only this overload sets DispenseEntity; the recipe overload leaves it null.
            DispenseEntity = dispenseEntity;
        }

        /// <summary>
        /// Selected brand.
        /// </summary>
        public ExtendedBrand Brand { get; }

        /// <summary>
        /// Selected product.
        /// </summary>
        public Product Product { get; }

        /// <summary>
        /// Original recipe. Optional.
        /// </summary>
        public Recipe Recipe { get; }

        /// <summary>
        /// The SpectroSample, which is the actual color to turn into a color recipe.
        /// </summary>
        public SpectroMeasuredColor Sample { get; }

        /// <summary>
        /// Only used for reporting. DispenseEntity is used to get substrateID. Remove when substrateID is only needed.
        /// </summary>
        public DispenseEntity DispenseEntity { get; }

        /// <summary>
        /// The way in which a recipe needs to correct.
        /// </summary>
        public ColorCorrectionTypes ColorCorrectionType { get; }

        /// <summary>
        /// Use the full constraint set for colorants. This should normaly be true.
        /// </summary>
        public bool DisableConstraints { get; }

        /// <summary>
        /// The colorants that need to be used.
        /// </summary>
        public ColorantSet Colorants { get; }

        /// <summary>
        /// In some special occassions, one wants to do the correction, but not convert the resulting XYZtints to shots.
        /// This mechanism can be used to calculate the performance of a bank when changing things like substrate, target, correction type et al.
        /// </summary>
        public bool ConvertAfterCorrection { get; }

        /// <summary>
        /// Indicating a translucent color formula. When this value is true, the background RGB values are added to the UDCP package.
        /// Translucent color formulas should not be used when opacity is used/targeted(don't mix comercial with industrial colors).
        /// </summary>
        public bool IsTranslucent { get; }

        /// <summary>
        /// Positive number (0-75 in increments of 5), only used when the opaque value is assesed. 
        /// For all other calls(or override) we keep it 0.
        /// The layer thickness percentage defines how much "paint" is put on a sheet of paper(assuming it isn't complete opaque).
        /// </summary>
        public int LayerThicknessPercentage { get; }

        /// <summary>
        /// decides if the formula is of translucent/washable/scrubable nature
        /// </summary>
        public RgbBackground SelectedBackground { get; }
    }
}
