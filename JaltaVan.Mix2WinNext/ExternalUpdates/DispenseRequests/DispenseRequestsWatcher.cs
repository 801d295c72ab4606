using System.IO;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.DispenseRequests
{
    // Watches the dispense requests folder for new files.
    // When a file arrives it is either an internal select dispensejob from colormix or from a
    // thirdparty system like carma.
    [Startup(StartupType.Direct)]
    public sealed class DispenseRequestsWatcher : DirectoryWatcher
    {
        private readonly IMessengerService _messengerService;
        private readonly ISettingsService _settingsService;
        private readonly ExternalDispenseFactory.Factory _dispenserFactory;

        /// <summary>
        /// Stays set across every await in ProcessAsync. Events that arrive meanwhile return at
        /// once, and the rescan loop picks up their files instead.
        /// </summary>
        private bool _busy;

        /// <summary>
        /// Extension without the dot. The scan below uses its own "*.xml" pattern.
        /// </summary>
        protected override string Filter => "xml";

        // Constructor takes a messenger service for announcing newly queued jobs, a factory for
        // external dispense processors and settings to be able to go on and off remote updates
        public DispenseRequestsWatcher(
            IMessengerService messengerService,
            ISettingsService settingsService,
            ILogger logger,
            ExternalDispenseFactory.Factory dispenserFactory,
            IPausableServiceRegistry pausableServiceRegistry)
            : base(pausableServiceRegistry, logger, AppSettings.DispenseRequestsFolder)
        {
            _dispenserFactory = dispenserFactory;
            _messengerService = messengerService;
            _settingsService = settingsService;
        }

        /// <summary>
        /// Files already in the folder before startup raise no event, so one pass runs right after
        /// the watcher starts. Null args are fine because ProcessAsync ignores them and rescans the
        /// folder.
        /// </summary>
        public override async Task Start()
        {
            await base.Start();

            //Initially parse all available dispenserequests once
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
                    // The folder is rescanned on every pass and the loop ends only when it is
                    // empty. Every file must therefore be moved out by OnRequestDone, or it would
                    // be picked up again on each pass.
                    var files = Directory.GetFiles(AppSettings.DispenseRequestsFolder, "*.xml");
                    if (files.Length == 0)
                    {
                        return;
                    }

                    // Reset per pass, so each message covers only the files from this scan.
                    var totalQueuedJobs = 0;

                    // The allow setting is read for each file, so a change in administration takes
                    // effect from the next file on.
                    foreach (var file in files)
                    {
                        // Check if dispense requests is allowed in the administration module
                        if (!_settingsService.GetGeneralSettingBool(Settings.GENERALALLOWTHIRDPARTYDISPENSEJOBS))
                        {
                            // if dispense requests is not allowed then move xml files to the failed folder directly
                            OnRequestDone(file, AppSettings.DispenseRequestsFailedFolder);
                            Logger.Log(LogLevel.Info, "Failed to process external dispense request:" + file + " (not allowed)");
                            continue;
                        }

                        // based on current file name choose type of external dispense processor
                        var processor = _dispenserFactory().Load(file);
                        // Null means no processor matched the file. It still goes to Failed so the
                        // loop does not retry it.
                        if (processor == null)
                        {
                            OnRequestDone(file, AppSettings.DispenseRequestsFailedFolder);
                            Logger.Log(LogLevel.Info, "Failed to process external dispense request:" + file);
                            continue;
                        }

                        Logger.Info("Process external dispense request: " + file);
                        // Read xml and and make basic stuff to find components etc.
                        var externalDispenserJob = await processor.ProcessAsync();
                        // Only successful requests add to the count. A failed request is moved
                        // without queuing anything.
                        if (externalDispenserJob.Success)
                        {
                            totalQueuedJobs += externalDispenserJob.NewlyQueuedJobs;
                            OnRequestDone(file, AppSettings.DispenseRequestsProcessedFolder);
                            Logger.Log(LogLevel.Info, "External dispense request processed:" + file);
                        }
                        else
                        {
                            OnRequestDone(file, AppSettings.DispenseRequestsFailedFolder);
                            Logger.Log(LogLevel.Info, "Failed to process external dispense request:" + file);
                        }
                    }

                    // No message is sent for a pass that queued nothing.
                    if (totalQueuedJobs > 0)
                    {
                        await _messengerService.SendAsync(new ExternalDispenseJobMsg(totalQueuedJobs));
                    }
                }
            }
            finally
            {
                _busy = false;
            }
        }
    }
}
