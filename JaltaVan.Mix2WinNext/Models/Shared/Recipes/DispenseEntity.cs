using System;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Valviza.Standards;
using JaltaVan.Valviza.Standards.Base;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Models.Shared.Colors;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Models.Shared.Spectro;
using JaltaVan.VALTETIA.Acropolis.Results;
using JaltaVan.VALTETIA.Acropolis.Enumerations;
using Reflections = JaltaVan.Mix2WinNext.Models.Shared.Spectro.Reflections;

namespace JaltaVan.Mix2WinNext.Models.Shared.Recipes
{
    /// <summary>
    /// Selection, color data and colorants of one dispense. WithColorants, DefaultValues,
    /// WithUniqueColorProperties and CalculateDifferenceToDispense return copies and leave this
    /// instance unchanged.
    /// </summary>
    public class DispenseEntity : IUniqueColorProperties
    {
        public DispenseEntity() { }

        /// <summary>
        /// A shallow copy: every reference is shared except Colorants, which becomes a new list
        /// holding the same colorant objects. Throws on a null source.
        /// </summary>
        public DispenseEntity(DispenseEntity dispenseEntity)
        {
            dispenseEntity.ThrowArgumentNullIfNull(nameof(dispenseEntity));
            Brand = dispenseEntity.Brand;
            Product = dispenseEntity.Product;
            Cansize = dispenseEntity.Cansize;
            ProductBasePaint = dispenseEntity.ProductBasePaint;
            Customer = dispenseEntity.Customer;
            RecipeId = dispenseEntity.RecipeId;
            PigmentClassification = dispenseEntity.PigmentClassification;
            LargoRecipeID = dispenseEntity.LargoRecipeID;
            DateCreated = dispenseEntity.DateCreated;
            Laboratory = dispenseEntity.Laboratory;
            ColorCollectionColorId = dispenseEntity.ColorCollectionColorId;
            ColorId = dispenseEntity.ColorId;
            ColorName = dispenseEntity.ColorName;
            ColorNumber1 = dispenseEntity.ColorNumber1;
            ColorNumber2 = dispenseEntity.ColorNumber2;
            ColorCollectionId = dispenseEntity.ColorCollectionId;
            ColorCollectionName = dispenseEntity.ColorCollectionName;
            Reflections = dispenseEntity.Reflections;
            OriginalColorReflectance = dispenseEntity.OriginalColorReflectance;
            Gloss2014 = dispenseEntity.Gloss2014;
            Colorants = new List<DispenseColorant>(dispenseEntity.Colorants);
            Comment = dispenseEntity.Comment;
            OrderReference = dispenseEntity.OrderReference;
            Rgb = dispenseEntity.Rgb;
            CieL = dispenseEntity.CieL;
            Ciea = dispenseEntity.Ciea;
            Cieb = dispenseEntity.Cieb;
            SapArticleId = dispenseEntity.SapArticleId;
            IsTranslucent = dispenseEntity.IsTranslucent;
            LayerThicknessPercentage = dispenseEntity.LayerThicknessPercentage;
            Background = dispenseEntity.Background;
        }

        /// <summary>
        ///     Gets or sets the brand.
        /// </summary>
        /// <value>
        ///     The brand.
        /// </value>
        public ExtendedBrand Brand
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the product.
        /// </summary>
        /// <value>
        ///     The product.
        /// </value>
        public Product Product
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the cansize.
        /// </summary>
        /// <value>
        ///     The cansize.
        /// </value>
        public Cansize Cansize
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the product base paint.
        /// </summary>
        /// <value>
        ///     The product base paint.
        /// </value>
        public ProductBasepaint ProductBasePaint
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the sap article identifier.
        /// </summary>
        /// <value>
        ///     The sap article identifier.
        /// </value>
        public string SapArticleId
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the customer.
        /// </summary>
        /// <value>
        ///     The customer.
        /// </value>
        public Customer Customer
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the recipe identifier.
        /// </summary>
        /// <value>
        ///     The recipe identifier.
        /// </value>
        public int? RecipeId
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the date created.
        /// </summary>
        /// <value>
        ///     The date created.
        /// </value>
        public string DateCreated
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the laboratory.
        /// </summary>
        /// <value>
        ///     The laboratory.
        /// </value>
        public string Laboratory
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the color collection color identifier.
        /// </summary>
        /// <value>
        ///     The color collection color identifier.
        /// </value>
        public int? ColorCollectionColorId
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the color identifier.
        /// </summary>
        /// <value>
        ///     The color identifier.
        /// </value>
        public int? ColorId
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the name of the color.
        /// </summary>
        /// <value>
        ///     The name of the color.
        /// </value>
        public string ColorName
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the color number1.
        /// </summary>
        /// <value>
        ///     The color number1.
        /// </value>
        public string ColorNumber1
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the color number2.
        /// </summary>
        /// <value>
        ///     The color number2.
        /// </value>
        public string ColorNumber2
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the name of the color collection.
        /// </summary>
        /// <value>
        ///     The name of the color collection.
        /// </value>
        public string ColorCollectionName
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the color collection identifier.
        /// </summary>
        /// <value>
        ///     The color collection identifier.
        /// </value>
        public int? ColorCollectionId
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the reflections.
        /// </summary>
        /// <value>
        ///     The reflections.
        /// </value>
        public Reflections Reflections { get; private set; }

