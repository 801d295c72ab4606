/*
 * Turns an IRecipe for a brand into a sequence of dispense colorants.
 */
using System.Collections.Generic;
using JaltaVan.VALTETIA.Interfaces;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.General;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Factories
{
    public interface IAcropolisRecipeBasedDispenseColorantFactory
    {
        IEnumerable<DispenseColorant> Construct(IRecipe input, ExtendedBrand selectedBrand, Cansize correctedCansize, Shotsize correctedShotsize);
        /// <summary>
        /// This overload omits the corrected can size and shot size that the first overload takes.
        /// </summary>
        IEnumerable<DispenseColorant> Construct(IRecipe input, ExtendedBrand selectedBrand);
    }
}
