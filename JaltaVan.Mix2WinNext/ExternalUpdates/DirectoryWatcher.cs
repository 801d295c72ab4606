using System;
using System.IO;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.ExternalUpdates
{
    /// <summary>
    /// Watches a folder for new files that match the filter and hands each one to <see cref="ProcessAsync"/>.
    /// Watching stops while the registered pausable services are paused.
    /// </summary>
    public abstract class DirectoryWatcher : IPausableService, IDisposable
    {
        private readonly string _folder;
        private FileSystemWatcher _watcher;

        protected DirectoryWatcher(IPausableServiceRegistry pausableServiceRegistry, ILogger logger, string folder)
        {
            Logger = logger;
            _folder = folder;
            // Registration happens before Start, so Pause and Continue may be called while there
            // is no watcher; both then do nothing.
            pausableServiceRegistry.Register(this);
        }

        /// <summary>
        /// Gets the extension (wildcards allowed) of the files to watch.
        /// </summary>
        protected abstract string Filter { get; }

        protected ILogger Logger { get; }

        /// <summary>
        /// Starts watching the folder.
        /// </summary>
        public virtual Task Start()
        {
            // With no folder configured this watcher stays idle, and Pause, Continue and Dispose
            // then have nothing to act on.
            if (string.IsNullOrEmpty(_folder))
            {
                return Task.CompletedTask;
            }

            // Creates the folder if it is absent, because FileSystemWatcher rejects a path that
            // does not exist.
            Directory.CreateDirectory(_folder);
            // Filter is only the extension, so "xml" gives the pattern "*.xml".
            _watcher = new FileSystemWatcher(_folder, "*." + Filter);
            // Only Created is handled, so files already in the folder at start or renamed into it
            // raise nothing here.
            _watcher.Created += OnCreated;
            _watcher.EnableRaisingEvents = true;
            return Task.CompletedTask;
        }

        public bool Pause()
        {
            if (_watcher != null)
            {
                _watcher.EnableRaisingEvents = false;
            }

            // Reports success even when there is no watcher to stop.
            return true;
        }

        public void Continue()
        {
            if (_watcher != null)
            {
                _watcher.EnableRaisingEvents = true;
            }
        }

        public void Dispose()
        {
            _watcher?.Dispose();
            _watcher = null;
        }

        /// <summary>
        /// Handles a new file in the folder.
        /// </summary>
        /// <param name="args">The file event; null when all files present are to be handled.</param>
        protected abstract Task ProcessAsync(FileSystemEventArgs args);

        /// <summary>
        /// Moves a handled file into the target (processed or failed) folder.
        /// </summary>
        /// <param name="file">The handled file.</param>
        /// <param name="targetFolder">The target folder.</param>
        protected void OnRequestDone(string file, string targetFolder)
        {
            try
            {
                Directory.CreateDirectory(targetFolder);
                var target = Path.Combine(targetFolder, Path.GetFileName(file));
                // File.Move fails when the target exists, so an earlier file with the same name is
                // deleted first.
                if (File.Exists(target))
                {
                    File.Delete(target);
                }

                File.Move(file, target);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                // Move failures are only logged; the file then stays where it was.
                Logger.LogError(ex, $"Unable to move {file} to {targetFolder}.");
            }
        }

        /// <summary>
        /// An event handler has to be async void, and an exception escaping it could not be
        /// observed by any caller, so everything is caught and logged here.
        /// </summary>
        private async void OnCreated(object sender, FileSystemEventArgs args)
        {
            try
            {
                await ProcessAsync(args);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, $"Unable to process {args.FullPath}.");
            }
        }
    }
}