        /// <summary>
        ///     Gets or sets the reflections.
        /// </summary>
        public JaltaVan.Valviza.Standards.Reflections OriginalColorReflectance
        {
            get;
            private set;
        }

        /// <summary>
        ///     Gets or sets the gloss2014.
        /// </summary>
        /// <value>
        ///     The gloss2014.
        /// </value>
        public double? Gloss2014
        {
            get;
            private set;
        }

        /// <summary>
        /// Starts empty, but the copy constructor throws when this is set to null.
        /// </summary>
        public List<DispenseColorant> Colorants { get; set; } = new List<DispenseColorant>();

        /// <summary>
        ///     Gets or sets the RGB.
        /// </summary>
        /// <value>
        ///     The RGB.
        /// </value>
        public string Rgb
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the cie l.
        /// </summary>
        /// <value>
        ///     The cie l.
        /// </value>
        public double CieL
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the ciea.
        /// </summary>
        /// <value>
        ///     The ciea.
        /// </value>
        public double Ciea
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the cieb.
        /// </summary>
        /// <value>
        ///     The cieb.
        /// </value>
        public double Cieb
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the comment.
        /// </summary>
        /// <value>
        ///     The comment.
        /// </value>
        public string Comment
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the order reference number
        /// </summary>
        /// <value>
        ///     The order reference number
        /// </value>
        public string OrderReference
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the pigment classification, used by Largo
        /// </summary>
        /// <value>
        ///     The pigment classification
        /// </value>
        public string PigmentClassification
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the largo recipe identifier.
        /// </summary>
        /// <value>
        ///     The largo recipe identifier.
        /// </value>
        public string LargoRecipeID
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is translucent.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is translucent; otherwise, <c>false</c>.
        /// </value>
        public bool IsTranslucent
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the layer thickness percentage.
        /// </summary>
        /// <value>
        ///     The layer thickness percentage.
        /// </value>
        public int LayerThicknessPercentage
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the background.
        /// </summary>
        /// <value>
        ///     The background.
        /// </value>
        public RgbBackground Background
        {
            get;
            set;
        }

        /// <summary>
        /// Does nothing for a null color. Reflections change only when a reflectance is found. Rgb
        /// and Lab are always overwritten, with a missing Lab value becoming 0.
        /// </summary>
        public void SetColorInformation(FoundColor foundColor, int? tintingSystemId)
        {
            if (foundColor == null)
            {
                return;
            }

            Reflectance reflectance = foundColor.GetReflectance(tintingSystemId);

            if (reflectance != null)
            {
                SetColorReflections(reflectance);
            }
            
            SetColorInformation(foundColor.Rgb, foundColor.CieL, foundColor.Ciea, foundColor.Cieb);
        }

        public void SetColorInformation(ColorCollectionColor colorCollectioncolor)
        {
            // Takes the first reflectance whatever its tinting system. For a null argument, Rgb
            // becomes null and Lab becomes 0, while the reflections stay as they were.
            var reflectance = colorCollectioncolor?.Color?.ColorReflectances?.FirstOrDefault()?.Reflectance;

            if (reflectance != null)
            {
                SetColorReflections(reflectance);
            }

            SetColorInformation(colorCollectioncolor?.Rgb, colorCollectioncolor?.CieL,
                colorCollectioncolor?.CieA, colorCollectioncolor?.CieB);
        }

        public void SetColorInformation(Reflectance reflectance)
        {
            if (reflectance == null)
            {
                return;
            }

            SetColorReflections(reflectance);

            SetColorInformation(reflectance.Rgb, reflectance.CieL, reflectance.Ciea, reflectance.Cieb);
        }

        /// <summary>
        /// Replaces only Reflections; OriginalColorReflectance and Gloss2014 keep their earlier
        /// values.
        /// </summary>
        public void SetColorInformation(Reflections reflection, string rgb, double? cieL, double? ciea, double? cieb)
        {
            Reflections = reflection;
            SetColorInformation(rgb, cieL, ciea, cieb);
        }

