namespace JaltaVan.Mix2WinNext.Online.Implementation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Online.Contracts.Authorization;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Implementations.Online;

    /// <summary>
    /// Searches the MixManIII API of Mix2Win Online 2.0 (the "MixManIII API URL" of the Music settings) with the
    /// token of the installation's login.
    /// </summary>
    public abstract class OnlineProvider
    {
        private readonly IAuthorizationService _authorizationService;
        private readonly OnlineSettings _onlineSettings;
        private readonly ILogger _logger;

        protected OnlineProvider(IAuthorizationService authorizationService, IQueryHandler<IList<CfgMusicSetting>> findMusicSettingsQueryHandler, OnlineSettings onlineSettings, ILogger logger)
        {
            this._authorizationService = authorizationService;
            this.FindMusicSettingsQueryHandler = findMusicSettingsQueryHandler;
            this._onlineSettings = onlineSettings;
            this._logger = logger;
        }

        protected IQueryHandler<IList<CfgMusicSetting>> FindMusicSettingsQueryHandler { get; }

        /// <summary>
        /// Calls an operation of the API, logging in first where needed; null when there is no API URL, no login or
        /// the call fails (the token is then dropped, so the next call logs in again).
        /// </summary>
        protected async Task<XElement> CallAsync(string operation, params object[] parameters)
        {
            // The login itself uses the separate "Mix2Win Online URL"; this one is the API
            // address.
            var url = this.FindMusicSettingsQueryHandler.Handle().FirstOrDefault(ms => ms.OptionName == Settings.MUSICMIXMANIIIAPIURL)?.AsString();
            // A login is attempted only when there is no token yet. A failed login returns null
            // without calling the API.
            if (string.IsNullOrWhiteSpace(url) || (this._authorizationService.Token == null && !await this._authorizationService.TryLoginAsync().ConfigureAwait(false)))
            {
                return null;
            }

            try
            {
                using (var client = new OnlineServiceClient(url, this._onlineSettings))
                {
                    // The token goes first as a name/value pair, e.g. ("FindColors", "brandId", 5)
                    // posts token, t, brandId, 5. The awaited call ends before the client is
                    // disposed.
                    return await Task.Run(() => client.Call(operation, new object[] { "token", this._authorizationService.Token }.Concat(parameters).ToArray())).ConfigureAwait(false);
                }
            }
            catch (WebException ex)
            {
                this._logger.LogError(ex, $"Mix2Win Online {operation} failed.", LogCategory.Pusher.ToString());
                // Dropping the token makes the next call log in again.
                this._authorizationService.Logout();
                return null;
            }
        }
    }
}
