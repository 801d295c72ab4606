using System.IO;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.ExternalResponses
{
    /// <summary>
    /// ExternalDispenseResponseWatcher is Startup(direct) as otherwise it could sit in the pausable services queue waiting
    /// to start for a long time until other services finish. This is needed to import delivery dates
    /// sooner than later.
    /// </summary>
    [Startup(StartupType.Direct)]
    public sealed class ExternalDispenseResponseWatcher : DirectoryWatcher
    {
        private readonly IExportResponseProcessor _exportResponseProcessor;
        private readonly string _dispenseExportPath;
        private bool _busy;

        /// <summary>
        /// The watched folder and _dispenseExportPath both come from the export path setting read
        /// here. A later change to the setting is not seen by this instance.
        /// </summary>
        public ExternalDispenseResponseWatcher(
            IExportResponseProcessor exportResponseProcessor,
            ISettingsService settingsService,
            ILogger logger,
            IPausableServiceRegistry pausableServiceRegistry)
            : base(pausableServiceRegistry, logger, settingsService.GetGeneralSettingString(Settings.GENERALDISPENSEJOBEXPORTPATH, string.Empty))
        {
            _exportResponseProcessor = exportResponseProcessor;
            _dispenseExportPath = settingsService.GetGeneralSettingString(Settings.GENERALDISPENSEJOBEXPORTPATH, "");
        }
        /// <summary>
        /// GetFolder(string.Empty) gives the export folder itself.
        /// </summary>
        private string ExportResponseFolder => GetFolder(string.Empty);
        private string ExportResponseProcessedFolder => GetFolder("Processed");
        private string ExportResponseFailedFolder => GetFolder("Failed");
        /// <summary>
        /// Also builds the scan pattern below, e.g. "*.nfl".
        /// </summary>
        protected override string Filter => "nfl";
        public override async Task Start()
        {
            await base.Start();

            //Initially parse all available dispense responses once
            await ProcessAsync(null);
        }

        // iterate all files that are in source folder and handle them
        protected override async Task ProcessAsync(FileSystemEventArgs args)
        {
            // If busy then return shortly as this might run again while still busy - we want to avoid
            // processing the same file multiple times simultaneously
            if (_busy)
            {
                return;
            }
            try
            {
                _busy = true;

                // Keeps running until no more files are found
                while (true)
                {
                    // Loops until the folder is empty, so every file must be moved to Processed or
                    // Failed. The folder is rescanned to catch files whose events arrived while
                    // busy.
                    var files = Directory.GetFiles(ExportResponseFolder, "*." + Filter);
                    if (files.Length == 0)
                    {
                        return;
                    }
                    foreach (var file in files)
                    {
                        Logger.Info("Process external export dispense response : " + file);
                        // Exceptions from the processor (missing file, unsupported extension, bad
                        // format) are not caught here. The file stays in place, the exception
                        // leaves this method, and finally still clears _busy.
                        if (await _exportResponseProcessor.ProcessAsync(file))
                        {
                            OnRequestDone(file, ExportResponseProcessedFolder);
                            Logger.Log(LogLevel.Info, "External export dispense response processed : " + file);

                        }
                        else
                        {
                            OnRequestDone(file, ExportResponseFailedFolder);
                            Logger.Log(LogLevel.Info, "Failed to process external export dispense response : " + file);
                        }
                    }
                }
            }
            finally
            {
                _busy = false;
            }
        }
        /// <summary>
        /// Runs on every property access. CreateDirectory does nothing for an existing folder and
        /// guarantees the target exists before a file is moved into it.
        /// </summary>
        private string GetFolder(string subFolder)
        {
            var folder = Path.Combine(_dispenseExportPath, subFolder);
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
