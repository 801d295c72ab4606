using System.Collections.Generic;
using System.Globalization;

namespace JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys
{
    /// <summary>
    /// The UDCP @CAN command key: the can size name, its contents and the can height.
    /// </summary>
    public class CanCommandKey : UdcpCommandKey
    {
        /// <summary>
        /// The parameter order is the wire order: name, contents, height. Numbers use the invariant
        /// culture so the text does not depend on the machine's culture.
        /// </summary>
        public CanCommandKey(string cansizeName, int cansizeContents, int canHeight)
            : base("CAN")
        {
            Parameters.Add(AddQuotes(cansizeName ?? string.Empty));
            Parameters.Add(cansizeContents.ToString(CultureInfo.InvariantCulture));
            Parameters.Add(canHeight.ToString(CultureInfo.InvariantCulture));
        }

        public override IList<string> Parameters { get; } = new List<string>();
    }
}
