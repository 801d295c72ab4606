/*
 * Extends the dispense entity with a ready-mix flag and a list of ready-mix undercoat names, which
 * starts null until set.
 */
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Models.Shared.Recipes
{
    public class RecommendedUndercoat : DispenseEntity
    {
        /// <summary>
        ///     Readymix undercoat.
        /// </summary>
        public bool IsReadyMix { get; set; }

        public List<ReadymixUndercoatName> ReadyMixUndercoats { get; set; }
    }
}
