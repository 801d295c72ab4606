/*
 * Works out the license expiry date from three general settings in the main database, or returns
 * null when expiry is switched off. The enabled flag is read first. Only when it is true are the
 * last license registration and the expiry period read. The result is the registration value,
 * taken as a tick count, plus the period in days.
 */
namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    using System;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;

    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Common.Models;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class GetExpiryDateQueryHandler : AsyncContextQueryHandler<MainDbContext, GetExpiryDateQuery, DateTime?>
    {
        private readonly ILogger _logger;

        public GetExpiryDateQueryHandler(IContextFactory<MainDbContext> dbContextFactory, ILogger logger)
             : base(dbContextFactory)
        {
            this._logger = logger;
        }

        protected override async Task<DateTime?> HandleInternalAsync(MainDbContext context, GetExpiryDateQuery query)
        {
            var expireDateEnabled = false;
            // A missing row gives null, which falls back to false. Expiry therefore stays off
            // unless the setting exists and reads as true.
            await context.CfgGeneralSettings.AsNoTracking().FirstOrDefaultAsync(gs => gs.OptionName == Settings.GENERALEXPIRYENABLED).ContinueWithOnScheduler(t => expireDateEnabled = t.Result?.AsBool(false) ?? false).ConfigureAwait(false);
            if (expireDateEnabled)
            {
                CfgGeneralSetting licenseRegistration = await context.CfgGeneralSettings.AsNoTracking().FirstOrDefaultAsync(gs => gs.OptionName == Settings.GENERALLASTLICENSEREGISTRATION).ConfigureAwait(false);
                long expireDate = licenseRegistration.AsLong();

                int expireperiod = (await context.CfgGeneralSettings.AsNoTracking().FirstOrDefaultAsync(gs => gs.OptionName == Settings.GENERALEXPIRYPERIOD).ConfigureAwait(false)).AsInt();

                // The DateTime(long) constructor treats the stored value as ticks (100-nanosecond
                // units from the start of DateTime's range). AddDays then shifts it, so a period
                // of 30 moves the date 30 days forward.
                var expiryDate = new DateTime(expireDate);
                return expiryDate.AddDays(expireperiod);
            }

            return null;
        }
    }
}
