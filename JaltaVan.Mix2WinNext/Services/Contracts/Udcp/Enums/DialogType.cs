/*
 * Gives the kind of a UDCP message dialog. CancelPreviousMsg is -1, below Unspecified at 0.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Enums
{
    public enum DialogType
    {
        CancelPreviousMsg = -1,
        Unspecified = 0,
        Warning = 1,
        Error = 2,
        Information = 3,
        Confirmation = 4
    }
}
