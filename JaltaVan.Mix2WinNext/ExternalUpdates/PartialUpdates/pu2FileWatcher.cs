using System;
using System.IO;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates
{
    /// <summary>
    /// pu2 file watcher
    /// </summary>
    /// <seealso cref="T:JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates.DirectoryWatcher" />
    [Startup(StartupType.Direct)]
    public class pu2FileWatcher : DirectoryWatcher
    {
        /// <summary>
        /// The brand output service
        /// </summary>
        private readonly IBrandOutputService _brandOutputService;

        /// <summary>
        /// The settings service
        /// </summary>
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// The localization service
        /// </summary>
        private readonly ILocalizationService _localizationService;

        /// <summary>
        /// The dialog service
        /// </summary>
        private readonly IMessageBoxDialogService _dialogService;

        /// <summary>
        /// The navigation service
        /// </summary>
        private readonly INavigationService _navigationService;

        /// <inheritdoc />
        protected override string Filter => "pu2";

        /// <summary>
        /// Initializes a new instance of the <see cref="pu2FileWatcher"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="brandOutputService">The brand output service.</param>
        /// <param name="settingsService">The settings service.</param>
        /// <param name="localizationService">The localization service.</param>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="pausableServiceRegistry">The pausable service registry.</param>
        public pu2FileWatcher(ILogger logger, IBrandOutputService brandOutputService, ISettingsService settingsService, ILocalizationService localizationService, IMessageBoxDialogService dialogService, INavigationService navigationService, IPausableServiceRegistry pausableServiceRegistry)
        : base(pausableServiceRegistry, logger, AppSettings.PartialUpdatesFolder)
        {
            _brandOutputService = brandOutputService;
            _settingsService = settingsService;
            _localizationService = localizationService;
            _dialogService = dialogService;
            _navigationService = navigationService;
        }

        /// <inheritdoc />
        protected override async Task ProcessAsync(FileSystemEventArgs args)
        {
            var pu2File = args.FullPath;
            // This runs synchronously before the first await, on the thread that called
            // ProcessAsync.
            var result = this._brandOutputService.ProcessPartialUpdate(pu2File);
            // The file goes to the processed folder on Success and to the failed folder on any
            // other result.
            OnRequestDone(pu2File, result == BrandUpdateResults.Success ? AppSettings.PartialUpdateProcessed : AppSettings.PartialUpdateFailed);

            // A dialog is shown for every result, not only success. A null CurrentView passes both
            // name checks, so the dialog is shown when no view is open.
            if (_settingsService.GetGeneralSettingBool(Settings.GENERALSHOWUPDATEMESSAGE))
            {
                if (_navigationService.CurrentView?.Name != "BrandsViewModel")
                {
                    if (_navigationService.CurrentView?.Name != "HomeViewModel")
                    {
                        var text = _localizationService.Translate(result.GetBrandUpdateResultTranslationId(true));
                        // NoPermission is shown with the information icon, like Success; every
                        // other result gets a warning.
                        var icon = result == BrandUpdateResults.Success || result == BrandUpdateResults.NoPermission ? Services.Contracts.Interfaces.MessageBoxIcon.Information : Services.Contracts.Interfaces.MessageBoxIcon.Warning;
                        await _dialogService.ShowAsync(icon, Services.Contracts.Interfaces.MessageBoxButtons.OK, _localizationService.Translate(Translations.ADDORUPDATEBRAND), text);
                    }
                }
            }
        }
    }
}
