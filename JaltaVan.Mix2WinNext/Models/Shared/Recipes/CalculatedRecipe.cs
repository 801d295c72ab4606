/*
 * Pairs a recipe result, reached through the IRecipe interface, with the colorants to dispense for
 * it. The constructor enumerates the given colorants once into a new list. The base paint name,
 * ID, differences and qualities are read from the current AcropolisRecipe on every access.
 */
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.VALTETIA.Interfaces;
using System.Collections.Generic;

namespace JaltaVan.Mix2WinNext.Models.Shared.Recipes
{
    public class CalculatedRecipe
    {
        public CalculatedRecipe(IRecipe acropolisRecipe, IEnumerable<DispenseColorant> dispenseColorants)
        {
            Colorants = new List<DispenseColorant>();
            AcropolisRecipe = acropolisRecipe;
            // A null dispenseColorants makes AddRange throw, which leaves the object unbuilt.
            Colorants.AddRange(dispenseColorants);
        }

        public IRecipe AcropolisRecipe { get; set; }

        public List<DispenseColorant> Colorants { get; }

        /// <summary>
        /// Replacing AcropolisRecipe through its setter changes what these pass-through properties
        /// return, and a null recipe makes them throw.
        /// </summary>
        public string BasePaintName => AcropolisRecipe.BasePaintName;

        public int BasePaintID => AcropolisRecipe.BasePaintID;

        public JaltaVan.VALTETIA.Acropolis.Results.RecipeSampleDifferencesInfo Differences => AcropolisRecipe.Differences;

        public JaltaVan.VALTETIA.Acropolis.Results.RecipeQualitiesInfo Qualities => AcropolisRecipe.Qualities;
    }
}
