using System.Collections.Generic;
using System.Globalization;

namespace JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys
{
    /// <summary>
    /// The UDCP @PRD command key: the product name.
    /// </summary>
    public class PrdCommandKey : UdcpCommandKey
    {
        /// <summary>
        /// A null name is sent as an empty string, still quoted, so the key always carries exactly
        /// one parameter.
        /// </summary>
        public PrdCommandKey(string productName)
            : base("PRD")
        {
            Parameters.Add(AddQuotes(productName ?? string.Empty));
        }

        public override IList<string> Parameters { get; } = new List<string>();
    }
}