        /// <summary>
        /// RGB and Lab are taken from the D65/10 results; qualities must not be null.
        /// </summary>
        public void SetColorInformation(RecipeQualitiesInfo qualities)
        {
            var rgbColor = new RgbColor(qualities.RGBD65_10.R, qualities.RGBD65_10.G, qualities.RGBD65_10.B);
            var reflections = new Reflections(qualities.Reflections.StartWavelength,
                qualities.Reflections.WavelengthInterval,
                qualities.Reflections.WavelengthCount, qualities.Reflections.Reflection);
            SetColorInformation(reflections, rgbColor.ToRgbHexString(), qualities.LabD65_10.L, qualities.LabD65_10.A,
                qualities.LabD65_10.B);
        }

        public void SetColorInformation(SpectroMeasuredColor spectroContextMeasuredColor)
        {
            var reflections = new Reflections(spectroContextMeasuredColor.Reflections);

            // We do not need SCE in the color overview reflections
            reflections.ReflectionsData.ReflectionsSCE = new double[] { };

            SetColorInformation(reflections, spectroContextMeasuredColor.Rgb, spectroContextMeasuredColor.LabD65_10.L,
                                spectroContextMeasuredColor.LabD65_10.A, spectroContextMeasuredColor.LabD65_10.B);
        }

        /// <summary>
        /// Lab is reset to 0, the same value used for a missing Lab, so cleared and unknown look
        /// alike. OriginalColorReflectance and Gloss2014 are kept.
        /// </summary>
        public void ClearColorInformation()
        {
            Reflections = null;
            Rgb = null;
            CieL = 0;
            Ciea = 0;
            Cieb = 0;
        }

        public void SetColorInformation(string rgb, double? cieL, double? ciea, double? cieb)
        {
            Rgb = rgb;
            CieL = cieL ?? 0;
            Ciea = ciea ?? 0;
            Cieb = cieb ?? 0;
        }

        /// <summary>
        ///     Sets the color reflections.
        /// </summary>
        /// <param name="originalReflectance">The original reflectance.</param>
        private void SetColorReflections(Reflectance originalReflectance)
        {
            // Both reflection forms and the gloss come from the same reflectance, so they always
            // change together here.
            var reflectionsParam = ReflectanceDeserializer.Parse(originalReflectance);
            Reflections = reflectionsParam;

            var originalReflections = BaseSerialization<JaltaVan.Valviza.Standards.Reflections>.Deserialize(originalReflectance.Data);
            OriginalColorReflectance = originalReflections;

            Gloss2014 = originalReflectance.Gloss2014;
        }

        /// <summary>
        /// The copy drops RecipeId and Laboratory and uses the given list itself, not a copy of it.
        /// </summary>
        public DispenseEntity WithColorants(List<DispenseColorant> dispenseColorants)
        {
            return new DispenseEntity(this)
            {
                RecipeId = null,
                Laboratory = null,
                Colorants = dispenseColorants
            };
        }

        /// <summary>
        /// Every call gets a new Guid. Colorants with zero or negative shots are left out, and the
        /// rest are copied so the job shares none with this entity. CanHeight is 0 when the can
        /// size has no base-paint entry.
        /// </summary>
        public IHistoryUdcpDispenseJob CreateUdcpJob(DispenseFlows origin, int nrOfCans = 1)
        {
            return new HistoryUdcpDispenseJob
            {
                Identifier = Guid.NewGuid(),
                Brand = Brand,
                Product = Product,
                ProductBasepaint = ProductBasePaint,
                CanHeight = Cansize?.ProductBasepaintCansizes?.FirstOrDefault()?.Height ?? 0,
                SapArticleId = SapArticleId,
                NrOfCans = nrOfCans,
                Cansize = Cansize,
                RecipeId = RecipeId,
                ColorId = ColorId,
                ColorName = ColorName,
                ColorNumber1 = ColorNumber1,
                ColorNumber2 = ColorNumber2,
                ColorCollectionId = ColorCollectionId,
                ColorCollectionName = ColorCollectionName,
                Customer = Customer,
                Comment = Comment,
                OrderReference = OrderReference,
                Origin = origin,
                Rgb = Rgb,
                CieL = CieL,
                Ciea = Ciea,
                Cieb = Cieb,
                Reflections = Reflections?.ToValvizaStandardsReflections(),
                OriginalReflections = OriginalColorReflectance,
                Colorants = Colorants
                            .Where(c => c.Shots > 0.0)
                            .Select(col => new DispenseColorant(col))
                            .ToList()
            };
        }

