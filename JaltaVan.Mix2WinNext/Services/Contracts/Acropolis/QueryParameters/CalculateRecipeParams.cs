using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Models.Shared.Colors;
using JaltaVan.Mix2WinNext.Models.Shared.Recipes;
using JaltaVan.Mix2WinNext.Models.Shared.Spectro;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.QueryParameters
{
    /// <summary>
    /// Every property is get-only and is set only in the constructor, so an instance cannot change
    /// once built.
    /// </summary>
    public class CalculateRecipeParams : IRecipeParams
    {
        /// <summary>
        /// Creates CalculateRecipeParams with a Sample.
        /// </summary>
        public CalculateRecipeParams(ExtendedBrand selectedBrand, Product selectedProduct, SpectroMeasuredColor measuredColor, ColorantSet colorants = null,
            DispenseEntity dispenseEntity = null, bool isTranslucent = false, int layerThicknessPercentage = 0, RgbBackground selectedBackground = null)
        {
            Brand = selectedBrand;
            Product = selectedProduct;
            Sample = measuredColor;
            // Stored as given. The argument defaults to null, so consumers must handle a missing
            // ColorantSet.
            ColorantSet = colorants;
            // Null unless the caller passed a dispense entity.
            DispenseEntity = dispenseEntity;
            IsTranslucent = isTranslucent;
            // Stored unchecked. The documented range of 0 to 75 in steps of 5 is not enforced
            // here, so callers must pass a valid value.
            LayerThicknessPercentage = layerThicknessPercentage;
            // May be null because the argument defaults to null, including when IsTranslucent is
            // true.
            SelectedBackground = selectedBackground;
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
        /// The SpectroSample, which is the actual color to turn into a color formula.
        /// </summary>
        public SpectroMeasuredColor Sample { get; }

        /// <summary>
        /// The colorants that need to be used. ReadOnly.
        /// </summary>
        public ColorantSet ColorantSet { get; }

        /// <summary>
        /// Only used for reporting, substrateID is added to the package so we verify if the correct illuminant isused...
        /// </summary>
        public DispenseEntity DispenseEntity { get; }

        /// <summary>
        /// Positive number (0-75 in increments of 5), only used when the opaque value is assesed. 
        /// For all other calls(or override) we keep it 0.
        /// The layer thickness percentage defines how much "paint" is put on a sheet of paper(assuming it isn't complete opaque).
        /// </summary>
        public int LayerThicknessPercentage { get; }

        /// <summary>
        /// Indicating a translucent color formula. When this value is true, the background RGB values are added to the UDCP package.
        /// Translucent color formulas should not be used when opacity is used/targeted(don't mix comercial with industrial colors).
        /// </summary>
        public bool IsTranslucent { get; }

        /// <summary>
        /// decides if the formula is of translucent/washable/scrubable nature
        /// </summary>
        public RgbBackground SelectedBackground { get; }
    }
}
