/*
 * Sends web-service calls as HTTP POST requests. Every request carries the stored login triplet
 * and the caller's name/value pairs in the query string, and an optional raw body. Post returns
 * the response bytes as they are, and PostForXml decodes those bytes as UTF-8 and parses them as
 * XML. Subclasses supply the URL, login and proxy through the constructor and then call these
 * protected methods.
 */
namespace JaltaVan.Mix2WinNext.Music
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Xml.Linq;

    /// <summary>
    /// Posts the calls of the online web services: <c>POST {url}/{operation}?{parameters}</c> with the
    /// installation's login on every call and an optional body; the answer is XML or the file asked for.
    /// </summary>
    public abstract class WebServiceClient : IDisposable
    {
        private readonly string _url;
        private readonly WebProxy _proxy;
        private readonly string[] _login;

        protected WebServiceClient(string url, string email, string encryptedPassword, string mix2WinNextId, WebProxy proxy)
        {
            this._url = url.TrimEnd('/');
            this._proxy = proxy;
            // Kept as alternating names and values, so it pairs up in the query string the same
            // way as the caller's parameters.
            this._login = new[] { "email", email, "password", encryptedPassword, "mix2WinNextId", mix2WinNextId };
        }

        protected XElement PostForXml(string operation, byte[] body, params object[] parameters)
        {
            return XElement.Parse(Encoding.UTF8.GetString(this.Post(operation, body, parameters)));
        }

        protected byte[] Post(string operation, byte[] body, params object[] parameters)
        {
            // Items pair by position: item i goes into group i/2, the first item of a group is the
            // name and the last is the escaped value. For example, appending "brandId", 5 adds
            // "&brandId=5". A null value is sent as empty.
            var query = string.Join("&", this._login.Concat(parameters.Select(p => Convert.ToString(p)))
                .Select((p, i) => new { p, i }).GroupBy(x => x.i / 2)
                .Select(g => g.First().p + "=" + Uri.EscapeDataString(g.Last().p ?? string.Empty)));
            var request = (HttpWebRequest)WebRequest.Create($"{this._url}/{operation}?{query}");
            request.Method = "POST";
            request.ContentType = "application/octet-stream";
            if (this._proxy != null)
            {
                request.Proxy = this._proxy;
            }

            using (var stream = request.GetRequestStream())
            {
                // A null body writes zero bytes, so the POST still goes out with empty content.
                stream.Write(body ?? new byte[0], 0, body?.Length ?? 0);
            }

            using (var response = (HttpWebResponse)request.GetResponse())
            using (var content = new MemoryStream())
            {
                // The whole response is buffered in memory before it is returned.
                response.GetResponseStream().CopyTo(content);
                return content.ToArray();
            }
        }

        public virtual void Dispose()
        {
        }
    }
}
