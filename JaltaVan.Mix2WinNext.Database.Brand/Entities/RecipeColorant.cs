/*
 * One colorant amount in a recipe, with a double Volume and a StepId; ProductBasepaintId and
 * TintingSystemId repeat values also held by the Recipe.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.Entities
{
    public partial class RecipeColorant
    {
        public int RecipeId { get; set; }
        public int ProductBasepaintId { get; set; }
        public int TintingSystemId { get; set; }
        public int ColorantId { get; set; }
        public double Volume { get; set; }
        public int StepId { get; set; }

        public virtual Recipe Recipe { get; set; }
        public virtual TintingSystemColorant TintingSystemColorant { get; set; }
    }
}
