/*
 * A message from the dispenser driver: an id, a dialog type, a button code as a plain int, the
 * text and an FfmChallenge string.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    using Enums;

    public interface IUdcpMessage
    {
        int MessageId { get; }

        DialogType DialogType { get; }

        int ButtonCode { get; }
        
        string MessageText { get; }

        string FfmChallenge { get; }
    }
}
