/*
 * Reads the online music configuration from stored setting rows and uses it to sign in to the CRM
 * server. Every property runs the settings query again and picks one row by option name with
 * First, so each read reflects current data and a missing row throws. CheckConnection chains the
 * steps. HasOnlineSettings checks that the login values and server URLs are present,
 * GetLoginDetails builds a proxy and a CRM client and asks for login details, and
 * HasCorrectLoginDetails judges the reply and logs why it fails.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations.Online
{
    using System;
    using System.Linq;
    using System.Net;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Common.Diagnostics;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Music.DTO;
    using JaltaVan.Mix2WinNext.Queries.Contracts;

    public class OnlineSettings
    {
        /// <summary>
        /// Returns every music setting row; the properties below filter this list by OptionName on
        /// each access instead of keeping a copy.
        /// </summary>
        private readonly IQueryHandler<System.Collections.Generic.IList<CfgMusicSetting>> _findMusicSettingsQueryHandler;
        /// <summary>
        /// Delegate that builds a disposable CRM client from the CRM URL, the login values and a
        /// proxy that may be null.
        /// </summary>
        private readonly JaltaVan.Mix2WinNext.Music.CrmClient.Factory _crmClientFactory;
        private readonly ILogger _logger;

        public OnlineSettings(
            IQueryHandler<System.Collections.Generic.IList<CfgMusicSetting>> findMusicSettingsQueryHandler,
            JaltaVan.Mix2WinNext.Music.CrmClient.Factory crmClientFactory,
            ILogger logger)
        {
            this._findMusicSettingsQueryHandler = findMusicSettingsQueryHandler;
            this._crmClientFactory = crmClientFactory;
            this._logger = logger;
        }

        public string UserEmail
        {
            // First throws InvalidOperationException when no row has this option name, and the
            // same pattern holds for each property below.
            get { return this._findMusicSettingsQueryHandler.Handle().First(ms => ms.OptionName == Settings.MUSICUSEREMAILID).AsString(); }
        }

        public string EncryptedPassword
        {
            get { return this._findMusicSettingsQueryHandler.Handle().First(ms => ms.OptionName == Settings.MUSICUSERPASSWORD).AsString(); }
        }

        public string Mix2WinNextID
        {
            get { return this._findMusicSettingsQueryHandler.Handle().First(ms => ms.OptionName == Settings.MUSICMIX2WINNEXTID).AsString(); }
        }

        public string FtaUrl
        {
            get { return this._findMusicSettingsQueryHandler.Handle().First(ms => ms.OptionName == Settings.MUSICFTASERVERURL).AsString(); }
        }

        public string CrmUrl
        {
            get { return this._findMusicSettingsQueryHandler.Handle().First(ms => ms.OptionName == Settings.MUSICMSASERVERURL).AsString(); }
        }

        public bool IsProxyRequired
        {
            get { return this._findMusicSettingsQueryHandler.Handle().First(ms => ms.OptionName == Settings.MUSICPROXYREQUIRED).AsBool(); }
        }

        public string ProxyUserName
        {
            get { return this._findMusicSettingsQueryHandler.Handle().First(ms => ms.OptionName == Settings.MUSICPROXYUSERNAME).AsString(); }
        }

        public string ProxyPassword
        {
            get { return this._findMusicSettingsQueryHandler.Handle().First(ms => ms.OptionName == Settings.MUSICPROXYPASSWORD).AsString(); }
        }

        public string ProxyServerUrl
        {
            get { return this._findMusicSettingsQueryHandler.Handle().First(ms => ms.OptionName == Settings.MUSICPROXYSERVERURL).AsString(); }
        }

        public bool ShouldBackUpMain
        {
            get { return this._findMusicSettingsQueryHandler.Handle().First(ms => ms.OptionName == Settings.MUSICBACKUPMAIN).AsBool(); }
        }

        public bool ShouldBackUpUser
        {
            get { return this._findMusicSettingsQueryHandler.Handle().First(ms => ms.OptionName == Settings.MUSICBACKUPUSER).AsBool(); }
        }

        public LoginDetailsDto GetLoginDetails()
        {
            // Stays null if anything in the try block throws, including a missing setting row,
            // proxy creation or the server call; HasCorrectLoginDetails then treats null as a
            // failed login.
            LoginDetailsDto loginDetails = null;

            try
            {
                // All five arguments are read from the settings query at this moment, and the
                // client is disposed right after its single call.
                using (var crmClient = this._crmClientFactory(this.CrmUrl, this.UserEmail, this.EncryptedPassword, this.Mix2WinNextID, this.CreateWebProxy()))
                {
                    loginDetails = crmClient.GetLoginDetails();
                    this._logger.Log(LogLevel.Info, "Login details retrieved.", LogCategory.Pusher.ToString());
                }
            }
            catch (Exception ex)
            {
                this._logger.LogError(ex, "An unexpected error occured during GetLoginDetails.", LogCategory.Pusher.ToString());
            }

            return loginDetails;
        }

        public WebProxy CreateWebProxy()
        {
            // Null means no proxy: it is returned when proxy use is off, or when it is on but the
            // server URL is blank.
            WebProxy proxy = null;

            if (this.IsProxyRequired)
            {
                if (!string.IsNullOrWhiteSpace(this.ProxyServerUrl))
                {
                    proxy = new WebProxy(this.ProxyServerUrl);

                    // Explicit credentials are set only when both user name and password are
                    // non-blank; otherwise the proxy falls back to the default credentials of the
                    // running process.
                    if (!string.IsNullOrWhiteSpace(this.ProxyUserName) && !string.IsNullOrWhiteSpace(this.ProxyPassword))
                    {
                        proxy.Credentials = new NetworkCredential(this.ProxyUserName, this.ProxyPassword);
                    }
                    else
                    {
                        proxy.UseDefaultCredentials = true;

                        // The XOR is true only when exactly one of the two is filled, for example
                        // a user name with a blank password; both blank counts as a deliberate
                        // choice and logs nothing.
                        if (string.IsNullOrWhiteSpace(this.ProxyUserName) ^ string.IsNullOrWhiteSpace(this.ProxyPassword))
                        {
                            this._logger.Log(LogLevel.Warn, "Inconsistent Proxy credential settings. No Proxy credential settings applied.", LogCategory.Pusher.ToString());
                        }
                    }
                }
                else
                {
                    this._logger.Log(LogLevel.Warn, "Inconsistent Proxy settings. No Proxy settings applied.", LogCategory.Pusher.ToString());
                }
            }

            return proxy;
        }

        public bool HasOnlineSettings()
        {
            // The three groups are computed and logged separately, so one call reports every
            // missing part rather than stopping at the first.
            bool hasLoginSettings = !string.IsNullOrWhiteSpace(this.UserEmail) && !string.IsNullOrWhiteSpace(this.EncryptedPassword) && !string.IsNullOrWhiteSpace(this.Mix2WinNextID);
            if (!hasLoginSettings)
            {
                this._logger.Log(LogLevel.Info, "The Online login settings (email, password, mix2winid) are incomplete.", LogCategory.Pusher.ToString());
            }

            bool hasFtaSettings = !string.IsNullOrWhiteSpace(this.FtaUrl);
            if (!hasFtaSettings)
            {
                this._logger.Log(LogLevel.Info, "No Filetransfer server url setting found.", LogCategory.Pusher.ToString());
            }

            bool hasCrmSettings = !string.IsNullOrWhiteSpace(this.CrmUrl);
            if (!hasCrmSettings)
            {
                this._logger.Log(LogLevel.Info, "No CRM server url setting found.", LogCategory.Pusher.ToString());
            }

            // Any one missing group makes the result false, so CheckConnection makes no server
            // call.
            return hasLoginSettings && hasFtaSettings && hasCrmSettings;
        }

        public bool HasDatabaseBackUpUploadConfigured()
        {
            // Either backup flag on its own is enough to count as configured.
            bool hasBackupSettings = this.ShouldBackUpMain || this.ShouldBackUpUser;

            if (!hasBackupSettings)
            {
                this._logger.Log(LogLevel.Info, "No database backup upload configured.", LogCategory.Pusher.ToString());
            }

            return hasBackupSettings;
        }

        public bool HasCorrectLoginDetails(LoginDetailsDto loginDetails)
        {
            // GetLoginDetails also returns null after any exception, so connection and setting
            // errors end up here too.
            if (loginDetails == null)
            {
                this._logger.Log(LogLevel.Error, "Login failed. No login details returned from the server.", LogCategory.Pusher.ToString());
                return false;
            }

            if (!loginDetails.LoginSucceed)
            {
                this._logger.Log(LogLevel.Error, string.Format("Login failed. {0}.", loginDetails.ErrorMessage), LogCategory.Pusher.ToString());
                return false;
            }

            // A login the server marks as succeeded still fails unless it carries a positive
            // install id; 0 or -1 is rejected.
            if (loginDetails.InstallId <= 0)
            {
                this._logger.Log(LogLevel.Error, string.Format("Login failed. Incorrect InstallID: {0}.", loginDetails.InstallId), LogCategory.Pusher.ToString());
                return false;
            }

            return true;
        }

        public bool CheckConnection()
        {
            var checkConnection = false;
            // HasOnlineSettings reads its settings outside any try block, so a missing setting row
            // throws to the caller here instead of returning false.
            if (this.HasOnlineSettings())
            {
                var loginDetails = this.GetLoginDetails();
                checkConnection = this.HasCorrectLoginDetails(loginDetails);
            }

            return checkConnection;
        }

        /// <summary>
        /// Takes no arguments, so whatever implements it has to supply the three constructor
        /// dependencies itself.
        /// </summary>
        public delegate OnlineSettings Factory();
    }
}
