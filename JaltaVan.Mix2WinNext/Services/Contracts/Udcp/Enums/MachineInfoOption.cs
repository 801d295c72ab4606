/*
 * Selects which machine information a machine info command asks for.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Enums
{
    public enum MachineInfoOption
    {
        FEATURES,
        PUMPCOUNT,
        CANISTERCOUNT,
        CANISTERSIZE,
        INTERRUPTEDFORMULA
    }
}
