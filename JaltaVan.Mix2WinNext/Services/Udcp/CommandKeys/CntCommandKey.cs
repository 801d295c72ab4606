using System.Collections.Generic;
using System.Globalization;

namespace JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys
{
    /// <summary>
    /// The UDCP @CNT command key: the shots per colorant, by colorant name.
    /// </summary>
    public class CntCommandKey : UdcpCommandKey
    {
        public CntCommandKey(string colorantName, double shots)
            : base("CNT")
        {
            AddCanister(colorantName, shots);
        }

        public override IList<string> Parameters { get; } = new List<string>();

        /// <summary>
        /// Each call appends a name and shots pair, so one key carries every colorant. For example,
        /// 2.5 shots is written as "2.5" in any culture.
        /// </summary>
        public void AddCanister(string colorantName, double shots)
        {
            Parameters.Add(AddQuotes(colorantName ?? string.Empty));
            Parameters.Add(shots.ToString(CultureInfo.InvariantCulture));
        }
    }
}
