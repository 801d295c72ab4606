/*
 * FullUpdate and PartialUpdate are aliases with the same values as Full and Partial.
 */
namespace JaltaVan.Mix2WinNext.Entities.Main
{
    public enum BrandOutputOperationType
    {
        Full,
        Partial,
        FullUpdate = Full,
        PartialUpdate = Partial
    }
}
