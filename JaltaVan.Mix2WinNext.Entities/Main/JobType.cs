/*
 * Regular equals Manual and History equals BasedOnRecipe, so each pair compares equal.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
    public enum JobType
    {
        Manual,
        BasedOnRecipe,
        Regular = Manual,
        History = BasedOnRecipe
    }
}