        /// <summary>
        /// ProductBasePaint, Product and Cansize must be set. Keeps colorants with positive shots,
        /// taking the first per ColorantId, and numbers StepId from 1 in that order. For shots A 2,
        /// B 0, A 1, C 3 the steps are A with 2 as step 1 and C with 3 as step 2.
        /// </summary>
        public Recipe ToRecipe()
        {
            var stepId = 1;
            return new Recipe
            {
                ProductBasepaintId = ProductBasePaint.ProductBasepaintId,
                TintingSystemId = Product.TintingSystemId,
                CansizeId = Cansize.CansizeId,
                Description = string.Empty,
                DateCreated = DateTime.Now,
                Laboratory = string.Empty,
                PriceLevel = null,
                PigmentClassification = null,
                LargoRecipeID = null,
                RecipeColorants = Colorants.Where(c => c.Shots > 0.0)
                                           .DistinctBy(c => c.ColorantId)
                                           .Select(c => new RecipeColorant
                                           {
                                               ProductBasepaintId = ProductBasePaint.ProductBasepaintId,
                                               TintingSystemId = Product.TintingSystemId,
                                               ColorantId = c.ColorantId,
                                               Volume = c.Shots,
                                               StepId = stepId++
                                           }).ToList()
            };
        }

        /// <summary>
        /// Only colorants of the corrected recipe are considered; those found only in this entity
        /// are left out. Results at or below zero, or within the tolerance of zero, are dropped,
        /// and the rest are rounded to the shot fraction. For current 5 and corrected 3, Full gives
        /// 2, while Underdosage gives -2, which is dropped.
        /// </summary>
        public DispenseEntity CalculateDifferenceToDispense(CalculatedRecipe correctedRecipe,
            ColorCorrectionTypes colorCorrectionType)
        {
            // The tolerance is a tenth of the shot rounding fraction.
            var acceptedVariation = AppSettings.ShotRoundingFraction / 10;

            var colorantDispenseList = new List<DispenseColorant>();

            // loop through the resulting list of the attempted match
            foreach (var colorant in correctedRecipe.Colorants)
            {
                var mixmanColorant = Colorants.FirstOrDefault(e => e.ColorantId == colorant.ColorantId);

                var dispenseShots = colorant.Shots;

                switch (colorCorrectionType)
                {
                    case ColorCorrectionTypes.Full:
                        // Without a current colorant, Full and Underdosage dispense the corrected
                        // amount as it is.
                        if (mixmanColorant != null)
                        {
                            dispenseShots = mixmanColorant.Shots - colorant.Shots;
                        }

                        break;
                    case ColorCorrectionTypes.Underdosage:
                        if (mixmanColorant != null)
                        {
                            dispenseShots = colorant.Shots - mixmanColorant.Shots;
                        }

                        break;
                    case ColorCorrectionTypes.Overdosage:
                        dispenseShots = 0;
                        break;
                    case ColorCorrectionTypes.NoCorrection:
                        // Do nothing
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(colorCorrectionType), colorCorrectionType, null);
                }

                // dispense a nonzero, positive amount
                if (dispenseShots <= 0.0 || dispenseShots.ApproximatelyEquals(0.0, acceptedVariation))
                {
                    continue;
                }

                var newColorant = new DispenseColorant(
                                    colorant.ColorantId,
                                    colorant.Name,
                                    dispenseShots.RoundToShotFraction(),
                                    colorant.DoNotDispense,
                                    colorant.Density,
                                    colorant.Cansize,
                                    colorant.Shotsize,
                                    colorant.Rgb);
                colorantDispenseList.Add(newColorant);
            }

            return WithColorants(colorantDispenseList);
        }
        /// <summary>
        /// Clears the recipe and color ids. The date is today's short date string, formatted by the
        /// current culture.
        /// </summary>
        public DispenseEntity DefaultValues()
        {
            return new DispenseEntity(this)
            {
                RecipeId = null,
                PigmentClassification = null,
                ColorId = null,
                ColorCollectionColorId = null,
                LargoRecipeID = null,
                Laboratory = string.Empty,
                DateCreated = DateTime.Now.ToShortDateString()
            };
        }

        /// <summary>
        /// Takes only ColorNumber1 and Comment; the argument must not be null.
        /// </summary>
        public DispenseEntity WithUniqueColorProperties(IUniqueColorProperties uniqueColorProperties)
        {
            return new DispenseEntity(this)
            {
                ColorNumber1 = uniqueColorProperties.ColorNumber1,
                Comment = uniqueColorProperties.Comment
            };
        }
    }
}
