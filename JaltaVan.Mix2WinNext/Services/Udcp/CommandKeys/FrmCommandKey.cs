using System.Collections.Generic;
using System.Globalization;

namespace JaltaVan.Mix2WinNext.Services.Udcp.CommandKeys
{
    /// <summary>
    /// The UDCP @FRM command key: the formula can size contents.
    /// </summary>
    public class FrmCommandKey : UdcpCommandKey
    {
        /// <summary>
        /// The contents are sent as an invariant-culture integer and are the key's only parameter.
        /// </summary>
        public FrmCommandKey(int cansizeContents)
            : base("FRM")
        {
            Parameters.Add(cansizeContents.ToString(CultureInfo.InvariantCulture));
        }

        public override IList<string> Parameters { get; } = new List<string>();
    }
}
