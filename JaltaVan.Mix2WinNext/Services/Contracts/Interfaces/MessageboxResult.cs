namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System;

    /// <summary>
    /// Provided to specify which buttons to display in a message dialog,
    /// And which of those buttons was selected when the dialog closed.
    /// </summary>
    [Flags]
    public enum MessageBoxButtons
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Retry = 4,
        Yes = 8,
        No = 16,
        Abort = 32,
        Logout = 64,
        Quit = 128,
        /// <summary>
        /// Ok and OK share value 1, so either spelling tests the same flag.
        /// </summary>
        OK = Ok,
        /// <summary>
        /// Combined values; test them with HasFlag or a bitwise and, not equality.
        /// </summary>
        OkCancel = Ok | Cancel,
        YesNo = Yes | No
    }

    public enum MessageBoxIcon
    {
        Unspecified,
        Warning,
        Error,
        Information,
        Confirmation,
        UserInput,
        Calibration,
        Hand,
        Question
    }

    /// <summary>
    /// Not flags. None is 8, so default(MessageBoxResult) is Ok, not None.
    /// </summary>
    public enum MessageBoxResult
    {
        Ok,
        Cancel,
        Retry,
        Yes,
        No,
        Abort,
        Logout,
        Quit,
        None,
        AgreeNotAgree,
        CancelCancel,
        OK = Ok
    }
}
