/*
 * Raises Created and Deleted events for files, and its Active flag can be switched on or off.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    using System;

    public interface IFileWatcher
    {
        event EventHandler<FileWatcherEventArgs> Created;
        event EventHandler<FileWatcherEventArgs> Deleted;
        bool Active { get; set; }
    }
}
