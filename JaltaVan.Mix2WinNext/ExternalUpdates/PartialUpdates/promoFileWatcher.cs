/*
 * Moves each file that matches the "promo" filter from the partial-updates folder into the promo
 * folder, keeping its file name, on a thread-pool task. A failed move is logged and swallowed, and
 * no OnRequestDone call is made, so the outcome appears only in the log.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates
{
    [Startup(StartupType.Direct)]
    public class promoFileWatcher : DirectoryWatcher
    {
        /// <inheritdoc />
        protected override string Filter => "promo";

        /// <summary>
        /// Initializes a new instance of the <see cref="promoFileWatcher"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="pausableServiceRegistry">The pausable service registry.</param>
        public promoFileWatcher(ILogger logger, IPausableServiceRegistry pausableServiceRegistry)
            : base(pausableServiceRegistry, logger, AppSettings.PartialUpdatesFolder)
        {
        }

        /// <inheritdoc />
        protected override async Task ProcessAsync(FileSystemEventArgs args)
        {
            var promoFile = args.FullPath;

            await Task.Run(() =>
            {
                try
                {
                    // Only the file name is kept, so a path such as Partial\a.promo becomes
                    // PromoFolder\a.promo.
                    var destFile = Path.Combine(AppSettings.PromoFolder, Path.GetFileName(promoFile));
                    // File.Move throws if the destination already exists or the source is locked;
                    // the catch below handles both cases.
                    File.Move(promoFile, destFile);
                }
                catch (Exception ex)
                {
                    // The exception is logged together with both paths, and the file is left where
                    // it was.
                    Logger.LogError(ex, $"Unable to move {promoFile} to {AppSettings.PromoFolder}.");
                }
            });
        }
    }
}
