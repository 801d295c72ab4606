/*
 * Watches the partial-updates folder and imports brand output files through the brand output
 * service. DirectoryWatcher is built with the folder, the logger and the pausable registry, and it
 * calls ProcessAsync once per file event. Each file's result is reported back with OnRequestDone.
 * A message box is then shown unless update messages are turned off in the general settings or the
 * user is on the brands or home view.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates
{
    [Startup(StartupType.Delayed)]
    public class BrandOutputFileWatcher : DirectoryWatcher
    {
        private readonly IBrandOutputService _brandOutputService;
        private readonly ISettingsService _settingsService;
        private readonly ILocalizationService _localizationService;
        private readonly IMessageBoxDialogService _dialogService;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// The wildcard can admit other names beginning with "bo", so ProcessAsync checks the
        /// extension again before doing any work.
        /// </summary>
        protected override string Filter => "bo?";

        public BrandOutputFileWatcher(
            ILogger logger,
            IBrandOutputService brandOutputService,
            ISettingsService settingsService,
            ILocalizationService localizationService,
            IMessageBoxDialogService dialogService,
            INavigationService navigationService,
            IPausableServiceRegistry pausableServiceRegistry) : base(pausableServiceRegistry, logger, AppSettings.PartialUpdatesFolder)
        {
            _brandOutputService = brandOutputService;
            _settingsService = settingsService;
            _localizationService = localizationService;
            _dialogService = dialogService;
            _navigationService = navigationService;
        }

        protected override async Task ProcessAsync(FileSystemEventArgs args)
        {
            var brandOutputFile = args.FullPath;

            // Only names ending in "boz" or "bo2" go on, ignoring case. For example "update.BOZ"
            // is imported, while "update.bo3" returns at once with no OnRequestDone call and no
            // dialog.
            var fileformats = new[] { "boz", "bo2" };
            if (!fileformats.Any(x=> brandOutputFile.EndsWith(x, StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }

            var result = _brandOutputService.ProcessExport(brandOutputFile, false);
            // Only BrandUpdateResults.Ok counts as processed; every other result, ErrorFile
            // included, is reported as failed.
            OnRequestDone(brandOutputFile, result == BrandUpdateResults.Ok ? AppSettings.PartialUpdateProcessed : AppSettings.PartialUpdateFailed);

            // The import and OnRequestDone have already run, so this check only decides whether
            // the user sees a dialog. CurrentView may be null, and then neither view name matches.
            if (!_settingsService.GetGeneralSettingBool(Settings.GENERALSHOWUPDATEMESSAGE) || _navigationService.CurrentView?.Name == "BrandsViewModel" || _navigationService.CurrentView?.Name == "HomeViewModel")
            {
                return;
            }

            var translated = _localizationService.Translate(result.GetBrandUpdateResultTranslationId());
            // ErrorFile gets the information icon like Ok, even though it was reported as failed
            // above; all other results get the warning icon.
            var icon = result == BrandUpdateResults.Ok || result == BrandUpdateResults.ErrorFile ? MessageBoxIcon.Information : MessageBoxIcon.Warning;
            await _dialogService.ShowAsync(icon, MessageBoxButtons.Ok, _localizationService.Translate(Translations.ADDORUPDATEBRAND), translated);
        }
    }
}
