/*
 * Colorant states with explicit codes, from OK at zero to Partial at three.
 */
namespace JaltaVan.Mix2WinNext.Services.Udcp.Enums
{
    public enum ColorantStatus
    {
        OK = 0,
        Fault = 1,
        NeedsRefill = 2,
        Partial = 3
    }
}
