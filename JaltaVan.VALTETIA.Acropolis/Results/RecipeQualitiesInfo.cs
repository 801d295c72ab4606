namespace JaltaVan.VALTETIA.Acropolis.Results
{
    /// <summary>
    ///  Contains the qualities of a recipe.
    /// </summary>
    public class RecipeQualitiesInfo 
    {
        /// <summary>
        /// Whether reflections have been set
        /// </summary>
        private bool _hasReflections;

        /// <summary>
        /// The reflections
        /// </summary>
        private ReflectionsInfo _reflections = new ReflectionsInfo();

        /// <summary>
        /// Initializes a new instance of the <see cref="RecipeQualitiesInfo"/> class.
        /// </summary>
        internal RecipeQualitiesInfo()
        {
            // All colour values start as zero objects instead of null, so Copy can call Copy on
            // each of them. The reflections field is not assigned through the property here, so
            // HasReflections stays false.
            this.RGBA_10 = new RGBInfo(0, 0, 0);
            this.RGBD65_10 = new RGBInfo(0, 0, 0);

            this.LabA_10 = new LabInfo(0.0, 0.0, 0.0);
            this.LabD65_10 = new LabInfo(0.0, 0.0, 0.0);
            this.LabTL84_10 = new LabInfo(0.0, 0.0, 0.0);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RecipeQualitiesInfo" /> class.
        /// </summary>
        /// <param name="labD6510">The lab d6510.</param>
        /// <param name="labA10">The lab a10.</param>
        /// <param name="labTL8410">The lab tl8410.</param>
        /// <param name="RGBD6510">The rg b_ d6510.</param>
        /// <param name="RGBA10">The rg b_ A10.</param>
        /// <param name="reflections">The reflections.</param>
        internal RecipeQualitiesInfo(LabInfo labD6510, LabInfo labA10, LabInfo labTL8410, RGBInfo RGBD6510, RGBInfo RGBA10, ReflectionsInfo reflections)
        {
            this.LabD65_10 = labD6510;
            this.LabA_10 = labA10;
            this.LabTL84_10 = labTL8410;

            this.RGBD65_10 = RGBD6510;
            this.RGBA_10 = RGBA10;

            // Assigning through the property marks this instance as having reflections, even when
            // the argument is null.
            this.Reflections = reflections;
        }

        /// <summary>
        /// Resets the reflections.
        /// </summary>
        internal void ResetReflections()
        {
            // Clearing the flag and replacing the object return the instance to the same state the
            // parameterless constructor leaves. Any caller still holding the old ReflectionsInfo
            // is not affected.
            this._hasReflections = false;
            // A new instance is assigned rather than null, so Reflections stays non-null after a
            // reset.
            this._reflections = new ReflectionsInfo();
        }

        /// <summary>
        /// Gets or sets the LAB d6510.
        /// </summary>
        /// <value>
        /// The LAB d6510.
        /// </value>
        public LabInfo LabD65_10 { get; set; }

        /// <summary>
        /// Gets or sets the LAB a10.
        /// </summary>
        /// <value>
        /// The LAB a10.
        /// </value>
        public LabInfo LabA_10 { get; set; }

        /// <summary>
        /// Gets or sets the LAB tl8410.
        /// </summary>
        /// <value>
        /// The LAB tl8410.
        /// </value>
        public LabInfo LabTL84_10 { get; set; }

        /// <summary>
        /// Gets or sets the rg b_ d6510.
        /// </summary>
        /// <value>
        /// The rg b_ d6510.
        /// </value>
        public RGBInfo RGBD65_10 { get; set; }

        /// <summary>
        /// Gets or sets the rg b_ A10.
        /// </summary>
        /// <value>
        /// The rg b_ A10.
        /// </value>
        public RGBInfo RGBA_10 { get; set; }

        /// <summary>
        /// Gets or sets the reflections.
        /// </summary>
        /// <value>
        /// The reflections.
        /// </value>
        public ReflectionsInfo Reflections
        {
            get
            {
                return this._reflections; 
            }

            set
            {
                this._reflections = value;
                // The flag is set on every assignment, including an assignment of null. It does
                // not show whether the value holds any data.
                this._hasReflections = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has reflections or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has reflections; otherwise, <c>false</c>.
        /// </value>
        internal bool HasReflections
        {
            get
            {
                return this._hasReflections;
            }

            set
            {
                this._hasReflections = true;
            }
        }

        /// <summary>
        /// Gets or sets the ingredient penalty.
        /// </summary>
        /// <value>
        /// The ingredient penalty.
        /// </value>
        public double IngredientPenalty { get; set; }

        /// <summary>
        /// Gets or sets the relative price.
        /// </summary>
        /// <value>
        /// The relative price.
        /// </value>
        public double RelativePrice { get; set; }

        /// <summary>
        /// Gets or sets the disquality price.
        /// </summary>
        /// <value>
        /// The disquality price.
        /// </value>
        public double DisqualityPrice { get; set; }

        /// <summary>
        /// Gets or sets the layer thickness.
        /// </summary>
        /// <value>
        /// The layer thickness.
        /// </value>
        public double LayerThickness { get; set; }

        /// <summary>
        /// Gets or sets the layer count.
        /// </summary>
        /// <value>
        /// The layer count.
        /// </value>
        public int LayerCount { get; set; }

        /// <summary>
        /// Gets or sets the robustness.
        /// </summary>
        /// <value>
        /// The robustness.
        /// </value>
        public double Robustness { get; set; }

        /// <summary>
        /// Gets or sets the dosing errord E2000.
        /// </summary>
        /// <value>
        /// The dosing errord E2000.
        /// </value>
        public double DosingErrordE2000 { get; set; }

        /// <summary>
        /// Gets or sets the color inconstancy.
        /// </summary>
        /// <value>
        /// The color inconstancy.
        /// </value>
        public double ColorInconstancy { get; set; }

        /// <summary>
        /// Gets or sets the number of pastes.
        /// </summary>
        /// <value>
        /// The number of pastes.
        /// </value>
        public int NumberOfPastes { get; set; }

        /// <summary>
        /// Gets or sets the opacity.
        /// </summary>
        /// <value>
        /// The opacity.
        /// </value>
        public double Opacity { get; set; }

        /// <summary>
        /// Gets or sets the contrast ratio.
        /// </summary>
        /// <value>
        /// The contrast ratio.
        /// </value>
        public double ContrastRatio { get; set; }

        /// <summary>
        /// Gets or sets the overall quality.
        /// </summary>
        /// <value>
        /// The overall quality.
        /// </value>
        public double OverallQuality { get; set; }

        /// <summary>
        /// Gets or sets the basepaint preference.
        /// </summary>
        /// <value>
        /// The basepaint preference.
        /// </value>
        public double BasepaintPreference { get; set; }

        /// <summary>
        /// Copies this instance.
        /// </summary>
        /// <returns>A copy of <c>RecipeQualitiesInfo</c></returns>
        internal RecipeQualitiesInfo Copy()
        {
            // The parameterless constructor is used so that any state not copied below, such as
            // reflections that were never set, starts from its defaults.
            RecipeQualitiesInfo tmp = new RecipeQualitiesInfo();
            // Each Lab and RGB value must be non-null at this point, or this call throws a
            // NullReferenceException. The parameterless constructor ensures this, but the other
            // constructor does not check its arguments.
            tmp.LabA_10 = this.LabA_10.Copy();
            tmp.LabD65_10 = this.LabD65_10.Copy();
            tmp.LabTL84_10 = this.LabTL84_10.Copy();

            tmp.LayerThickness = this.LayerThickness;
            tmp.LayerCount = this.LayerCount;

            // Reflections are copied only when they were set, so a copy of an instance without
            // them keeps the fresh empty ReflectionsInfo from the parameterless constructor, and
            // its HasReflections stays false.
            if (this._hasReflections)
            {
                // Assigning through the property instead of the field also sets the copy's
                // HasReflections flag. The new ReflectionsInfo is built from this instance's
                // reflections, so the two objects are separate.
                tmp.Reflections = new ReflectionsInfo(this.Reflections);
            }

            tmp.RelativePrice = this.RelativePrice;
            tmp.IngredientPenalty = this.IngredientPenalty;
            tmp.DisqualityPrice = this.DisqualityPrice;

            tmp.RGBA_10 = this.RGBA_10.Copy();
            tmp.RGBD65_10 = this.RGBD65_10.Copy();

            tmp.Robustness = this.Robustness;
            tmp.DosingErrordE2000 = this.DosingErrordE2000;
            tmp.ColorInconstancy = this.ColorInconstancy;
            tmp.NumberOfPastes = this.NumberOfPastes;
            tmp.Opacity = this.Opacity;
            tmp.ContrastRatio = this.ContrastRatio;
            tmp.OverallQuality = this.OverallQuality;
            tmp.BasepaintPreference = this.BasepaintPreference;

            return tmp;
        }
    }
}
