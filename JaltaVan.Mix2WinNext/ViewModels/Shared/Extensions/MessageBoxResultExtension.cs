using System;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Enums;

namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Extensions
{
    /// <summary>
    /// Extension class created to create a ButtomCode object with the selected option in a MessageBoxResult object.
    /// </summary>
    public static class MessageBoxResultExtension
    {
        /// <summary>
        /// Option comparison to create a ButtonCode Enum class corresponding with MessageBoxResult option.
        /// </summary>
        /// <param name="result">MessageBoxResult object with the selected option.</param>
        /// <returns>ButtonCode option corresponding with MessageBoxResult option.</returns>
        /// <exception cref="NotSupportedException">Exception message for not supported option.</exception>
        public static ButtonCode ToButtonCode(this MessageBoxResult result)
        {
            switch (result)
            {
                case MessageBoxResult.Cancel:
                    return ButtonCode.Dcancel;
                case MessageBoxResult.No:
                    return ButtonCode.Dno;
                case MessageBoxResult.OK:
                    return ButtonCode.Dok;
                case MessageBoxResult.None:
                    return ButtonCode.Dnone;
                case MessageBoxResult.Retry:
                    return ButtonCode.Dretry;
                case MessageBoxResult.Yes:
                    return ButtonCode.Dyes;
                // Both of these results map to Dending. Converting back from Dending cannot tell
                // which of them was chosen.
                case MessageBoxResult.AgreeNotAgree:
                case MessageBoxResult.CancelCancel:
                    return ButtonCode.Dending;
                // Any result not listed here throws instead of falling back to a default button,
                // so a newly added result must be mapped here.
                default:
                    throw new NotSupportedException($"MessagesBoxResult: \"{result}\" not supported.");
            }
        }
    }
}
