/*
 * Hands each file that matches the "substrate" filter in the partial-updates folder to the
 * predefined substrate service, then reports the outcome through OnRequestDone. The service call
 * runs on a thread-pool task, and its boolean result picks the status.
 */
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates
{
    [Startup(StartupType.Delayed)]
    public class SubstrateFileWatcher : DirectoryWatcher
    {
        /// <summary>
        /// The predefined substrate service
        /// </summary>
        private IPredefinedSubstrateService _predefinedSubstrateService;

        /// <summary>
        /// Gets the filter.
        /// </summary>
        protected override string Filter => "substrate";

        public SubstrateFileWatcher(ILogger logger, IPausableServiceRegistry pausableServiceRegistry, IPredefinedSubstrateService predefinedSubstrateService)
            : base(pausableServiceRegistry, logger, AppSettings.PartialUpdatesFolder)
        {
            _predefinedSubstrateService = predefinedSubstrateService;
        }

        /// <inheritdoc />
        protected override async Task ProcessAsync(System.IO.FileSystemEventArgs args)
        {
            // Task.Run moves the synchronous ProcessFile call onto the thread pool, so awaiting
            // ProcessAsync does not block the caller's thread while the file is handled.
            await Task.Run(() =>
            {
                var result = _predefinedSubstrateService.ProcessFile(args.FullPath);
                // A true result maps to PartialUpdateProcessed and false maps to
                // PartialUpdateFailed.
                OnRequestDone(args.FullPath, result ? AppSettings.PartialUpdateProcessed : AppSettings.PartialUpdateFailed);
            });
        }
    }
}
