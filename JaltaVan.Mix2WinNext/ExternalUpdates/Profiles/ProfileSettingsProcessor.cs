/*
 * Imports a profile archive into the main database and the settings store. The public Load unzips
 * the archive into the partial-updates folder with a decrypted password. It then runs the private
 * Load on each extracted XML file and stops at the first file that fails. For each file, the XML
 * is transformed, deserialized into a Profile, split into per-section setting lists, optionally
 * cut down to forced settings, saved through the settings service, and passed to the Sync classes.
 * Every file and every Sync step share the one MainDbContext this processor holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.ExternalUpdates.Contracts.Profiles;
using JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Types;
using JaltaVan.Mix2WinNext.ExternalUpdates.Profiles.Updates;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Profiles
{
    public class ProfileSettingsProcessor : IProfileSettingsProcessor
    {
        private readonly ILogger _logger;
        private readonly ISettingsService _settingsService;
        private readonly IQueryHandler<CfgDispenser> _getDispenserQueryHandler;
        /// <summary>
        /// Created once from the factory in the constructor and reused by every Load call and every
        /// Sync step, so they all work on the same context instance.
        /// </summary>
        private readonly MainDbContext _mainDb;
        private readonly IZipFileHandler _zipFileHandler;
        private readonly ProfileTransformer _profileTransformer;

        public ProfileSettingsProcessor(
            ILogger logger,
            ISettingsService settingsService,
            IZipFileHandler zipFileHandler,
            IContextFactory<MainDbContext> mainDb,
            IQueryHandler<CfgDispenser> getDispenserQueryHandler,
            ProfileTransformer profileTransformer)
        {
            _logger = logger;
            _zipFileHandler = zipFileHandler;
            _getDispenserQueryHandler = getDispenserQueryHandler;
            _settingsService = settingsService;
            _mainDb = mainDb.Create();
            _profileTransformer = profileTransformer;
        }

        /// <summary>
        /// Returns false when the name gives no folder name or the expected folder is missing after
        /// unzipping. Otherwise it returns true only if every XML file loads. Example: "Shop.pro"
        /// gives the folder "Shop" under PartialUpdatesFolder. An empty folder gives true, because
        /// All over no items is true.
        /// </summary>
        public bool Load(string name, string archiveFullPath, bool onlyForcedSettings)
        {
            _logger.Debug("Importing profile " + name + ".");
            var folderName = Path.GetFileNameWithoutExtension(name);
            if (string.IsNullOrEmpty(folderName))
            {
                _logger.Warn(name + " not found in " + AppSettings.PartialUpdatesFolder + ".");
                return false;
            }

            _logger.Debug("Importing forced settings in profile " + name + ".");

            // An exception from unzipping reaches the caller, because the try block exists only in
            // the per-file Load.
            _zipFileHandler.Unzip(archiveFullPath, AppSettings.PartialUpdatesFolder, SecureConfigManager.GetDecryptedValue("EncryptedProfilePassword"));
             
            var extractFolder = Path.Combine(AppSettings.PartialUpdatesFolder, folderName);

            if (!Directory.Exists(extractFolder))
            {
                return false;
            }

            // All stops at the first file whose load returns false, so the later XML files are not
            // imported. Files are taken in the order the file system enumerates them.
            return Directory
                .EnumerateFiles(extractFolder, "*.xml")
                .All(file => Load(@file, onlyForcedSettings));
        }
         
        /// <summary>
        /// Imports one XML profile file. It returns false, after logging the path and the
        /// exception, when deserialization yields null or any step throws. Settings are saved
        /// before the table syncs, and nothing already saved is undone here when a later step
        /// fails.
        /// </summary>
        private bool Load(string fullPath, bool onlyForcedSettings)
        {
            // Perform file changes to make it a valid XML file
            _profileTransformer.Transform(fullPath);

            using (var fs = File.Open(fullPath, FileMode.Open))
            {
                try
                {
                    var profile = fs.DeserializeXml<Profile>();
                    if (profile == null)
                    {
                        return false;
                    }

                    SyncLanguages.Process(_mainDb, profile, fullPath, _zipFileHandler, _logger);

                    // Each list is a copy of the profile's collection, so the filtering below
                    // replaces lists without changing the Profile. A null collection makes the
                    // List constructor throw, and the catch turns that into false.
                    var generalSettingsNew = new List<EFSettingBaseEx>(profile.GeneralSettings);
                    var acropolisSettingsNew = new List<EFSettingBaseEx>(profile.AcropolisSettings);
                    var colorSettingsNew = new List<EFSettingBaseEx>(profile.ColorSettings);
                    var priceSettingsNew = new List<EFSettingBaseEx>(profile.PriceSettings);
                    var printerSettingsNew = new List<EFSettingBaseEx>(profile.PrinterSettings);
                    var defaultDispenserSettingsNew = new List<EFSettingBaseEx>(profile.DefaultDispenserSettings);
                    // Deferred: the spectro conversion runs only when ToList is called at the save
                    // below, after any forced-only replacement.
                    var defaultSpectroSettingsIEnumerable = profile.DefaultSpectroOptions
                        .Select(c => c.AsCfgSpectroOption());
                    var musicSettingsNew = new List<EFSettingBaseEx>(profile.MusicSettings);
                    var layoutSettingsNew = new List<EFSettingBaseEx>(profile.LayoutSettings);

                    // With onlyForcedSettings set, each section keeps only the settings named in
                    // ForcedSettings for that section with ForceUpdate set. The watcher passes
                    // false, so its imports save every setting.
                    if (onlyForcedSettings)
                    {
                        generalSettingsNew = SettingsWhereForced<EFSettingBaseEx>(profile, profile.GeneralSettings, ConfigSection.General);
                        acropolisSettingsNew = SettingsWhereForced<EFSettingBaseEx>(profile, profile.AcropolisSettings, ConfigSection.Acropolis);
                        colorSettingsNew = SettingsWhereForced<EFSettingBaseEx>(profile, profile.ColorSettings, ConfigSection.Color);
                        priceSettingsNew = SettingsWhereForced<EFSettingBaseEx>(profile, profile.PriceSettings, ConfigSection.Price);
                        printerSettingsNew = SettingsWhereForced<EFSettingBaseEx>(profile, profile.PrinterSettings, ConfigSection.Printer);
                        defaultDispenserSettingsNew = SettingsWhereForced<EFSettingBaseEx>(profile, profile.DefaultDispenserSettings, ConfigSection.DefaultDispenser);
                        defaultSpectroSettingsIEnumerable = SettingsWhereForced(profile, profile.DefaultSpectroOptions, ConfigSection.DefaultSpectro)
                            .Select(c => c.AsCfgSpectroOption());
                        musicSettingsNew = SettingsWhereForced<EFSettingBaseEx>(profile, profile.MusicSettings, ConfigSection.Music);
                        layoutSettingsNew = SettingsWhereForced<EFSettingBaseEx>(profile, profile.LayoutSettings, ConfigSection.Layout);
                    }

                    // exclude license date because we wont update it. that way we do not need to restart the app

                    generalSettingsNew = generalSettingsNew
                        .Where(s => s.OptionName != Settings.GENERALLASTLICENSEREGISTRATION)
                        .ToList();

                    // The license option is removed after forced filtering, so it is dropped even
                    // when the profile forces it. Each section is saved through its own command,
                    // in this fixed order.
                    _settingsService.SaveGeneralSettings(new SaveGeneralSettingsCommand(generalSettingsNew));
                    _settingsService.SaveAcropolisSettings(new SaveAcropolisSettingsCommand(acropolisSettingsNew));
                    _settingsService.SaveColorSettings(new SaveColorSettingsCommand(colorSettingsNew));
                    _settingsService.SavePriceSettings(new SavePriceSettingsCommand(priceSettingsNew));
                    _settingsService.SavePrinterSettings(new SavePrinterSettingsCommand(printerSettingsNew));
                    _settingsService.SaveDefaultDispenserSettings(new SaveDefaultDispenserSettingsCommand(defaultDispenserSettingsNew));
                    _settingsService.SaveDefaultSpectroSettings(new SaveDefaultSpectroSettingsCommand(defaultSpectroSettingsIEnumerable.ToList()));
                    _settingsService.SaveMusicSettings(new SaveMusicSettingsCommand(musicSettingsNew));
                    _settingsService.SaveLayoutSettings(new SaveLayoutSettingsCommand(layoutSettingsNew));

                    // Regardless of onlyForcedSettings, spectro options forced with both
                    // ForceUpdate and ForceUpdateDevice are also saved as device spectro options.
                    // This is separate from the default spectro settings saved above.
                    var settings = SettingsWhereForced(profile, profile.DefaultSpectroOptions, ConfigSection.DefaultSpectro, true).Select(c => c.AsCfgSpectroOption()).ToList();
                    _settingsService.SaveSpectroOptions(new SaveSpectroSettingsCommand(settings));

                    // Forced default dispenser settings (ForceUpdate only, whatever
                    // onlyForcedSettings is) are copied into the current dispenser's options. The
                    // dispenser query runs once per forced setting inside the Select. DispenserId
                    // falls back to 0 when the query returns null.
                    var dbDispenserSettings = SettingsWhereForced(profile, profile.DefaultDispenserSettings, ConfigSection.DefaultDispenser)
                        .Select(fads => new CfgDispenserOption
                        {
                            CurrentValue = fads.CurrentValue,
                            DataType = fads.DataType,
                            DispenserId = _getDispenserQueryHandler.Handle()?.DispenserId ?? 0,
                            InputData = fads.InputData,
                            InputType = fads.InputType,
                            OptionName = fads.OptionName,
                            UserLevel = fads.UserLevel,
                            Valid = fads.Valid
                        })
                        .ToList();

                    _settingsService.SaveDispenserOptions(new SaveDispenserOptionsCommand(dbDispenserSettings));

                    // The Sync steps run in this order after all settings are saved. An exception
                    // in one skips the rest and makes this file's load return false.
                    SyncUnits.Process(_mainDb, profile);
                    SyncShotSizes.Process(_mainDb, profile);
                    SyncColorants.Process(_mainDb, profile);
                    SyncTintingSystems.Process(_mainDb, profile);
                    SyncUserLevels.Process(_mainDb, profile);
                    SyncRoles.Process(_mainDb, profile);
                    SyncMenus.Process(_mainDb, profile);
                    SyncBrands.Process(_mainDb, profile);

                    return true;
                }
                catch (Exception e)
                {
                    _logger.LogError("Failed importing profile: " + fullPath);
                    _logger.LogError(e);
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the settings of one section whose OptionName matches a ForcedSettings entry for
        /// that section with ForceUpdate set, and also ForceUpdateDevice when forceUpdateDevice is
        /// true. Input order and duplicates are kept. Example: forced entries General/A
        /// (ForceUpdate true) and General/B (ForceUpdate false) with settings A, B, C give [A].
        /// </summary>
        private static List<T> SettingsWhereForced<T>(Profile profile, IEnumerable<T> settings, ConfigSection configSection, bool forceUpdateDevice = false) where T : EFSettingBaseEx
        {
            var forcedSettings = profile.ForcedSettings.Where(fc => fc.ConfigSection == configSection && fc.ForceUpdate);
            if (forceUpdateDevice)
            {
                forcedSettings = forcedSettings.Where(fc => fc.ForceUpdateDevice);
            }

            return new List<T>(settings.Where(s => forcedSettings.Any(fc => fc.OptionName == s.OptionName)));
        }
    }
}
