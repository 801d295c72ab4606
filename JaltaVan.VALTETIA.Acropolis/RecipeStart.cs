using System.Collections.Generic;

namespace JaltaVan.VALTETIA.Acropolis
{
    /// <summary>
    /// RecipeStart 
    /// </summary>
    public class RecipeStart
    {
        // Colorants
        /// <summary>
        /// Contains the colorants for the RecipeStart
        /// </summary>
        public List<Colorant> Colorants = new List<Colorant>();

        /// <summary>
        /// Gets or sets the reflectionsGlossCorrected 
        /// </summary>
        public double[] ReflectionsGlossCorrected { get; set; }

        /// <summary>
        /// Gets or sets the GlossCorrected
        /// </summary>
        public bool GlossCorrected { get; set; }

        /// <summary>
        /// Gets or sets the glossCorrection
        /// </summary>
        public double GlossCorrection { get; set; }

        /// <summary>
        /// Gets or sets the BasePaintID
        /// </summary>
        public int BasePaintID { get; set; }

        /// <summary>
        /// Gets or sets the ProductID
        /// </summary>
        public int ProductID { get; set; }

        /// <summary>
        /// Gets or sets the BrandID
        /// </summary>
        public int BrandID { get; set; }

        /// <summary>
        /// Initializes a new instance of the RecipeStart class.
        /// </summary>
        public RecipeStart() { }
    }

    /// <summary>
    /// Colorant object defining a colorant and the amount used
    /// </summary>
    public class Colorant
    {
        #region Constructor (1)
        
        /// <summary>
        /// Initializes a new instance of the Colorant class
        /// </summary>
        /// <param name="colorantId">ID of the colorant used in the tinter</param>
        /// <param name="canUnits">The amount of colorants used</param>
        /// <param name="colorantName">Name of the colorant used in the tinter</param>
        public Colorant(long colorantId, double canUnits, string colorantName) 
        {
            // No validation is done. CorrectRecipe narrows ColorantId to int and uses CanUnits as
            // the paste amount, so ids must fit in an int.
            ColorantId = colorantId;
            CanUnits = canUnits;
            ColorantName = colorantName;
        }
        #endregion

        #region Properties (3)

        /// <summary>
        /// Gets or sets the ID of the Colorant used in the tinter
        /// </summary>
        public  long ColorantId { get; set; }

        /// <summary>
        /// Gets or sets the amount of colorants used to dispense those colorants
        /// </summary>
        public double CanUnits { get; set; }

        /// <summary>
        /// Gets or sets the name of the colorant used in the tinter
        /// </summary>
        public  string ColorantName { get; set; }

        #endregion Properties
    }
}
