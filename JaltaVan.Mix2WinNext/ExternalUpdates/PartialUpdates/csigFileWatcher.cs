using System;
using System.IO;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates
{
    /// <summary>
    /// Enterprise c.sig file watcher
    /// </summary>
    /// <seealso cref="T:JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates.DirectoryWatcher" />
    [Startup(StartupType.Direct)]
    public class csigFileWatcher : DirectoryWatcher
    {
        /// <summary>
        /// The brand output filter.
        /// </summary>
        private const string _brandOutputFilter = "bo?";

        /// <summary>
        /// The c.upd file.
        /// </summary>
        private const string _cUpdFile = "c.upd";

        /// <summary>
        /// The c.sig file.
        /// </summary>
        private const string _cSigFile = "c.sig";

        /// <summary>
        /// The brand update.
        /// </summary>
        private const string _brandUpdate = "[BrandUpdate]";

        /// <summary>
        /// The database.
        /// </summary>
        private const string _dbZipPath = "DBZipPath";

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

        /// <summary>
        /// Whether at least one brand was imported successfully during the current update.
        /// </summary>
        private bool _anyBrandImported;

        /// <inheritdoc />
        protected override string Filter => "sig";

        /// <summary>
        /// Initializes a new instance of the <see cref="csigFileWatcher" /> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="brandOutputService">The brand output service.</param>
        /// <param name="settingsService">The settings service.</param>
        /// <param name="localizationService">The localization service.</param>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="pausableServiceRegistry">The pausable service registry.</param>
        public csigFileWatcher(ILogger logger, IBrandOutputService brandOutputService, ISettingsService settingsService, ILocalizationService localizationService, IMessageBoxDialogService dialogService, INavigationService navigationService, IPausableServiceRegistry pausableServiceRegistry)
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
            // The "sig" filter passes any .sig file, but only c.sig is acted on.
            var csigFile = args.FullPath;
            if (string.IsNullOrEmpty(csigFile))
            {
                return;
            }

            var filename = Path.GetFileName(csigFile);
            // The name check is case-insensitive, so C.SIG matches too. Other .sig files return
            // here and are neither parsed nor deleted.
            if (filename.ToLower() != _cSigFile)
            {
                return;
            }

            Logger.Info("Found c.sig file.");
            // c.sig is only the trigger. The update data is read from c.upd in the same watched
            // folder.
            var updFile = Path.Combine(AppSettings.PartialUpdatesFolder, _cUpdFile);
            try
            {
                // When c.upd is missing, the finally block still deletes c.sig, so the trigger
                // does not linger.
                if (!File.Exists(updFile))
                {
                    Logger.Info("Error: c.upd file not found.");
                    return;
                }

                Logger.Info("Parse c.upd file.");
                var lines = File.ReadAllLines(updFile);
                // The flag lives on the instance across events, so it has to be reset before each
                // update.
                _anyBrandImported = false;
                Parse(lines);
                // The message appears only if at least one brand imported, the setting is on, and
                // a view is open. It is suppressed on the brands and home views, and failed
                // imports show no dialog here.
                if (_anyBrandImported && _settingsService.GetGeneralSettingBool(Settings.GENERALSHOWUPDATEMESSAGE) && _navigationService.CurrentView != null)
                {
                    if (_navigationService.CurrentView?.Name != "BrandsViewModel")
                    {
                        if (_navigationService.CurrentView?.Name != "HomeViewModel")
                        {
                            await _dialogService.ShowAsync(Services.Contracts.Interfaces.MessageBoxIcon.Information, Services.Contracts.Interfaces.MessageBoxButtons.OK, _localizationService.Translate(Translations.UPDATE), _localizationService.Translate(Translations.PARTIALUPDATESUCCESFUL));
                        }
                    }
                }
            }
            finally
            {
                // This runs on success, on a missing c.upd and on exceptions. Exceptions from
                // Parse still propagate after both files are deleted.
                Logger.Info("Delete c.sig file and c.upd file.");
                DeleteFile(csigFile);
                DeleteFile(updFile);
            }
        }

        /// <summary>
        /// Parses the specified lines.
        /// </summary>
        /// <param name="lines">The lines.</param>
        private void Parse(string[] lines)
        {
            // Blank lines and the [BrandUpdate] header are skipped. Only an exact, case-sensitive
            // "DBZipPath" key is used, and the first one ends the scan even if its folder is
            // invalid.
            string sourceFolder = null;
            for (var i = 0; i < lines.Length; i++)
            {
                var line = lines[i].Trim();
                if (string.IsNullOrEmpty(line) || line == _brandUpdate)
                {
                    continue;
                }

                // A line must split into exactly two parts. "DBZipPath=a=b" gives three parts and
                // is skipped. "DBZipPath = x" gives the key "DBZipPath " and does not match.
                var elements = line.Split('=');
                if (elements.Length != 2)
                {
                    continue;
                }

                if (elements[0] == _dbZipPath)
                {
                    sourceFolder = elements[1];
                    FindBrandDatabases(sourceFolder);
                    break;
                }
            }
        }

        /// <summary>
        /// Finds the brand databases.
        /// </summary>
        /// <param name="sourceFolder">The source folder.</param>
        private void FindBrandDatabases(string sourceFolder)
        {
            if (string.IsNullOrEmpty(sourceFolder))
            {
                Logger.Info("Error: empty folder specified in c.upd file.");
                return;
            }

            if (!Directory.Exists(sourceFolder))
            {
                Logger.Info($"Error: folder {sourceFolder} does not exists.");
                return;
            }

            Logger.Info($"Look for brand updates in {sourceFolder}.");
            // The pattern "*.bo?" matches extensions such as .bo1 or .boa. Each matching file is
            // imported in turn.
            var brandOutputFiles = Directory.EnumerateFiles(sourceFolder, $"*.{_brandOutputFilter}");
            foreach (var brandOutputFile in brandOutputFiles)
            {
                ImportBrandOutput(brandOutputFile);
            }
        }

        /// <summary>
        /// Imports the brand output.
        /// </summary>
        /// <param name="brandOutputFile">The brand output file.</param>
        private void ImportBrandOutput(string brandOutputFile)
        {
            Logger.Info($"Import brand {brandOutputFile}.");
            var result = _brandOutputService.ProcessExport(brandOutputFile, false);
            if (result == BrandUpdateResults.Success)
            {
                _anyBrandImported = true;
            }

            // The file goes to the processed folder on Success and to the failed folder on any
            // other result.
            OnRequestDone(brandOutputFile, result == BrandUpdateResults.Success ? AppSettings.PartialUpdateProcessed : AppSettings.PartialUpdateFailed);
        }

        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <param name="file">The file.</param>
        private void DeleteFile(string file)
        {
            // Deletion is best effort: errors are ignored so the cleanup in the finally block
            // never throws.
            try
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
