/*
 * Declares an empty message class whose instances carry no data or behavior.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class OnUserLevelChangedMessage
    {
    }
}
