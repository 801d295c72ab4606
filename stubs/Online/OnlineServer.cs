// Stands in for the Mix2Win Online ("Music") CRM and file-transfer web services, which cannot be had: an HTTP
// server on a loopback address that takes the calls of JaltaVan.Mix2WinNext.Music.CrmClient and FileTransferClient
// (POST {url}/{operation}?email=&password=&mix2WinNextId=&...) for the accounts it is given: login, data sets
// synchronized per category, the transactions queued for an installation with the status reported back, and
// uploaded and downloadable files. It also stands in for Mix2Win Online 2.0 (JaltaVan.Mix2WinNext.Online.Implementation):
// the login giving a machine id and token, and the MixManIII API's colour and recipe searches over the colours and
// recipes it is given, filtered by the query.
namespace Stubs.Online
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading.Tasks;
    using System.Xml.Linq;

    /// <summary>
    /// The CRM (<see cref="CrmUrl"/>), file-transfer (<see cref="FtaUrl"/>), Mix2Win Online 2.0 login
    /// (<see cref="OnlineUrl"/>) and MixManIII API (<see cref="MixManApiUrl"/>) web services on 127.0.0.1.
    /// </summary>
    public sealed class OnlineServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, long> _accounts = new Dictionary<string, long>();
        private readonly ConcurrentDictionary<string, long> _tokens = new ConcurrentDictionary<string, long>();
        private long _lastId;

        /// <summary>Starts the server on a free loopback port.</summary>
        public OnlineServer()
        {
            // Asks the OS for a free loopback port, then releases it so HttpListener can bind that
            // port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var root = $"http://{IPAddress.Loopback}:{port}/";
            this.CrmUrl = root + "crm";
            this.FtaUrl = root + "fta";
            this.OnlineUrl = root + "online";
            this.MixManApiUrl = root + "mixman";
            // One prefix covers all four services; the first path segment picks the service and
            // the rest the operation.
            this._listener.Prefixes.Add(root);
            this._listener.Start();
            // Not awaited: the loop ends when Dispose closes the listener and GetContextAsync
            // throws.
            Task.Run(this.ServeAsync);
        }

        public string CrmUrl { get; }

        public string FtaUrl { get; }

        public string OnlineUrl { get; }

        public string MixManApiUrl { get; }

        /// <summary>Gets the online colours: Color elements with BrandId, ColorCollectionId, ColorId, ColorName, ColorNumberOne, ColorNumberTwo, ... attributes.</summary>
        public List<XElement> Colors { get; } = new List<XElement>();

        /// <summary>Gets the online recipes: Recipe elements with BrandId, ProductId, ColorId, BasePaint, ... attributes and Colorant children.</summary>
        public List<XElement> Recipes { get; } = new List<XElement>();

        /// <summary>Gets the data sets synchronized per installation and category.</summary>
        public ConcurrentDictionary<(long InstallId, string Category), DataSet> Tables { get; } = new ConcurrentDictionary<(long, string), DataSet>();

        /// <summary>Gets the uploaded and downloadable files per installation and path ("folder/name").</summary>
        public ConcurrentDictionary<(long InstallId, string Path), byte[]> Files { get; } = new ConcurrentDictionary<(long, string), byte[]>();

        /// <summary>Gets the queued transactions: their fields, and Status and Message once reported.</summary>
        public ConcurrentDictionary<long, Dictionary<string, string>> Transactions { get; } = new ConcurrentDictionary<long, Dictionary<string, string>>();

        /// <summary>Gets the number of logouts.</summary>
        public int Logouts { get; private set; }

        /// <summary>Opens an account and gives its installation id.</summary>
        public long AddAccount(string email, string encryptedPassword, string mix2WinNextId)
        {
            lock (this._accounts)
            {
                // Install ids share one counter with transaction ids, so no two ids ever clash,
                // and they start at 1, which lets 0 mean "no account". Adding the same credentials
                // again gives them a new install id.
                return this._accounts[Key(email, encryptedPassword, mix2WinNextId)] = ++this._lastId;
            }
        }

        /// <summary>Queues a transaction (Type, TableName, SourcePath, OptionName, Value, FileDestination) and gives its id.</summary>
        public long QueueTransaction(long installId, params string[] fieldsAndValues)
        {
            // Transactions start Pending, the only status GetTransactions lists. Arguments are
            // name/value pairs applied after these two defaults, so they can overwrite them; an
            // odd count throws IndexOutOfRangeException.
            var fields = new Dictionary<string, string> { ["InstallId"] = installId.ToString(), ["Status"] = "Pending" };
            for (var i = 0; i < fieldsAndValues.Length; i += 2)
            {
                fields[fieldsAndValues[i]] = fieldsAndValues[i + 1];
            }

            var id = System.Threading.Interlocked.Increment(ref this._lastId);
            this.Transactions[id] = fields;
            return id;
        }

        public void Dispose()
        {
            this._listener.Close();
        }

        /// <summary>
        /// The newlines keep fields from running into each other. A parameter missing from the
        /// query becomes empty text here, so it matches an account opened with an empty value.
        /// </summary>
        private static string Key(string email, string password, string id) => $"{email}\n{password}\n{id}";

        private async Task ServeAsync()
        {
            while (this._listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await this._listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    var body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    // Surrounding slashes are trimmed, so "/crm/Login/" becomes "crm/Login". Any
                    // exception from a bad or missing parameter ends in the 500 branch, with the
                    // exception message as the body.
                    var answer = this.Answer(context.Request.Url.AbsolutePath.Trim('/'), context.Request.QueryString, body.ToArray(), out var status);
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                }
                catch (Exception e)
                {
                    context.Response.StatusCode = 500;
                    var message = Encoding.UTF8.GetBytes(e.Message);
                    context.Response.OutputStream.Write(message, 0, message.Length);
                }

                // Close sends the response, so the status must be set before any write.
                context.Response.Close();
            }
        }

        private byte[] Answer(string path, System.Collections.Specialized.NameValueCollection query, byte[] body, out int status)
        {
            status = 200;
            long installId;
            lock (this._accounts)
            {
                // An unknown account leaves installId at 0.
                this._accounts.TryGetValue(Key(query["email"], query["password"], query["mix2WinNextId"]), out installId);
            }

            // Login always answers 200; a failed login reports LoginSucceed false and InstallId 0.
            if (path == "crm/Login")
            {
                return Xml(new XElement("Login", new XAttribute("LoginSucceed", installId > 0), new XAttribute("InstallId", installId), new XAttribute("ErrorMessage", installId > 0 ? string.Empty : "Unknown user or password")));
            }

            if (path == "online/Login")
            {
                // A token is issued and stored only for a known account; a failed login gets an
                // empty token, which never validates.
                var token = installId > 0 ? Guid.NewGuid().ToString("N") : string.Empty;
                if (installId > 0)
                {
                    this._tokens[token] = installId;
                }

                return Xml(new XElement("Login", new XAttribute("LoginSucceed", installId > 0), new XAttribute("MachineId", installId), new XAttribute("Token", token), new XAttribute("ErrorMessage", installId > 0 ? string.Empty : "Unknown user or password")));
            }

            // Every other operation needs known credentials, and an installId parameter, when
            // sent, must match them; text that does not parse ends in a 500.
            if (installId == 0 || (query["installId"] != null && long.Parse(query["installId"]) != installId))
            {
                status = 401;
                return Encoding.UTF8.GetBytes("Not logged in");
            }

            switch (path)
            {
                case "mixman/FindColors":
                case "mixman/FindRecipes":
                    // The token must have been issued to this same installation; a missing token
                    // is looked up as empty text, which is never stored.
                    if (!this._tokens.TryGetValue(query["token"] ?? string.Empty, out var owner) || owner != installId)
                    {
                        status = 401;
                        return Encoding.UTF8.GetBytes("Invalid token");
                    }

                    return Xml(new XElement("Result", path == "mixman/FindColors" ? FindColors(this.Colors, query) : FindRecipes(this.Recipes, query)));
                case "crm/Logout":
                    this.Logouts++;
                    return new byte[0];
                case "crm/SyncTable":
                    var dataSet = new DataSet();
                    // The body must be DataSet XML with its schema inline.
                    dataSet.ReadXml(new MemoryStream(body), XmlReadMode.ReadSchema);
                    // The first sync of a category stores the set as sent. Later ones merge by
                    // first column when addUpdate is true and replace the set otherwise; addUpdate
                    // is parsed only then, so its absence fails only on a later sync.
                    this.Tables.AddOrUpdate((installId, query["category"]), dataSet, (key, stored) => bool.Parse(query["addUpdate"]) ? AddUpdate(stored, dataSet) : dataSet);
                    return new byte[0];
                case "crm/GetMaxDeliveryID":
                    // Reads column DeliveryID of the first table of the "Deliveries" category;
                    // with no such data the answer is 0.
                    var deliveries = this.Tables.TryGetValue((installId, "Deliveries"), out var stored) ? stored.Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["DeliveryID"])) : Enumerable.Empty<int>();
                    return Xml(new XElement("Result", new XAttribute("Succeed", true), new XAttribute("Value", deliveries.DefaultIfEmpty(0).Max())));
                case "crm/GetTransactions":
                    // Only this installation's pending transactions, in ascending id order;
                    // InstallId and Status are not sent as attributes.
                    return Xml(new XElement("Transactions", this.Transactions.Where(t => t.Value["InstallId"] == installId.ToString() && t.Value["Status"] == "Pending").OrderBy(t => t.Key)
                        .Select(t => new XElement("Transaction", new XAttribute("Id", t.Key), t.Value.Where(f => f.Key != "InstallId" && f.Key != "Status").Select(f => new XAttribute(f.Key, f.Value))))));
                case "crm/ChangeTransactionStatus":
                    // An unknown id throws KeyNotFoundException and so answers 500.
                    var transaction = this.Transactions[long.Parse(query["transactionId"])];
                    transaction["Status"] = query["status"];
                    transaction["Message"] = query["message"];
                    return new byte[0];
                case "fta/Upload":
                    // Stored under "destination/fileName", the same form Download's path takes:
                    // "Logs" and "a.txt" become "Logs/a.txt".
                    this.Files[(installId, query["destination"] + "/" + query["fileName"])] = body;
                    return Xml(new XElement("Result", new XAttribute("IsDone", true)));
                case "fta/Download":
                    if (this.Files.TryGetValue((installId, query["path"]), out var file))
                    {
                        // Raw file bytes, not XML.
                        return file;
                    }

                    status = 404;
                    return Encoding.UTF8.GetBytes("No file " + query["path"]);
                default:
                    status = 404;
                    return Encoding.UTF8.GetBytes("No operation " + path);
            }
        }

        /// <summary>The brand's colours with the ids asked for (when any) and the name in a name or number; one per colour when the collection is ignored.</summary>
        private static IEnumerable<XElement> FindColors(IEnumerable<XElement> colors, System.Collections.Specialized.NameValueCollection query)
        {
            var name = query["colorName"];
            // ignoreColorNumberTwo, ignoreColorCollection and maximumResults are required; a
            // missing one makes bool.Parse or int.Parse throw, which answers 500.
            var numbers = bool.Parse(query["ignoreColorNumberTwo"]) ? new[] { "ColorName", "ColorNumberOne" } : new[] { "ColorName", "ColorNumberOne", "ColorNumberTwo" };
            // Ids compare as text, so "01" does not match "1". The name matches as a
            // case-insensitive substring of any listed field, and an empty name matches every
            // colour.
            var found = colors.Where(c => (string)c.Attribute("BrandId") == query["brandId"]
                    && In(c, "ColorId", query["colorIds"]) && In(c, "ColorCollectionId", query["colorCollectionIds"])
                    && (string.IsNullOrEmpty(name) || numbers.Any(n => ((string)c.Attribute(n) ?? string.Empty).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)));
            if (bool.Parse(query["ignoreColorCollection"]))
            {
                // Keeps the first colour of each ColorId, in list order; maximumResults applies
                // after this.
                found = found.GroupBy(c => (string)c.Attribute("ColorId")).Select(g => g.First());
            }

            return found.Take(int.Parse(query["maximumResults"])).ToList();
        }

        /// <summary>The recipes of the brand, product and colour, of the base paint when one is asked for.</summary>
        private static IEnumerable<XElement> FindRecipes(IEnumerable<XElement> recipes, System.Collections.Specialized.NameValueCollection query)
        {
            // Each query key names its attribute with a capital first letter ("brandId" gives
            // "BrandId"). A key absent from the query matches only recipes that lack the
            // attribute.
            return recipes.Where(r => new[] { "brandId", "productId", "colorId" }.All(k => (string)r.Attribute(char.ToUpper(k[0]) + k.Substring(1)) == query[k])
                && (string.IsNullOrEmpty(query["basePaint"]) || (string)r.Attribute("BasePaint") == query["basePaint"])).ToList();
        }

        /// <summary>
        /// An empty or missing list means no filter. Otherwise items compare exactly, untrimmed, so
        /// in "1, 2" the second item is " 2" and matches no id.
        /// </summary>
        private static bool In(XElement element, string attribute, string ids) => string.IsNullOrEmpty(ids) || ids.Split(',').Contains((string)element.Attribute(attribute));

        /// <summary>Adds the rows, replacing those with the same value in the first column.</summary>
        private static DataSet AddUpdate(DataSet stored, DataSet added)
        {
            // Only the first table merges, and the stored set is changed in place.
            var table = stored.Tables[0];
            foreach (DataRow row in added.Tables[0].Rows)
            {
                // Object.Equals on the boxed cells, so an Int32 1 and an Int64 1 count as
                // different keys.
                foreach (var same in table.Rows.Cast<DataRow>().Where(r => Equals(r[0], row[0])).ToList())
                {
                    table.Rows.Remove(same);
                }

                table.ImportRow(row);
            }

            return stored;
        }

        private static byte[] Xml(XElement element) => Encoding.UTF8.GetBytes(element.ToString());
    }
}
