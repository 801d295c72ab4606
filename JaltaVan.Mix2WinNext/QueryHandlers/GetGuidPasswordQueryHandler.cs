/*
 * Produces a delivery color-number password that no existing delivery already uses.
 * IGuidPasswordFactory generates candidates with a prefix read from general settings, and this
 * handler checks each one against the user database. After a fixed number of taken candidates it
 * logs and throws.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Common.Exceptions;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using System.Linq;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.QueryHandlers
{
    public class GetGuidPasswordQueryHandler : AsyncContextQueryHandler<UserDbContext, GetGuidPasswordQuery, GuidPassword>
    {
        private readonly IGuidPasswordFactory _guidPasswordFactory;
        private readonly ILogger _logger;
        private readonly ISettingsService _settingsService;

        public GetGuidPasswordQueryHandler(IContextFactory<UserDbContext> dbContextFactory, IGuidPasswordFactory guidPasswordFactory, ILogger logger, ISettingsService settingsService) : base(dbContextFactory)
        {
            _guidPasswordFactory = guidPasswordFactory;
            _logger = logger;
            _settingsService = settingsService;
        }

        protected override Task<GuidPassword> HandleInternalAsync(UserDbContext context, GetGuidPasswordQuery query)
        {
            GuidPassword guidPassword;
            var prefix = _settingsService.GetGeneralSettingString(Settings.ColorNumberPrefix, "");
            const int maxRetries = 10;
            var retries = maxRetries;
            bool isPasswordUsed;

            do
            {
                guidPassword = _guidPasswordFactory.Generate(prefix);
                // Uniqueness is judged only against ColorNumber1 of the stored deliveries.
                isPasswordUsed = context.Deliveries.Any(d => d.ColorNumber1 == guidPassword.Password);
                retries--;

                // Each pass decrements retries, so a tenth taken candidate drives it to zero and
                // raises GuidPasswordException. For example, if the first two candidates are taken
                // and the third is free, the loop exits with retries at 7 and returns the third.
                if (isPasswordUsed && retries == 0)
                {
                    var message = $"GuidPasswordFactory generated {maxRetries} passwords in a row that existed in the database already!";
                    _logger.LogError(message);
                    throw new GuidPasswordException(message);
                }
            } 
            while (isPasswordUsed && retries > 0);

            // All the work above runs synchronously on the caller's thread, and the returned task
            // is already completed.
            return Task.FromResult(guidPassword);
        }
    }
}
