namespace JaltaVan.Mix2WinNext.Services.MorningClean
{
    /// <summary>
    /// Class MorningCleanFinishedMessage.
    /// </summary>
    public class MorningCleanFinishedMessage
    {
    }
}
