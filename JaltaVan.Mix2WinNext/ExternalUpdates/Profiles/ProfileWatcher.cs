/*
 * Registered for direct startup as a directory watcher on the partial-updates folder. For each
 * file event the base class passes on, it runs a full profile import of that file on a thread-pool
 * task.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.ExternalUpdates.Contracts.Profiles;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles
{
    [Startup(StartupType.Direct)]
    public class ProfileWatcher : DirectoryWatcher
    {
        private readonly IProfileSettingsProcessor _profileSettingsProcessor;

        /// <summary>
        /// Passed to the base watcher as its filter value; the base class decides how it is
        /// matched.
        /// </summary>
        protected override string Filter => "pro";

        public ProfileWatcher(
            ILogger logger,
            IProfileSettingsProcessor profileSettingsProcessor,
            IPausableServiceRegistry pausableServiceRegistry)
            :
            base (
                pausableServiceRegistry,
                logger,
                AppSettings.PartialUpdatesFolder)
        {
            _profileSettingsProcessor = profileSettingsProcessor;
        }

        protected override async Task ProcessAsync(FileSystemEventArgs args)
        {
            var name = args.Name;
            var archiveFullPath = args.FullPath;
            // The result of Load is discarded. onlyForcedSettings is false, so every setting in
            // the profile is saved.
            await Task.Run(async () =>
            {
                _profileSettingsProcessor.Load(name, archiveFullPath, false);
            });
        }
    }
}
