using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Models.Shared.Colors;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.MRD;
using JaltaVan.Mix2WinNext.Entities;
using System;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    /// <summary>
    /// Front for reading and saving each group of settings through injected query and command
    /// handlers. Most methods pass straight through to one handler. Colour and general saves also
    /// re-read the stored data and send a change message. General saves also update the static
    /// MRDSettings values, and music saves encrypt changed password values before storing them.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        private readonly IMessengerService _messenger;
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;
        private readonly IQueryHandler<IList<CfgAcropolis>> _findAcropolisSettingsQueryHandler;
        private readonly ICommandHandler<SaveAcropolisSettingsCommand> _saveAcropolisSettingsCommandHandler;
        private readonly IQueryHandler<IList<CfgColor>> _findColorSettingsQueryHandler;
        private readonly ICommandHandler<SaveColorSettingsCommand> _saveColorSettingsCommandHandler;
        private readonly IQueryHandler<IList<CfgSpectroOption>> _findSpectroSettingsQueryHandler;
        private readonly ICommandHandler<SaveSpectroSettingsCommand> _saveSpectroSettingsCommandHandler;
        private readonly IQueryHandler<CfgSpectro> _findActiveSpectroQueryHandler;
        private readonly ICommandHandler<SaveActiveSpectroCommand> _saveActiveSpectroCommandHandler;
        private readonly IQueryHandler<List<string>> _findAvailableSpectrosQueryHandler;
        private readonly ICommandHandler<SaveDispenserOptionsCommand> _saveDispenserSettingsCommandHandler;
        private readonly IQueryHandler<IList<CfgGeneralSetting>> _findGeneralSettingsQueryHandler;
        private readonly IQueryHandler<GetGeneralSettingQuery, CfgGeneralSetting> _findGeneralSettingQueryHandler;
        private readonly ICommandHandler<SaveGeneralSettingsCommand> _saveGeneralSettingsCommandHandler;
        private readonly IQueryHandler<IList<CfgPriceSetting>> _findPriceSettingsQueryHandler;
        private readonly ICommandHandler<SavePriceSettingsCommand> _savePriceSettingsCommandHandler;
        private readonly IQueryHandler<IList<CfgPrinterSetting>> _findPrinterSettingsQueryHandler;
        private readonly ICommandHandler<SavePrinterSettingsCommand> _savePrinterSettingsCommandHandler;
        private readonly ICommandHandler<SaveDefaultDispenserSettingsCommand> _saveDefaultDispenserSettingsCommandHandler;
        private readonly ICommandHandler<SaveDefaultSpectroSettingsCommand> _saveDefaultSpectroSettingsCommandHandler;
        private readonly IQueryHandler<IList<CfgMusicSetting>> _findMusicSettingsQueryHandler;
        private readonly ICommandHandler<SaveMusicSettingsCommand> _saveMusicSettingsCommandHandler;
        private readonly IQueryHandler<IList<CfgLayoutSetting>> _findLayoutSettingsQueryHandler;
        private readonly ICommandHandler<SaveLayoutSettingsCommand> _saveLayoutSettingsCommandHandler;
        private readonly IQueryHandler<IList<CfgMenu>> _findMenuSettingsQueryHandler;
        private readonly IQueryHandler<IList<CfgSchedule>> _findSchedulesQueryHandler;
        private readonly ICommandHandler<SaveSchedulesCommand> _saveSchedulesCommandHandler;
        private readonly ILocalizationService _localizationService;
        private readonly ILogger _logger;

        public SettingsService(IMessengerService messenger, IQueryHandlerInvoker queryHandlerInvoker, IQueryHandler<IList<CfgAcropolis>> findAcropolisSettingsQueryHandler, ICommandHandler<SaveAcropolisSettingsCommand> saveAcropolisSettingsCommandHandler, IQueryHandler<IList<CfgColor>> findColorSettingsQueryHandler, ICommandHandler<SaveColorSettingsCommand> saveColorSettingsCommandHandler, IQueryHandler<IList<CfgSpectroOption>> findSpectroSettingsQueryHandler, ICommandHandler<SaveSpectroSettingsCommand> saveSpectroSettingsCommandHandler, IQueryHandler<CfgSpectro> findActiveSpectroQueryHandler, ICommandHandler<SaveActiveSpectroCommand> saveActiveSpectroCommandHandler, IQueryHandler<List<string>> findAvailableSpectrosQueryHandler, IQueryHandler<IList<CfgGeneralSetting>> findGeneralSettingsQueryHandler, IQueryHandler<GetGeneralSettingQuery, CfgGeneralSetting> findGeneralSettingQueryHandler, ICommandHandler<SaveGeneralSettingsCommand> saveGeneralSettingsCommandHandler, IQueryHandler<IList<CfgPriceSetting>> findPriceSettingsQueryHandler, ICommandHandler<SavePriceSettingsCommand> savePriceSettingsCommandHandler, ICommandHandler<SaveDispenserOptionsCommand> saveDispenserSettingsCommandHandler, IQueryHandler<IList<CfgPrinterSetting>> findPrinterSettingsQueryHandler, ICommandHandler<SavePrinterSettingsCommand> savePrinterSettingsCommandHandler, ICommandHandler<SaveDefaultSpectroSettingsCommand> saveDefaultSpectroSettingsCommandHandler, ICommandHandler<SaveDefaultDispenserSettingsCommand> saveDefaultDispenserSettingsCommandHandler, ICommandHandler<SaveMusicSettingsCommand> saveMusicSettingsCommandHandler, IQueryHandler<IList<CfgMusicSetting>> findMusicSettingsQueryHandler, IQueryHandler<IList<CfgLayoutSetting>> findLayoutSettingsQueryHandler, ICommandHandler<SaveLayoutSettingsCommand> saveLayoutSettingsCommandHandler, IQueryHandler<IList<CfgMenu>> findMenuSettingsQueryHandler, IQueryHandler<IList<CfgSchedule>> findSchedulesQueryHandler, ICommandHandler<SaveSchedulesCommand> saveSchedulesCommandHandler, ILocalizationService localizationService, ILogger logger)
        {
            _messenger = messenger;
            _queryHandlerInvoker = queryHandlerInvoker;
            _findAcropolisSettingsQueryHandler = findAcropolisSettingsQueryHandler;
            _saveAcropolisSettingsCommandHandler = saveAcropolisSettingsCommandHandler;
            _findColorSettingsQueryHandler = findColorSettingsQueryHandler;
            _saveColorSettingsCommandHandler = saveColorSettingsCommandHandler;
            _findSpectroSettingsQueryHandler = findSpectroSettingsQueryHandler;
            _saveSpectroSettingsCommandHandler = saveSpectroSettingsCommandHandler;
            _findActiveSpectroQueryHandler = findActiveSpectroQueryHandler;
            _saveActiveSpectroCommandHandler = saveActiveSpectroCommandHandler;
            _findAvailableSpectrosQueryHandler = findAvailableSpectrosQueryHandler;
            _findGeneralSettingsQueryHandler = findGeneralSettingsQueryHandler;
            _findGeneralSettingQueryHandler = findGeneralSettingQueryHandler;
            _saveGeneralSettingsCommandHandler = saveGeneralSettingsCommandHandler;
            _findPriceSettingsQueryHandler = findPriceSettingsQueryHandler;
            _savePriceSettingsCommandHandler = savePriceSettingsCommandHandler;
            _saveDispenserSettingsCommandHandler = saveDispenserSettingsCommandHandler;
            _findPrinterSettingsQueryHandler = findPrinterSettingsQueryHandler;
            _savePrinterSettingsCommandHandler = savePrinterSettingsCommandHandler;
            _saveDefaultSpectroSettingsCommandHandler = saveDefaultSpectroSettingsCommandHandler;
            _saveDefaultDispenserSettingsCommandHandler = saveDefaultDispenserSettingsCommandHandler;
            _saveMusicSettingsCommandHandler = saveMusicSettingsCommandHandler;
            _findMusicSettingsQueryHandler = findMusicSettingsQueryHandler;
            _findLayoutSettingsQueryHandler = findLayoutSettingsQueryHandler;
            _saveLayoutSettingsCommandHandler = saveLayoutSettingsCommandHandler;
            _findMenuSettingsQueryHandler = findMenuSettingsQueryHandler;
            _findSchedulesQueryHandler = findSchedulesQueryHandler;
            _saveSchedulesCommandHandler = saveSchedulesCommandHandler;
            _localizationService = localizationService;
            _logger = logger;
        }

        #region Acropolis Settings

        /// <summary>
        /// Gets the acropolis settings.
        /// </summary>
        /// <returns>
        /// The acropolis settings.
        /// </returns>
        public IList<CfgAcropolis> GetAcropolisSettings()
        {
            return _findAcropolisSettingsQueryHandler.Handle();
        }

        /// <summary>
        /// Saves the acropolis settings.
        /// </summary>
        /// <param name="query">
        /// The query.
        /// </param>
        public void SaveAcropolisSettings(SaveAcropolisSettingsCommand query)
        {
            _saveAcropolisSettingsCommandHandler.Handle(query);
        }
        #endregion

        #region Color Settings

        /// <summary>
        /// Gets the color settings.
        /// </summary>
        /// <returns>
        /// The color settings.
        /// </returns>
        public IList<CfgColor> GetColorSettings()
        {
            return _findColorSettingsQueryHandler.Handle();
        }

        /// <summary>
        /// Saves the color settings.
        /// </summary>
        /// <param name="command">
        /// The command.
        /// </param>
        public void SaveColorSettings(SaveColorSettingsCommand command)
        {
            _saveColorSettingsCommandHandler.Handle(command);
            // Settings are queried again after the save so the message reflects what was stored,
            // including any changes the save handler makes.
            _messenger.BeginSend(new ColorSettingsChangedMessage(GetColorSettings()));
        }
        #endregion

        #region Spectro Settings

        /// <summary>
        /// Gets the available spectros.
        /// </summary>
        /// <returns>
        /// The available spectros.
        /// </returns>
        public List<string> GetAvailableSpectros()
        {
            return _findAvailableSpectrosQueryHandler.Handle();
        }

        /// <summary>
        /// Gets the active spectro.
        /// </summary>
        /// <returns>
        /// The active spectro.
        /// </returns>
        public CfgSpectro GetActiveSpectro()
        {
            return _findActiveSpectroQueryHandler.Handle();
        }

        /// <summary>
        /// Sets the active spectro.
        /// </summary>
        /// <param name="command">
        /// The command.
        /// </param>
        public void SetActiveSpectro(SaveActiveSpectroCommand command)
        {
            // Passes the command through unchanged. No change message is sent, unlike for colour
            // and general settings.
            _saveActiveSpectroCommandHandler.Handle(command);
        }

        /// <summary>
        /// Gets the spectro options.
        /// </summary>
        /// <returns>
        /// The spectro options.
        /// </returns>
        public IList<CfgSpectroOption> GetSpectroOptions()
        {
            return _findSpectroSettingsQueryHandler.Handle();
        }

        /// <summary>
        /// Saves the spectro options.
        /// </summary>
        /// <param name="command">
        /// The command.
        /// </param>
        public void SaveSpectroOptions(SaveSpectroSettingsCommand command)
        {
            // Passes the command through unchanged. No change message is sent.
            _saveSpectroSettingsCommandHandler.Handle(command);
        }
        #endregion

        #region Dispenser Settings

        /// <summary>
        /// Gets the dispenser options.
        /// </summary>
        /// <returns>
        /// The dispenser options.
        /// </returns>
        public List<CfgDispenserOption> GetDispenserOptions()
        {
            // Blocks the calling thread until the async query finishes. Exceptions from the query
            // come back wrapped in an AggregateException when reading Result.
            return _queryHandlerInvoker.InvokeAsync<List<CfgDispenserOption>>().Result;
        }

        /// <summary>
        /// Saves the dispenser options.
        /// </summary>
        /// <param name="command">
        /// The command.
        /// </param>
        public void SaveDispenserOptions(SaveDispenserOptionsCommand command)
        {
            // Passes the command through unchanged. No change message is sent.
            _saveDispenserSettingsCommandHandler.Handle(command);
        }
        #endregion

        #region General Settings

        /// <summary>
        /// Gets the general settings.
        /// </summary>
        /// <returns>
        /// The general settings.
        /// </returns>
        public IList<CfgGeneralSetting> GetGeneralSettings()
        {
            return _findGeneralSettingsQueryHandler.Handle();
        }

        /// <summary>
        /// Gets the general setting.
        /// </summary>
        /// <param name="setting">
        /// The setting.
        /// </param>
        /// <returns>
        /// The general setting.
        /// </returns>
        public CfgGeneralSetting GetGeneralSetting(string setting)
        {
            // The setting name is wrapped in a query object for the parameterised handler. The
            // typed getters below all go through this method.
            return _findGeneralSettingQueryHandler.Handle(new GetGeneralSettingQuery(setting));
        }

        /// <summary>
        /// Gets the general setting double.
        /// </summary>
        /// <param name="setting">
        /// The setting.
        /// </param>
        /// <param name="defaultValue">
        /// The default value.
        /// </param>
        /// <returns>
        /// The <see cref="double"/>.
        /// </returns>
        public double GetGeneralSettingDouble(string setting, double defaultValue = 0)
        {
            // The default is handed to AsDouble, and the conversion and fallback rules live there.
            // Each call runs a fresh query for the named setting.
            return GetGeneralSetting(setting).AsDouble(defaultValue);
        }

        /// <summary>
        /// Gets the general setting bool.
        /// </summary>
        /// <param name="setting">
        /// The setting.
        /// </param>
        /// <param name="defaultValue">
        /// The default value.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool GetGeneralSettingBool(string setting, bool defaultValue = false)
        {
            // Same lookup as the other typed getters, with false as the default fallback unless
            // the caller passes one.
            return GetGeneralSetting(setting).AsBool(defaultValue);
        }

        /// <summary>
        /// Gets the general setting int.
        /// </summary>
        /// <param name="setting">
        /// The setting.
        /// </param>
        /// <param name="defaultValue">
        /// The default value.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int GetGeneralSettingInt(string setting, int defaultValue = 0)
        {
            // Same lookup as the other typed getters, with 0 as the default fallback.
            return GetGeneralSetting(setting).AsInt(defaultValue);
        }

        /// <summary>
        /// Gets the general setting long.
        /// </summary>
        /// <param name="setting">
        /// The setting.
        /// </param>
        /// <param name="defaultValue">
        /// The default value.
        /// </param>
        /// <returns>
        /// The <see cref="long"/>.
        /// </returns>
        public long GetGeneralSettingLong(string setting, long defaultValue = 0)
        {
            // Same lookup as the other typed getters, with 0 as the default fallback.
            return GetGeneralSetting(setting).AsLong(defaultValue);
        }

        /// <summary>
        /// Gets the general setting string.
        /// </summary>
        /// <param name="setting">
        /// The setting.
        /// </param>
        /// <param name="defaultValue">
        /// The default value.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string GetGeneralSettingString(string setting, string defaultValue = "")
        {
            // The default here is an empty string rather than null.
            return GetGeneralSetting(setting).AsString(defaultValue);
        }

        /// <summary>
        /// Saves the general settings.
        /// </summary>
        /// <param name="command">
        /// The command.
        /// </param>
        public void SaveGeneralSettings(SaveGeneralSettingsCommand command)
        {
            // The language value must be read before the save runs. Afterwards the query returns
            // the new value, so the comparison below would never see a change and the localisation
            // would not reload. This assumes a language setting is stored, because oldSettings is
            // dereferenced whenever the command contains that option.
            CfgGeneralSetting oldSettings = GetGeneralSetting(Settings.GENERALOPTIONLANGUAGE);

            this._saveGeneralSettingsCommandHandler.Handle(command);

            foreach (var savedSetting in command.Settings)
            {
                if (savedSetting.OptionName == Settings.GENERALOPTIONLANGUAGE)
                {
                    // Reload only when the language value actually differs from the stored one.
                    // Saving the same language again leaves the loaded localisation as it is.
                    if (savedSetting.CurrentValue != oldSettings.CurrentValue)
                    {
                        this._localizationService.Reload();
                    }
                }
            }

            // Each static MRD value changes only when the command carries that option. When the
            // option is absent, the lookup yields null and the current static value is kept, so a
            // partial command never resets the other values. The two bool settings pass true as
            // the fallback to AsBool.
            MRDSettings.IsDisplayEnabled = FindSettingInCommand(Settings.GENERALMANUALRECIPEDISPLAY)?.AsBool(true) ?? MRDSettings.IsDisplayEnabled;
            MRDSettings.SSize = FindSettingInCommand(Settings.GENERALMRDSSIZE)?.AsDouble() ?? MRDSettings.SSize;
            MRDSettings.MSize = FindSettingInCommand(Settings.GENERALMRDMSIZE)?.AsDouble() ?? MRDSettings.MSize;
            MRDSettings.LSize = FindSettingInCommand(Settings.GENERALMRDLSIZE)?.AsDouble() ?? MRDSettings.LSize;
            MRDSettings.SSymbol = FindSettingInCommand(Settings.GENERALMRDSSYMBOL)?.AsString() ?? MRDSettings.SSymbol;
            MRDSettings.MSymbol = FindSettingInCommand(Settings.GENERALMRDMSYMBOL)?.AsString() ?? MRDSettings.MSymbol;
            MRDSettings.LSymbol = FindSettingInCommand(Settings.GENERALMRDLSYMBOL)?.AsString() ?? MRDSettings.LSymbol;
            MRDSettings.DisplayZero = FindSettingInCommand(Settings.GENERALMRDSHOWZERO)?.AsBool(true) ?? MRDSettings.DisplayZero;

            // Local function declared after its uses, as C# allows. It returns the first matching
            // entry in the command, or null when the option is absent.
            EFSettingBaseEx FindSettingInCommand(string optionName)
            {
                return command.Settings.FirstOrDefault(s => s.OptionName == optionName);
            }

            // Sent after the save and the MRD updates, with freshly queried settings, so receivers
            // get the stored state and not the raw command.
            _messenger.BeginSend(new GeneralSettingsChangedMessage(GetGeneralSettings()));
        }

        #endregion
        /// <summary>
        /// Gets the price settings.
        /// </summary>
        /// <returns>
        /// The price settings.
        /// </returns>
        public IList<CfgPriceSetting> GetPriceSettings()
        {
            return _findPriceSettingsQueryHandler.Handle();
        }

        /// <summary>
        /// Saves the price settings.
        /// </summary>
        /// <param name="command">
        /// The command.
        /// </param>
        public void SavePriceSettings(SavePriceSettingsCommand command)
        {
            _savePriceSettingsCommandHandler.Handle(command);
        }

        #region Printer Settings

        /// <summary>
        /// Gets the printer settings.
        /// </summary>
        /// <returns>
        /// The printer settings.
        /// </returns>
        public IList<CfgPrinterSetting> GetPrinterSettings()
        {
            return _findPrinterSettingsQueryHandler.Handle();
        }

        /// <summary>
        /// Saves the printer settings.
        /// </summary>
        /// <param name="command">
        /// The command.
        /// </param>
        public void SavePrinterSettings(SavePrinterSettingsCommand command)
        {
            _savePrinterSettingsCommandHandler.Handle(command);
        }
        #endregion

        /// <summary>
        /// Saves the default dispenser settings.
        /// </summary>
        /// <param name="command">The command.</param>
        public void SaveDefaultDispenserSettings(SaveDefaultDispenserSettingsCommand command)
        {
            _saveDefaultDispenserSettingsCommandHandler.Handle(command);
        }

        /// <summary>
        /// Saves the default spectro settings.
        /// </summary>
        /// <param name="command">The command.</param>
        public void SaveDefaultSpectroSettings(SaveDefaultSpectroSettingsCommand command)
        {
            _saveDefaultSpectroSettingsCommandHandler.Handle(command);
        }

        #region Music Settings

        /// <summary>
        /// Gets the music settings.
        /// </summary>
        /// <returns>
        /// The music settings.
        /// </returns>
        public IList<CfgMusicSetting> GetMusicSettings()
        {
            return _findMusicSettingsQueryHandler.Handle();
        }

        /// <summary>
        /// Saves the music settings.
        /// </summary>
        /// <param name="command">
        /// The command.
        /// </param>
        public void SaveMusicSettings(SaveMusicSettingsCommand command)
        {
            // Stored values are read before saving so each incoming password can be compared with
            // what is already stored.
            var existingSettings = GetMusicSettings();

            // This only logs. Options named as passwords but typed "Text" are not picked by the
            // encryption loop below, which selects on InputType, so their values are saved as
            // entered.
            LogInvalidPasswordFieldSettings(existingSettings);

            // Encrypt unencrypted changed password setting value.
            foreach (var setting in command.Settings.Where(s => s.InputType == "Password"))
            {
                // Every password setting in the command must already exist among the stored
                // settings, because First throws InvalidOperationException otherwise. A value
                // equal to the stored one is left untouched, so it is not passed through Encrypt a
                // second time.
                if (existingSettings.First(ms => ms.OptionName == setting.OptionName).CurrentValue.Equals(setting.CurrentValue) == false)
                {
                    // The setting object inside the command is changed in place. The caller's
                    // command therefore holds the encrypted value after this method returns.
                    setting.CurrentValue = Encryption.Encrypt(setting.CurrentValue);
                }
            }

            // Runs after the encryption loop so only encrypted password values reach storage.
            _saveMusicSettingsCommandHandler.Handle(command);
        }

        /// <summary>
        /// Attempts the password correction. (Attempts to encrypting password fields if needed)
        /// </summary>
        /// <param name="musicSettings">The music settings.</param>
        public void AttemptPasswordCorrection(IEnumerable<CfgMusicSetting> musicSettings)
        {
            // Only password entries flagged invalid are picked up. Valid ones and non-password
            // settings are left unchanged and are not saved again.
            List<CfgMusicSetting> passwordSettings = musicSettings.Where(s => s.InputType == "Password" && s.Valid == false).ToList();

            foreach (CfgMusicSetting setting in passwordSettings)
            {
                if (setting.Valid == false)
                {
                    // The objects passed in are mutated. The caller's instances come out encrypted
                    // and marked Valid even though a new list is built for the save.
                    setting.CurrentValue = Encryption.Encrypt(setting.CurrentValue);
                    setting.Valid = true;
                }
            }

            // Nothing is saved when no entry needed correcting. When there are corrections, the
            // command carries only the corrected entries, not the whole music settings set.
            if (passwordSettings.Any())
            {
                _saveMusicSettingsCommandHandler.Handle(new SaveMusicSettingsCommand(new List<EFSettingBaseEx>(passwordSettings)));
            }
        }
        #endregion

        #region Layout Settings

        /// <summary>
        /// Gets the layout settings.
        /// </summary>
        /// <returns>
        /// The layout settings.
        /// </returns>
        public IEnumerable<CfgLayoutSetting> GetLayoutSettings()
        {
            return _findLayoutSettingsQueryHandler.Handle();
        }

        /// <summary>
        /// Saves the layout settings.
        /// </summary>
        /// <param name="command">
        /// The command.
        /// </param>
        public void SaveLayoutSettings(SaveLayoutSettingsCommand command)
        {
            _saveLayoutSettingsCommandHandler.Handle(command);
        }
        #endregion

        public IList<CfgMenu> GetMenuSettings()
        {
            return _findMenuSettingsQueryHandler.Handle();
        }
        #region Schedules

        /// <summary>
        /// Gets the schedules.
        /// </summary>
        /// <returns>The schedules.</returns>
        public IList<CfgSchedule> GetSchedules()
        {
            return _findSchedulesQueryHandler.Handle();
        }

        /// <summary>
        /// Saves the schedules.
        /// </summary>
        /// <param name="schedules">The schedules.</param>
        public void SaveSchedules(IList<CfgSchedule> schedules)
        {
            // The list is wrapped as given into a save command. Unlike the other save methods,
            // callers pass the entities and not a prepared command.
            _saveSchedulesCommandHandler.Handle(new SaveSchedulesCommand(schedules));
        }
        #endregion

        private void LogInvalidPasswordFieldSettings(IList<CfgMusicSetting> settings)
        {
            // Option names are matched by the "Password" substring, while the encryption in
            // SaveMusicSettings selects on InputType. This check reports entries where the two
            // disagree.
            foreach (CfgMusicSetting setting in settings.Where(s => s.OptionName.SafeContains("Password")))
            {
                if (setting.InputType.SafeEquals("Text"))
                {
                    _logger.Warn(setting.OptionName + " is using the wrong input type!");
                }
            }
        }
    }
}
