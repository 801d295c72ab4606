/*
 * Three punch choices; DoNotPunch is zero, so it is the enum's default value.
 */
namespace JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys
{
    public enum PunchAction
    {
        DoNotPunch = 0,
        AskForConfirmation,
        PunchWithoutConfirmation
    }
}
