/*
 * Holds the dispenser dialog button codes, each a distinct power of two. The D-prefixed names are
 * aliases of the base values: Dnone is 0 and Dending equals Abort.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Enums
{
    public enum ButtonCode
    {
        Yes = 1,
        No = 2,
        OK = 4,
        Cancel = 8,
        Abort = 16,
        Retry = 32,
        Ignore = 64,
        All = 128,
        NoToAll = 256,
        YesToAll = 512,
        Help = 1024,
        Blue = 2048,
        Dnone = 0,
        Dyes = Yes,
        Dno = No,
        Dok = OK,
        Dcancel = Cancel,
        Dretry = Retry,
        Dending = Abort,
    } 
}
