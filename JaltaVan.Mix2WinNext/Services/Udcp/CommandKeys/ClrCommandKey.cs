using System.Collections.Generic;
using System.Globalization;

namespace JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys
{
    /// <summary>
    /// The UDCP @CLR command key: the colour name.
    /// </summary>
    public class ClrCommandKey : UdcpCommandKey
    {
        /// <summary>
        /// A null name is sent as an empty string, still quoted, so the key always carries exactly
        /// one parameter.
        /// </summary>
        public ClrCommandKey(string colorName)
            : base("CLR")
        {
            Parameters.Add(AddQuotes(colorName ?? string.Empty));
        }

        public override IList<string> Parameters { get; } = new List<string>();
    }
}
