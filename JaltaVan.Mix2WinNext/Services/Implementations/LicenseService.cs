namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System;
    using System.Globalization;
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Interfaces;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

    /// <summary>
    /// The licence for running without updates: when the general setting <see cref="Settings.GENERALEXPIRYENABLED"/>
    /// is on, the licence expires <see cref="Settings.GENERALEXPIRYPERIOD"/> days after the last licence registration
    /// (<see cref="Settings.GENERALLASTLICENSEREGISTRATION"/>), as <see cref="GetExpiryDateQuery"/> gives it; an
    /// applied brand update registers the licence anew.
    /// </summary>
    public class LicenseService : ILicenseService
    {
        private readonly ISettingsService _settingsService;
        private readonly IMessengerService _messengerService;
        private readonly IAsyncQueryHandler<GetExpiryDateQuery, DateTime?> _getExpiryDateQueryHandler;

        public LicenseService(ISettingsService settingsService, IMessengerService messengerService, IAsyncQueryHandler<GetExpiryDateQuery, DateTime?> getExpiryDateQueryHandler)
        {
            this._settingsService = settingsService;
            this._messengerService = messengerService;
            this._getExpiryDateQueryHandler = getExpiryDateQueryHandler;
        }

        /// <summary>
        /// Registers the licence anew from now (after an update was applied) and tells the listeners.
        /// </summary>
        public void ResetLicense()
        {
            this.SaveSetting(Settings.GENERALLASTLICENSEREGISTRATION, DateTime.Now.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The licence has expired when its expiry date has passed and the local time is on or after the 1st of
        /// April of the expiry date's year.
        /// </summary>
        public bool IsLicenseExpired()
        {
            var expiryDate = this.GetExpiryDate();
            return expiryDate.HasValue && DateTime.Now >= expiryDate.Value && DateTime.Now >= new DateTime(expiryDate.Value.Year, 4, 1);
        }

        /// <summary>
        /// The licence is about to expire from <see cref="Settings.GENERALEXPIRYWARNINGPERIOD"/> days before its expiry date on.
        /// </summary>
        public bool IsLicenseAboutToExpire(out DateTime expiryDate)
        {
            var expiry = this.GetExpiryDate();
            expiryDate = expiry ?? DateTime.MaxValue;
            var warningDays = this._settingsService.GetGeneralSetting(Settings.GENERALEXPIRYWARNINGPERIOD)?.AsInt() ?? 0;
            return expiry.HasValue && DateTime.Now >= expiryDate.AddDays(-warningDays);
        }

        public bool IsEnabled()
        {
            return this._settingsService.GetGeneralSetting(Settings.GENERALEXPIRYENABLED)?.AsBool() ?? false;
        }

        public void Enable()
        {
            this.SaveSetting(Settings.GENERALEXPIRYENABLED, bool.TrueString);
        }

        private DateTime? GetExpiryDate()
        {
            return this._getExpiryDateQueryHandler.HandleAsync(new GetExpiryDateQuery()).GetAwaiter().GetResult();
        }

        private void SaveSetting(string optionName, string value)
        {
            var setting = this._settingsService.GetGeneralSetting(optionName);
            if (setting != null)
            {
                setting.CurrentValue = value;
                this._settingsService.SaveGeneralSettings(new SaveGeneralSettingsCommand(new[] { setting }));
            }

            var update = new LicenseUpdate { IsEnabled = this.IsEnabled(), IsExpired = this.IsLicenseExpired() };
            update.AboutToExpire = this.IsLicenseAboutToExpire(out var expiryDate);
            update.ExpiryDate = expiryDate;
            this._messengerService.Send(update);
        }
    }
}
