namespace JaltaVan.Mix2WinNext.UI.Shared.Converters
{
    /// <summary>
    /// Converts to a string based on a bool
    /// </summary>
    public class BoolToStringValueConverter: BoolToValueConverter<string>
    {
        
    }
}
