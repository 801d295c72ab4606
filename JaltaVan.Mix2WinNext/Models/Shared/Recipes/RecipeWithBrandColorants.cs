/*
 * Couples a recipe with brand colorant and remark lists; neither list is created here, so each
 * starts null until set.
 */
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Models.Shared.Recipes
{
    public class RecipeWithBrandColorants
    {
        public Recipe Recipe { get; set; }

        public List<BrandColorant> BrandColorants { get; set; }

        public List<RemarkName> Remarks { get; set; }
    }
}
