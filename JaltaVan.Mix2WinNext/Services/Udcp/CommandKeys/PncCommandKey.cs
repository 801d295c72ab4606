using System.Collections.Generic;
using System.Globalization;

namespace JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys
{
    /// <summary>
    /// The UDCP @PNC command key: whether the can lid is punched.
    /// </summary>
    public class PncCommandKey : UdcpCommandKey
    {
        public PncCommandKey(PunchAction punchAction)
            : base("PNC")
        {
            // The enum's numeric value is what gets sent, so renumbering PunchAction changes the
            // command text.
            Parameters.Add(((int)punchAction).ToString(CultureInfo.InvariantCulture));
        }

        public override IList<string> Parameters { get; } = new List<string>();
    }
}
