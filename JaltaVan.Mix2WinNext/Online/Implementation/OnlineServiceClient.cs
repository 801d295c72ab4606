namespace JaltaVan.Mix2WinNext.Online.Implementation
{
    using System.Xml.Linq;
    using JaltaVan.Mix2WinNext.Music;
    using JaltaVan.Mix2WinNext.Services.Implementations.Online;

    /// <summary>
    /// Client of the Mix2Win Online 2.0 web services (the login at the "Mix2Win Online URL", the colour and recipe
    /// searches at the "MixManIII API URL" of the Music settings) with the installation's login and proxy.
    /// </summary>
    public class OnlineServiceClient : WebServiceClient
    {
        /// <summary>
        /// Credentials, installation id and proxy are read from the settings each time a client is
        /// created.
        /// </summary>
        public OnlineServiceClient(string url, OnlineSettings settings)
            : base(url, settings.UserEmail, settings.EncryptedPassword, settings.Mix2WinNextID, settings.CreateWebProxy())
        {
        }

        /// <summary>
        /// Parameters pass through unchanged as alternating names and values.
        /// </summary>
        public XElement Call(string operation, params object[] parameters)
        {
            return this.PostForXml(operation, null, parameters);
        }
    }
}
