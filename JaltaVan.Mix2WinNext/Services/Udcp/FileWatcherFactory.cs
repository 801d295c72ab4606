/*
 * Creates a new FileWatcher for each requested folder and file filter.
 */
using JaltaVan.Mix2WinNext.Services.Contracts.Udcp;

namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public class FileWatcherFactory : IFileWatcherFactory
    {
        public IFileWatcher Create(string folderName, string filter)
        {
            return new FileWatcher(folderName, filter);
        }
    }
}
