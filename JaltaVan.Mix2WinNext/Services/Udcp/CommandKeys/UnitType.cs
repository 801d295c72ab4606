/*
 * Gram is an alias of Grams, so both share the value 1.
 */
namespace JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys
{
    public enum UnitType
    {
        Milliliter = 0,
        Grams,
        Gram = Grams
    }
}
