using System.Collections.Generic;
using System.Globalization;

namespace JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys
{
    /// <summary>
    /// The UDCP @CNX command key: the shots per colorant, by canister number.
    /// </summary>
    public class CnxCommandKey : UdcpCommandKey
    {
        public CnxCommandKey(int canisterId, double shots)
            : base("CNX")
        {
            AddCanister(canisterId, shots);
        }

        public override IList<string> Parameters { get; } = new List<string>();

        /// <summary>
        /// Each call appends a canister number and shots pair, so several canisters share one key.
        /// For example, canister 3 with 12.5 shots adds "3", "12.5".
        /// </summary>
        public void AddCanister(int canisterId, double shots)
        {
            Parameters.Add(canisterId.ToString(CultureInfo.InvariantCulture));
            Parameters.Add(shots.ToString(CultureInfo.InvariantCulture));
        }
    }
}
