namespace JaltaVan.Mix2WinNext.Services.Messages
{
    /// <summary>
    /// Message that signals that a brand operation is ready to be applied.
    /// </summary>
    public class BrandOperationReadyToBeAppliedMessage
    {
    }
}
