/*
 * Lists the seven states a colorant usage can take, numbered 0 to 6.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Acropolis
{
    public enum ColorantState
    {
        Mandatory,
        Optional,
        Prohibited,
        Unavailable,
        Available,
        Exclude,
        ZeroDose,
    }
}
