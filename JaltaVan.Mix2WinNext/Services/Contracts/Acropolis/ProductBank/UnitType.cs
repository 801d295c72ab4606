/*
 * volume and weight are aliases that share the values 0 and 1.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.ProductBank
{
    public enum UnitType
    {
        Volumetric = 0,
        Gravimetric = 1,
        volume = Volumetric,
        weight = Gravimetric,
    }
}
