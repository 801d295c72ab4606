namespace JaltaVan.Mix2WinNext.Services.Contracts.Common
{
    /// <summary>
    /// A single boolean check, so callers cannot learn why it returned true.
    /// </summary>
    public interface ISecurityHelper
    {
        /// <summary>
        /// Symantecs owns .NET Assembly which is used throughout Mix2WinNext.
        /// Since software owners cannot upgrade someone elses librarys, this means Symantecs must be disabled.
        /// </summary>
        bool IsSymantecRunning();

    }
}
