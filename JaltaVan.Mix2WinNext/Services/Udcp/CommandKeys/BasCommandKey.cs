using System.Collections.Generic;
using System.Globalization;

namespace JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys
{
    /// <summary>
    /// The UDCP @BAS command key: the base paint name.
    /// </summary>
    public class BasCommandKey : UdcpCommandKey
    {
        /// <summary>
        /// A null name is sent as an empty string, still quoted, so the key always carries exactly
        /// one parameter.
        /// </summary>
        public BasCommandKey(string basepaintName)
            : base("BAS")
        {
            Parameters.Add(AddQuotes(basepaintName ?? string.Empty));
        }

        public override IList<string> Parameters { get; } = new List<string>();
    }
}
