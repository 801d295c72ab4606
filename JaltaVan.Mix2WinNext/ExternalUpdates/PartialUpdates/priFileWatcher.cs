using System;
using System.IO;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates
{
    /// <summary>
    /// Prices pri file watcher
    /// </summary>
    /// <seealso cref="T:JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates.DirectoryWatcher" />
    [Startup(StartupType.Direct)]
    public class priFileWatcher : DirectoryWatcher
    {
        /// <summary>
        /// The prices parser.
        /// </summary>
        private PricesZipParser _pricesParser;

        /// <inheritdoc />
        protected override string Filter => "pri";

        /// <summary>
        /// Initializes a new instance of the <see cref="priFileWatcher"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="pricesParser">The prices parser.</param>
        /// <param name="pausableServiceRegistry">The pausable service registry.</param>
        public priFileWatcher(ILogger logger, PricesZipParser pricesParser, IPausableServiceRegistry pausableServiceRegistry)
            : base(pausableServiceRegistry, logger, AppSettings.PartialUpdatesFolder)
        {
            _pricesParser = pricesParser;
        }

        /// <inheritdoc />
        protected override async Task ProcessAsync(FileSystemEventArgs args)
        {
            var zipFile = args.FullPath;
            try
            {
                // Parse runs on the thread pool and moves the zip to the processed or failed
                // folder itself.
                await Task.Run(() => _pricesParser.Parse(zipFile));
                
                // This delete only matters when Parse left the file in place, for example when the
                // archive move failed. All exceptions here are ignored.
                if (File.Exists(zipFile))
                {
                    File.Delete(zipFile);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
