/*
 * Creates a file watcher for one folder and one file filter.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    public interface IFileWatcherFactory
    {
        IFileWatcher Create(string folderName, string filter);
    }
}
