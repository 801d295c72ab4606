/*
 * Selects the mode of a fill canister command: prepare, add or set.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Enums
{
    public enum FillCanisterOption
    {
        PREPARE,
        ADD,
        SET
    }
}
