/*
 * Declares a single parameterless Retrieve operation that reports its outcome as a bool.
 */
namespace JaltaVan.Mix2WinNext.MixManExportProcessor
{
    public interface IRetriever
    {
        bool Retrieve();
    }
}
