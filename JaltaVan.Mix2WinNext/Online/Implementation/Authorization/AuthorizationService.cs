/*
 * Logs in to the online service at the URL taken from the Music settings and keeps the MachineId
 * and Token of a successful reply. The online providers read Token from here and call
 * TryLoginAsync or Logout. Each login attempt first clears the previous state, so any failed
 * attempt leaves both values null. A missing URL, a rejected login and a network error are all
 * logged and reported as false rather than thrown.
 */
namespace JaltaVan.Mix2WinNext.Online.Implementation.Authorization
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
    /// Logs the installation in to Mix2Win Online 2.0 at the "Mix2Win Online URL" and keeps its machine id and token.
    /// </summary>
    public class AuthorizationService : IAuthorizationService
    {
        private readonly IQueryHandler<IList<CfgMusicSetting>> _findMusicSettingsQueryHandler;
        private readonly OnlineSettings _onlineSettings;
        private readonly ILogger _logger;

        public AuthorizationService(IQueryHandler<IList<CfgMusicSetting>> findMusicSettingsQueryHandler, OnlineSettings onlineSettings, ILogger logger)
        {
            this._findMusicSettingsQueryHandler = findMusicSettingsQueryHandler;
            this._onlineSettings = onlineSettings;
            this._logger = logger;
        }

        public int? MachineId { get; private set; }

        public string Token { get; private set; }

        public async Task<bool> TryLoginAsync()
        {
            // Clearing first means no failure path below can leave a stale token from an earlier
            // login.
            this.Logout();
            // Uses the first setting with this option name; a missing setting or a blank value
            // ends the attempt at once.
            var url = this._findMusicSettingsQueryHandler.Handle().FirstOrDefault(ms => ms.OptionName == Settings.MUSICMIX2WINONLINEURL)?.AsString();
            if (string.IsNullOrWhiteSpace(url))
            {
                this._logger.Log(LogLevel.Info, "No Mix2Win Online URL setting found.", LogCategory.Pusher.ToString());
                return false;
            }

            try
            {
                XElement login;
                using (var client = new OnlineServiceClient(url, this._onlineSettings))
                {
                    // The client call is synchronous, so it runs on the thread pool; the client is
                    // disposed before the reply is read.
                    login = await Task.Run(() => client.Call("Login")).ConfigureAwait(false);
                }

                // LoginSucceed and MachineId must be present in the reply, because the casts to
                // bool and int throw when the attribute is absent.
                if (!(bool)login.Attribute("LoginSucceed"))
                {
                    this._logger.Log(LogLevel.Error, $"Mix2Win Online login failed. {(string)login.Attribute("ErrorMessage")}.", LogCategory.Pusher.ToString());
                    return false;
                }

                // Both values are set only after the success check, so a token is never kept from
                // a rejected login.
                this.MachineId = (int)login.Attribute("MachineId");
                this.Token = (string)login.Attribute("Token");
                return true;
            }
            catch (WebException ex)
            {
                // Network failures and HTTP error statuses from the request arrive here as
                // WebException.
                this._logger.LogError(ex, "Mix2Win Online login failed.", LogCategory.Pusher.ToString());
                return false;
            }
        }

        public void Logout()
        {
            this.MachineId = null;
            this.Token = null;
        }
    }
}
